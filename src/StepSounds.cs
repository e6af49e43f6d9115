/*
 * Plays a footstep sound on frames 3 and 9 of the player's run animation. When the game state sets
 * an ember step count above zero, it also makes the player spawn a flame every that many steps.
 * inititalize must run before update, since it takes the animator from the player.
 */
using UnityEngine;

public class StepSounds : MonoBehaviour {
    private int m_stepCounter;
    private bool m_didStepFrame3;
    private bool m_didStepFrame9;

    private Player m_player;
    private SpriteAnimation m_animator;

    public void inititalize(Player player) {
        m_didStepFrame3 = false;
        m_didStepFrame9 = false;
        m_player = player;
        m_animator = m_player.animator;
    }

    public void update(float p_delta) {
        if (m_animator.currentAnimationName.Equals("run")) {
            // Each step clears the other frame's flag, so each frame sounds once even when several
            // updates show the same frame.
            if(m_animator.CurrentFrame == 3 && !m_didStepFrame3) {
                m_didStepFrame3 = true;
                m_didStepFrame9 = false;
                AudioController.Play("Step");
                if(m_player.gameController.gameState.dropEmberStepCount > 0) {
                    this.m_stepCounter += 1;
                    // With a count of 3, every third step spawns a flame; inititalize does not
                    // clear the counter.
                    if (this.m_stepCounter >= m_player.gameController.gameState.dropEmberStepCount) {
                        this.m_player.spawnFlame();
                        this.m_stepCounter = 0;
                    }
                }
            }

            if (m_animator.CurrentFrame == 9 && !m_didStepFrame9) {
                m_didStepFrame3 = false;
                m_didStepFrame9 = true;
                AudioController.Play("Step");
                if (m_player.gameController.gameState.dropEmberStepCount > 0) {
                    this.m_stepCounter += 1;
                    if (this.m_stepCounter >= m_player.gameController.gameState.dropEmberStepCount) {
                        this.m_player.spawnFlame();
                        this.m_stepCounter = 0;
                    }
                }
            }
        }
    }
}
