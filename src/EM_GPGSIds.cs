/// <summary>
/// Holds string identifiers for achievements and leaderboards as public constants, so game code can
/// refer to a service entry by field name instead of repeating its text. Achievement and
/// leaderboard fields are interleaved with no grouping. Each area has two leaderboard fields, a
/// clear_time one and a fastest_clear_time one. Because the fields are const, their values are
/// copied into calling code at compile time, so an edited value takes effect only where callers are
/// rebuilt.
/// </summary>
public static class EM_GPGSIds {
    /// <summary>
    /// Each value is the upper-case form of its field name followed by _ID; for example,
    /// achievement_survivor holds ACHIEVEMENT_SURVIVOR_ID. Keep that pattern when adding entries so
    /// that a search for either form finds both.
    /// </summary>
    public const string achievement_survivor = "ACHIEVEMENT_SURVIVOR_ID";
    public const string achievement_challenge_crusher = "ACHIEVEMENT_CHALLENGE_CRUSHER_ID";
    public const string achievement_combo_seeker = "ACHIEVEMENT_COMBO_SEEKER_ID";
    public const string achievement_flame_snuffer = "ACHIEVEMENT_FLAME_SNUFFER_ID";
    public const string achievement_combo_kid = "ACHIEVEMENT_COMBO_KID_ID";
    public const string achievement_flashlight_tinkerer = "ACHIEVEMENT_FLASHLIGHT_TINKERER_ID";
    public const string achievement_ghost_exterminator = "ACHIEVEMENT_GHOST_EXTERMINATOR_ID";
    public const string achievement_pumpkin_smasher = "ACHIEVEMENT_PUMPKIN_SMASHER_ID";
    /// <summary>
    /// Sugarrushed is one word here, while the display-name constants spell this achievement
    /// Sugar-Rushed, so text built from one form will not match the other.
    /// </summary>
    public const string achievement_sugarrushed = "ACHIEVEMENT_SUGARRUSHED_ID";
    public const string achievement_candy_connoisseur = "ACHIEVEMENT_CANDY_CONNOISSEUR_ID";
    public const string achievement_imposter_king_toppler = "ACHIEVEMENT_IMPOSTER_KING_TOPPLER_ID";
    /// <summary>
    /// Leaderboard fields pair up by area: ember cellar, halls of sorrow, shudder shade study,
    /// botanical ballroom, undead library, normal mode and dinette of doom each appear once as
    /// clear_time and once as fastest_clear_time.
    /// </summary>
    public const string leaderboard_ember_cellar_clear_time = "LEADERBOARD_EMBER_CELLAR_CLEAR_TIME_ID";
    public const string leaderboard_halls_of_sorrow_clear_time = "LEADERBOARD_HALLS_OF_SORROW_CLEAR_TIME_ID";
    public const string achievement_challenge_master = "ACHIEVEMENT_CHALLENGE_MASTER_ID";
    public const string achievement_soul_queen = "ACHIEVEMENT_SOUL_QUEEN_ID";
    public const string achievement_super_strength = "ACHIEVEMENT_SUPER_STRENGTH_ID";
    public const string leaderboard_shudder_shade_study_clear_time = "LEADERBOARD_SHUDDER_SHADE_STUDY_CLEAR_TIME_ID";
    public const string achievement_charm_collector = "ACHIEVEMENT_CHARM_COLLECTOR_ID";
    public const string achievement_lord_of_light = "ACHIEVEMENT_LORD_OF_LIGHT_ID";
    /// <summary>
    /// The field name uses ollys_tale, while the display-name constants call this achievement The
    /// Tale of Olly, so the two names cannot be matched by simple text conversion.
    /// </summary>
    public const string achievement_ollys_tale = "ACHIEVEMENT_OLLYS_TALE_ID";
    public const string achievement_curse_breaker = "ACHIEVEMENT_CURSE_BREAKER_ID";
    public const string leaderboard_botanical_ballroom_clear_time = "LEADERBOARD_BOTANICAL_BALLROOM_CLEAR_TIME_ID";
    /// <summary>
    /// Undead library's fastest entry is declared before its plain clear_time partner, unlike the
    /// other areas; declaration order has no effect on lookups by field name.
    /// </summary>
    public const string leaderboard_undead_library_fastest_clear_time = "LEADERBOARD_UNDEAD_LIBRARY_FASTEST_CLEAR_TIME_ID";
    public const string achievement_sovereign_of_souls = "ACHIEVEMENT_SOVEREIGN_OF_SOULS_ID";
    public const string achievement_necro_exorcist = "ACHIEVEMENT_NECRO_EXORCIST_ID";
    public const string leaderboard_normal_mode_clear_time = "LEADERBOARD_NORMAL_MODE_CLEAR_TIME_ID";
    public const string leaderboard_undead_library_clear_time = "LEADERBOARD_UNDEAD_LIBRARY_CLEAR_TIME_ID";
    public const string achievement_collector_of_oddities = "ACHIEVEMENT_COLLECTOR_OF_ODDITIES_ID";
    public const string achievement_combo_master = "ACHIEVEMENT_COMBO_MASTER_ID";
    public const string achievement_flashlight_collector = "ACHIEVEMENT_FLASHLIGHT_COLLECTOR_ID";
    public const string achievement_ghost_buster = "ACHIEVEMENT_GHOST_BUSTER_ID";
    public const string achievement_inner_strength = "ACHIEVEMENT_INNER_STRENGTH_ID";
    public const string leaderboard_normal_mode_fastest_clear_time = "LEADERBOARD_NORMAL_MODE_FASTEST_CLEAR_TIME_ID";
    public const string achievement_eternal_blasphemy = "ACHIEVEMENT_ETERNAL_BLASPHEMY_ID";
    public const string achievement_bug_crusher = "ACHIEVEMENT_BUG_CRUSHER_ID";
    public const string achievement_soul_reaper = "ACHIEVEMENT_SOUL_REAPER_ID";
    public const string leaderboard_dinette_of_doom_clear_time = "LEADERBOARD_DINETTE_OF_DOOM_CLEAR_TIME_ID";
    public const string achievement_history_of_the_mansion = "ACHIEVEMENT_HISTORY_OF_THE_MANSION_ID";
    public const string achievement_curse_captor = "ACHIEVEMENT_CURSE_CAPTOR_ID";
    public const string leaderboard_halls_of_sorrow_fastest_clear_time = "LEADERBOARD_HALLS_OF_SORROW_FASTEST_CLEAR_TIME_ID";
    public const string achievement_challenge_seeker = "ACHIEVEMENT_CHALLENGE_SEEKER_ID";
    public const string leaderboard_ember_cellar_fastest_clear_time = "LEADERBOARD_EMBER_CELLAR_FASTEST_CLEAR_TIME_ID";
    public const string achievement_hunters_society_recruit = "ACHIEVEMENT_HUNTERS_SOCIETY_RECRUIT_ID";
    public const string achievement_combo_pro = "ACHIEVEMENT_COMBO_PRO_ID";
    public const string leaderboard_botanical_ballroom_fastest_clear_time = "LEADERBOARD_BOTANICAL_BALLROOM_FASTEST_CLEAR_TIME_ID";
    public const string achievement_ghost_assassin = "ACHIEVEMENT_GHOST_ASSASSIN_ID";
    public const string leaderboard_dinette_of_doom_fastest_clear_time = "LEADERBOARD_DINETTE_OF_DOOM_FASTEST_CLEAR_TIME_ID";
    public const string achievement_ultimate_power = "ACHIEVEMENT_ULTIMATE_POWER_ID";
    public const string achievement_charm_lover = "ACHIEVEMENT_CHARM_LOVER_ID";
    public const string leaderboard_shudder_shade_study_fastest_clear_time = "LEADERBOARD_SHUDDER_SHADE_STUDY_FASTEST_CLEAR_TIME_ID";
    public const string achievement_trinket_tycoon = "ACHIEVEMENT_TRINKET_TYCOON_ID";
    public const string achievement_ghost_slayer = "ACHIEVEMENT_GHOST_SLAYER_ID";
}
