using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static StateDefinition;

public class TutorialTests : RunTest
{
    /// <summary>Bunber's next dialogue, read through to its end.</summary>
    private static void talk()
    {
        Button next = DialogueMenu.instance.m_nextDialogue;
        runUntil(() => next.gameObject.activeSelf, 30f);
        runUntil(() =>
        {
            if (next.gameObject.activeSelf) next.onClick.Invoke();
            return DialogueMenu.instance.finished;
        }, 30f);
    }

    /// <summary>The ghost the tutorial has just spawned, banished; the hand then shows the way to the next.</summary>
    private TutorialHandGesture banishGhost()
    {
        shine(Object.FindObjectOfType<Ghost>());
        run(0.5f);
        return DialogueMenu.instance.m_tutorialHandGesture;
    }

    [Fact]
    public void TheFirstRunIsBunbersTutorialUntilThePhantomKingEndsItThenTheCharmTutorial()
    {
        // The scene's tutorial wave spawns ghosts; the Phantom King's intro fires candy and lasers.
        startGame(null, new string[0]);
        poolGhosts();
        Wave wave = Resources.Load<GameObject>("Prefabs/Rooms/HauntedRoom").GetComponent<NormalRoom>().tutorialWave;
        Spawner spawner = wave.gameObject.AddComponent<Spawner>();
        (spawner.m_enabled, spawner.m_entityKey, spawner.m_maxCount, spawner.m_timeBetweenSpawns) = (true, "ghost", 4, 0.5f);
        spawner.m_spawnPoints = new List<Transform> { wave.transform };
        wave.spawners = new List<Spawner> { spawner };
        PhantomKingIntroEntity king = pooled<PhantomKingIntroEntity>("PhantomKingIntro");
        king.m_redLaserPrefab = laser("redLaser");
        king.m_candyBullet = pooled<Bullet>("candy", typeof(Damager));
        king.m_candyBullet.m_tileEffect = null;

        view<ValroVelRecoveryPopup>(ViewDefinition.VALROVEL_ACCOUNT_RECOVERY).m_newGameButton.onClick.Invoke();
        runUntil(INTRO_CUTSCENE, 2f);
        view<IntroCutscene>(ViewDefinition.INTRO_CUTSCENE).m_skipButton.onClick.Invoke();
        runUntil(TUTORIAL_GAMEPLAY, 15f);
        Assert.Equal(0f, hud.alpha);
        talk();
        run(0.5f);
        // The hand points the way to Bunber from the player's floor (the top one, with no floors in the scene).
        TutorialHandGesture hand = DialogueMenu.instance.m_tutorialHandGesture;
        Assert.True(hand.m_isMovingDown);

        touch(Object.FindObjectOfType<Bunber>(), player);
        talk();
        Assert.True(banishGhost().m_isMovingUp);
        Assert.True(banishGhost().m_isMovingDown);
        Assert.Equal(0f, banishGhost().m_handCanvasGroup.alpha);

        // The free fight: fifteen ghosts of the tutorial wave, the player out of their reach.
        talk();
        NormalRoom room = (NormalRoom)game.currentRoom;
        runUntil(() =>
        {
            foreach (Ghost ghost in Object.FindObjectsOfType<Ghost>()) shine(ghost);
            return room.destroyedCount >= 15;
        }, 30f);
        Assert.False(player.hitBox.active);

        // The Phantom King comes and kills the player: game over, no revive.
        talk();
        runUntil(() => Object.FindObjectOfType<PhantomKingIntroEntity>() != null, 1f);
        runUntil(GAME_CONTINUE, 20f);
        Assert.Equal(0, health.currentHealth);
        runUntil(() => view<ContinueScreen>(ViewDefinition.CONTINUE) != null, 10f);
        ContinueScreen screen = view<ContinueScreen>(ViewDefinition.CONTINUE);
        Assert.False(screen.m_reviveWithRewardedAdsButton.gameObject.activeSelf);

        // The tutorial's level: Bunber explains it, and the tutorial is finished.
        talk();
        takeLevelRewards(screen.m_experienceBar);
        Assert.True(save.tutorialData.tutorialGameplayFinished);
        screen.m_exitButton.onClick.Invoke();
        runUntil(FLASHLIGHT_SELECT, 5f);
        run(1f);
        Assert.True(view<MainMenuScreen>(ViewDefinition.MAIN_MENU).flashlightScreen.m_tutorialContainer.gameObject.activeInHierarchy);
        Assert.Equal("Welcome back, Molli!", DialogueMenu.instance.m_bunberLabel.text);
    }
}
