/*
 * Plays the Ghost King's death: screen flash, tremble, death sound and animation, fading of
 * invincible images, and removal of the room's spawned entities. The callback at the end of the
 * death animation spawns the key and sets m_startKeyUpdate. Only after that does update count down
 * one second, start the key jump and open the door. Four seconds later it ends the death, returns
 * to the game update state and destroys the boss.
 */
using UnityEngine;

public class GhostKingDeathState : GhostKingBossState {

    Key m_key;
    float m_duration;
    float m_timer;
    float m_keyJumpDuration;
    float m_keyJumpTimer;
    bool m_keyIsJumping;
    /// <summary>
    /// Set only by the death animation callback, so update does nothing, and m_key stays unset,
    /// until that animation has finished.
    /// </summary>
    bool m_startKeyUpdate;

    public GhostKingDeathState(BossEntity p_boss) : base(p_boss)
    {

    }

    public override void enter() {

        m_duration = 1f;
        m_keyJumpDuration = 4f;
        m_keyJumpTimer = 0f;
        m_keyIsJumping = false;
        m_timer = m_duration;
        m_startKeyUpdate = false;

        m_effectsController.ScreenFlash(3, new Color());
        m_effectsController.ScreenTremble(2, 1f);

        AudioController.Play("GhostKing-Death");

        m_ghostKing.realGhost.animator.PlayWithCallBack("death", delegate () {
            m_key = m_gameController.currentRoom.spawnEntity<Key>(m_ghostKing.keyPrefab, false);
            m_key.initialize();
            m_key.position = m_ghostKing.keySpawnPosition;
            m_startKeyUpdate = true;
            AudioController.Play("Key_Spawn");
        });

        for (int i = 0; i < m_ghostKing.ghostImages.Count; i++)
        {
            GhostKingImage ghostImage = m_ghostKing.ghostImages[i];
            ghostImage.setDamageData(false, false);
            if (ghostImage.health.invincible)
            {
                ghostImage.animateAlpha(0f, m_duration);
            }
        }

        ((NormalRoom)m_gameController.currentRoom).destroyAllSpawnedEntities();
    }

    public override void update(float p_delta) {

        if (m_startKeyUpdate)
        {
            m_timer -= p_delta;
            // m_keyIsJumping makes the jump and the door opening start once, even though m_timer
            // keeps falling below zero.
            if (m_timer <= 0f && !m_keyIsJumping)
            {
                m_keyIsJumping = true;
                m_keyJumpTimer = m_keyJumpDuration;
                m_key.jumpToPosition(m_keyJumpDuration);
                m_gameController.makeDoorAvailable();
            }

            if (m_keyIsJumping)
            {
                m_keyJumpTimer -= p_delta;
                // Timeline from the end of the death animation: the key spawns at 0 s, jumps at 1
                // s and the death ends at 5 s.
                if (m_keyJumpTimer <= 0f)
                {
                    m_ghostKing.OnDeathEnd();
                    m_stateController.changeState(StateDefinition.GAME_UPDATE);
                    m_ghostKing.destroy();
                }
            }
        }
    }
}
