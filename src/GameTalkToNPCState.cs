/*
 * Walks the player to the current NPC's talking spot and keeps them there until the dialogue
 * finishes and action is pressed, then returns to GAME_UPDATE. enter takes the animator from the
 * player by clearing callbacks and disabling the direction facer; exit hands it back and plays
 * run.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
public class GameTalkToNPCState : CnCState
{
    private Player player;
    public override void enter()
    {
        player = m_gameController.player;
        player.animator.removeAllCallBacks();
        player.playingAnimationFromOutside = true;
        player.dirFacer.enabled = false;
        
        m_gameController.StartCoroutine(startTalking());
    }
    
    public override void update(float p_delta)
    {
        // Action presses count only once the NPC reports its dialogue finished.
        if (m_gameController.currentNPC.dialogueFinished && m_gameController.player.input.didAction)
        {
            m_stateController.changeState(StateDefinition.GAME_UPDATE);
        }
    }

    public override void exit()
    {
        player.playingAnimationFromOutside = false;
        player.dirFacer.enabled = true;
        player.animator.Play("run");
    }

    private IEnumerator startTalking(){
        Vector2 targetPos = m_gameController.currentNPC.getTalkingSpot();
        while (Vector2.Distance(player.position, targetPos) > 0.01f)
        {
            // Moves at 3 units per second using Time.deltaTime, with the facing sign following the
            // direction of travel.
            player.position = Vector2.MoveTowards(player.position, targetPos, 3f * Time.deltaTime);
            player.facingDireciton = player.position.x < targetPos.x ? 1 : -1;
            if (!player.animator.currentAnimationName.Equals("run"))
            {
                player.animator.Play("run");
            }
            yield return null;
        }
        player.animator.Play("thinking");
        player.stopImmediate();
        // Snaps to the exact spot after the 0.01 tolerance, then turns to face the NPC.
        player.position = targetPos;
        player.facingDireciton = player.position.x < m_gameController.currentNPC.position.x ? 1 : -1;
    }
}
