/// <summary>
/// Declares game-wide enums for audio sub-item selection, damage and team masks, game states,
/// views, screen transitions, sprite animation timing and looping, and heart kinds. DamageType and
/// Team are bit flags whose ALL member sets every bit; the others are plain ordered choices.
/// </summary>
public enum AudioPickSubItemMode
{
    Disabled, Random, RandomNotSameTwice, Sequence, SequenceWithRandomStart, AllSimultaneously, TwoSimultaneously, 
    StartLoopSequenceWithFirst, RandomNotSameTwiceOddsEvens
}

public enum AudioSubItemType
{
    Clip, Item
}

[System.Flags]
public enum DamageType
{
    NONE     = 0,
    /// <summary>
    /// ~0 sets every bit, so ALL contains PHYSICAL, FIRE, POISON and any flag added later, and
    /// testing (ALL &amp; FIRE) != 0 is always true.
    /// </summary>
    ALL      = ~0,
    /// <summary>
    /// Each damage kind owns one bit, so FIRE | POISON is 2 + 4 = 6, and NONE, being zero, matches
    /// no kind.
    /// </summary>
    PHYSICAL = 1 << 0,
    FIRE     = 1 << 1,
    POISON   = 1 << 2
}

public enum StateDefinition
{
    LOADING,SPLASH,MAIN_MENU,FLASHLIGHT_SELECT,SETTINGS,SHARE,STORE,PURCHASE,GAME_TUTORIAL,GAME_START,GAME_ENTER_ROOM,GAME_PAUSE,GAME_UPDATE
    ,GAME_PLAYER_DEAD,GAME_BOSS_INCOMING,GAME_BOSS_DEAD,GAME_CHOICE,GAME_COUNT_DOWN,GAME_CONTINUE,GAME_COMPLETE,GAME_REVIVE,GAME_OPEN_DOOR
    ,GAME_EXIT_ROOM, GAME_TREASURE_THINK, GAME_SPECIAL_EVENT, BOSS_INTIMITATION_STATE, LEVEL_SELECT, TUTORIAL_GAMEPLAY, TUTORIAL_LEVEL_UP, TUTORIAL_HEART_SPIRIT, TUTORIAL_CHARM_EQUIP, TUTORIAL_GAMEPLAY_2
    , INTRO_CUTSCENE, TALK_TO_NPC, BOOT
}

public enum ViewDefinition {
    BATTLE_OVERLAY_MENU, BATTLE_END_MENU, CHARACTER_SELECT_SCREEN, FLASHLIGHT_SCREEN, GAME_HUD, MAIN_MENU, PAUSE_SCREEN, IAP_SCREEN, GAMEOVER, GAME_COMPLETE
    , GAME_COUNT_DOWN, CONTINUE, SETTINGS, CURRENCY_CONVERSION_POPUP, DAILY_CHALLENGE_POPUP, LOGIN_BONUS_POPUP, DEMO_POPUP, SPLASH
    , MAIN_MENU_HUD, LEVEL_SELECT, INTRO_CUTSCENE, TRANSITION_MAP_SCREEN, ENDING_CUTSCENE, GENERIC_POPUP_CHOICE, LOOT_BOX_LEVEL_UP_REWARD_POPUP, 
    LOOT_BOX_REWARDS_SCREEN, SALE_PROMOTION, FACEBOOK_LOGIN, VALROVEL_ACCOUNT_SCREEN, VALROVEL_ACCOUNT_RECOVERY, VALROVEL_ACCOUNT_SIGN_UP,
    VALROVEL_ACCOUNT_CONFLICT, WHATS_NEW_SCREEN
}

public enum TransitionType
{
    In, Out
}

public enum TransitionDirection { Horizontal, Vertical, Random }
public enum TransitionStartSide { Top, Left, Bottom, Right, Random }
public enum TransitionStartCorner { TopLeft, TopRight, BottomLeft, BottomRight, Random }
public enum DiamondDirection { Inward, Outward, Random }
public enum SpiralDirection { Clockwise, CounterClockwise, Random }

public enum SpriteAnimationTimeMode 
{
    NORMAL, TIMESCALEINDEPENDENT
}
public enum SpriteAnimationLoopMode
{
    NOLOOP, LOOPTOSTART, LOOPTOFRAME
}

public enum HeartType {
    NORMAL, ARMOR
}

[System.Flags]
public enum Team
{
    NONE    = 0,
    /// <summary>
    /// As in DamageType, ALL is ~0, so it covers PLAYER, ENEMY and every other bit; PLAYER | ENEMY
    /// is 3, which is not equal to ALL.
    /// </summary>
    ALL     = ~0,
    PLAYER  = 1 << 0,
    ENEMY   = 1 << 1
}
