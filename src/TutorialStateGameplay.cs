/*
 * Scripts the first gameplay tutorial as one coroutine, started from enter only once per state
 * instance. The coroutine steps through dialogues, a guided walk to Bunber, three ghosts spawned
 * one at a time, free play until 15 entities are destroyed, and a boss intro. It then hands off to
 * GAME_UPDATE. updateEntities is off during dialogue and scripted moments so entities pause, and
 * on while the player has control. OnBunberReached and OnGhostDestroyed set flags that the
 * coroutine polls each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDataEditor;
using DG.Tweening;

public class TutorialStateGameplay : CnCState
{
    /// <summary>
    /// Guards enter so re-entering the state does not open a second HUD or start a second sequence.
    /// </summary>
    private bool m_initialized;
    private bool m_updateEntities;
    private bool m_bunberReached;
    private bool m_ghostDestroyed;

    //+++++++++++++
    public override bool updateEntities
    {
        get { return m_updateEntities; }
    }

    //+++++++++++++
    public override void enter()
    {
        if (!m_initialized)
        {
            m_initialized = true;
            m_updateEntities = false;

            GameHud gameHud = m_viewController.open<GameHud>(ViewDefinition.GAME_HUD);
            gameHud.alpha = 0f;

            // Runs on the game controller, so the sequence belongs to that object rather than to
            // this state.
            m_gameController.StartCoroutine(tutorialSequence());
        }
    }

    #pragma warning disable 0162
    //+++++++++++++
    private IEnumerator tutorialSequence()
    {
        AudioController.PlayMusic("SpookyAmbience", 1f, 0f, 0f);

        Player player = m_gameController.player;
        Bunber bunber = GameObject.FindObjectOfType<Bunber>();
        NormalRoom room = m_gameController.currentRoom as NormalRoom;

        // The player's hit box is turned off here and is set off again before free play.
        player.hitBox.active = false;

        GDEDialogueData dialogue = new GDEDialogueData(GDEItemKeys.Dialogue_bunberTutorial_1);
        DialogueMenu.instance.openDialogue(dialogue, bunber);

        yield return new WaitForSeconds(0.5f);
        bunber.animator.Play("talk");

        // Polled every frame; entities stay frozen until the dialogue finishes.
        while (!DialogueMenu.instance.finished)
        {
            yield return null;
        }

        bunber.animator.Play("idle");
        m_updateEntities = true;

        // The hand gesture depends on the floor: below 2 it points up, on 2 it points right, on 3
        // it points down. Each is guarded by its moving flag so a running gesture is not restarted
        // every frame.
        while (!m_bunberReached)
        {
            if(!DialogueMenu.instance.m_tutorialHandGesture.m_isMovingUp && player.getFloor() < 2)
            {
                DialogueMenu.instance.m_tutorialHandGesture.playHandGesture(new Vector2(16f, -48f), new Vector2(16f, 48f), true);
            }
            if(!DialogueMenu.instance.m_tutorialHandGesture.m_isMovingRight && player.getFloor() == 2)
            {
                DialogueMenu.instance.m_tutorialHandGesture.playHandGesture(new Vector2(-32f, -32f), new Vector2(64f, -32f), true);
            }
            if(!DialogueMenu.instance.m_tutorialHandGesture.m_isMovingDown && player.getFloor() == 3)
            {
                DialogueMenu.instance.m_tutorialHandGesture.playHandGesture(new Vector2(16f, -16f), new Vector2(16f, -96f), true);
            }
            yield return null;
        }

        DialogueMenu.instance.m_tutorialHandGesture.killGesture();

        player.forceAnimation = true;
        player.animator.Play("idle");
        m_updateEntities = false;
        bunber.setDialogueEnabled(false);

        AudioController.Play("DefeatEnemy");
        bunber.m_flashWhiteEffect.flash();
        bunber.transform.DOPunchPosition(Vector2.right * 0.3f, 0.1f, 10, 1f, false);
        yield return new WaitForSeconds(0.1f);
        player.forceAnimation = false;

        GDEDialogueData bunberDialogue = new GDEDialogueData(GDEItemKeys.Dialogue_bunberTutorial_2);
        DialogueMenu.instance.openDialogue(bunberDialogue, bunber);
        yield return new WaitForSeconds(0.5f);
        bunber.animator.Play("talk");

        // The first ghost appears once the dialogue reaches paragraph 4, while the text is still
        // open.
        while(DialogueMenu.instance.currentParagraph < 4)
        {
            yield return null;
        }

        AudioController.Play("Spawn-Ghost");
        Ghost ghost = room.spawnEntity<Ghost>("ghost", true);
        ghost.position = new Vector2(-1.5f, room.getFloorYPos(0));
        // Each ghost reports through preDestroyed. m_ghostDestroyed is reset after each wait so
        // the next ghost needs its own kill.
        ghost.preDestroyed += OnGhostDestroyed;
        ghost.m_stayInPlace = true;
        ghost.scaleX = -1f;

        while (!DialogueMenu.instance.finished)
        {
            yield return null;
        }
        DialogueMenu.instance.m_tutorialHandGesture.playHandGesture(new Vector2(16f, 48f), new Vector2(16f, -48f), true);

        bunber.animator.Play("idle");
        m_updateEntities = true;

        while(!m_ghostDestroyed)
        {
            yield return null;
        }
        m_ghostDestroyed = false;

        AudioController.Play("Spawn-Ghost");
        // The second ghost is on floor 3 to the right; the third goes back to floor 0.
        ghost = room.spawnEntity<Ghost>("ghost", true);
        ghost.position = new Vector2(1.5f, room.getFloorYPos(3));
        ghost.preDestroyed += OnGhostDestroyed;
        ghost.m_stayInPlace = true;
        ghost.scaleX = 1;
        
        DialogueMenu.instance.m_tutorialHandGesture.playHandGesture(new Vector2(16f, -48f), new Vector2(16f, 48f), true);


        while(!m_ghostDestroyed)
        {
            yield return null;
        }
        m_ghostDestroyed = false;

        AudioController.Play("Spawn-Ghost");
        ghost = room.spawnEntity<Ghost>("ghost", true);
        ghost.position = new Vector2(1.5f, room.getFloorYPos(0));
        ghost.preDestroyed += OnGhostDestroyed;
        ghost.m_stayInPlace = true;
        ghost.scaleX = 1;
        DialogueMenu.instance.m_tutorialHandGesture.playHandGesture(new Vector2(16f, 48f), new Vector2(16f, -48f), true);


        while(!m_ghostDestroyed)
        {
            yield return null;
        }
        DialogueMenu.instance.m_tutorialHandGesture.killGesture();
        
        m_updateEntities = false;

        player.forceAnimation = true;
        player.animator.Play("idle");

        bunberDialogue = new GDEDialogueData(GDEItemKeys.Dialogue_bunberTutorial_2a);
        DialogueMenu.instance.openDialogue(bunberDialogue, bunber);

        yield return new WaitForSeconds(0.5f);
        bunber.animator.Play("talk");

        while(!DialogueMenu.instance.finished)
        {
            yield return null;
        }
        bunber.fadeTo(0f, 1f);
        yield return new WaitForSeconds(0.5f);
        AudioController.PlayMusic("HallsOfSorrow", 1f, 0f, 0f);

        if(AudioController.IsMusicPaused())
        {
            AudioController.UnpauseMusic(2f);
        }

        player.forceAnimation = false;
        player.hitBox.active = false;
        m_updateEntities = true;

        room.overrideUpdatePermissions = true;

        int roomCount = 15;
        // Free play ends when the room's destroyedCount reaches 15. The death check needs both
        // health and armor at or below 0.
        while(room.destroyedCount < roomCount)
        {
            if(player.health.currentHealth <= 0 && player.health.currentArmor <= 0)
            {
                // On death the state changes and the coroutine ends here, skipping the boss scene
                // below.
                m_stateController.changeState(StateDefinition.GAME_CONTINUE);
                yield break;
            }
            yield return null;
        }

        AudioController.StopMusic(1f);

        m_updateEntities = false;
        room.overrideUpdatePermissions = false;

        player.forceAnimation = true;
        player.animator.Play("idle");
        player.cancelInvincibility();

        AudioController.StopCategory("SFX", 0f);
        AudioController.Play("PhantomKing-Laugh-Loop");

        List<Entity> spawnedEntities = room.getSpawnedEntities();
        m_gameScreen.tremble(1);
        room.darkenRoom(true, true);

        // Every spawned entity is killed with null arguments. Only enemies add a shake and a 0.1
        // second pause, so the others disappear at once.
        for (int i = 0; i < spawnedEntities.Count; i++)
        {
            Entity entity = spawnedEntities[i];
            entity.OnDeath(null, null);

            if (entity is EnemyEntity)
            {
                m_gameScreen.shake(2f);
                yield return new WaitForSeconds(0.1f);
            }
        }

        m_gameScreen.stopTremble();

        player.animator.Play("run");
        Vector2 targetPos = new Vector2(0f, player.position.y);
        player.facingDireciton = 1;
        player.scaleX = targetPos.x > player.position.x ? 1 : -1;

        // Walks to x = 0 at half speed using Time.deltaTime and stops within 0.01.
        while(Vector2.Distance(player.position, targetPos) > 0.01f)
        {
            player.position = Vector2.MoveTowards(player.position, targetPos, player.speed * 0.5f * Time.deltaTime);
            yield return null;
        }

        AudioController.Stop("PhantomKing-Laugh-Loop");
        player.animator.Play("boss-scared");
        player.hitBox.active = false;
        bunber.fadeTo(1f, 0.5f);
        m_gameScreen.tremble(1, 3f);

        bunberDialogue = new GDEDialogueData(GDEItemKeys.Dialogue_bunberTutorial_3);
        DialogueMenu.instance.openDialogue(bunberDialogue, bunber);
        yield return new WaitForSeconds(0.5f);
        bunber.animator.Play("talk");

        while(!DialogueMenu.instance.finished)
        {
            yield return null;
        }

        bunber.fadeTo(0f, 0.5f);
        PhantomKingIntroEntity phantomKing = room.spawnUsingPrefabName<PhantomKingIntroEntity>("PhantomKingIntro", true);

        // The boss spawns on floor 1 when the player is on floor 2, otherwise on floor 2.
        if(player.getFloor() == 2)
        {
            phantomKing.position = new Vector2(0f, room.getFloorYPos(1));
        }
        else
        {
            phantomKing.position = new Vector2(0f, room.getFloorYPos(2));
        }
        AudioController.Play("PhantomKing-AttackVoice");
        // Waits for the boss's own sequence coroutine to finish.
        yield return m_gameController.StartCoroutine(phantomKing.playSequence());

        // The state change is requested first, and then 100 physical damage from phantomKing is
        // applied to the player.
        m_stateController.changeState(StateDefinition.GAME_UPDATE);
        player.health.damage(new DamageInfo() {amount=100, id="phantomKing", type=DamageType.PHYSICAL}, phantomKing);
    }
    #pragma warning restore 0162

    //+++++++++++++
    public void OnBunberReached()
    {
        // Set from outside; the guided-walk loop ends the next time it polls this flag.
        m_bunberReached = true;
    }

    //+++++++++++++
    public void OnGhostDestroyed(Entity p_entity)
    {
        // The entity argument is unused, so any ghost subscribed here ends the current wait.
        m_ghostDestroyed = true;
    }
}
