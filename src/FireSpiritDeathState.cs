/*
 * Plays the fire spirit's death, then spawns a key and waits one second. It then sends the key on
 * a four-second jump while opening the door, and finally ends the boss and returns to normal game
 * updates. Timing starts only after the death animation's callback sets m_startKeyUpdate.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FireSpiritDeathState : FireSpiritBossState
{
    private Key m_key;
    private float m_duration;
    private float m_timer;
    private float m_keyJumpDuration;
    private float m_keyJumpTimer;
    private bool m_keyIsJumping;
    private bool m_startKeyUpdate;

    public FireSpiritDeathState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        m_duration = 1f;
        m_keyJumpDuration = 4f;
        m_keyJumpTimer = 0f;
        m_keyIsJumping = false;
        // m_timer counts down the one-second pause before the key jumps.
        m_timer = m_duration;

        m_startKeyUpdate = false;

        m_effectsController.ScreenFlash(3, default(Color));
        m_effectsController.ScreenTremble(2,1f);
        m_effectsController.heat.enabled = false;
        m_fireSpirit.hitBox.active = false;
        m_fireSpirit.damager.active = false;
        m_fireSpirit.shadow.gameObject.SetActive(false);
        m_fireSpirit.animator.PlayWithCallBack("death", () =>
        {
            m_key = m_gameController.currentRoom.spawnEntity<Key>(m_fireSpirit.keyPrefab, false);
            m_key.initialize();
            m_key.position = m_fireSpirit.keySpawnPosition;
            m_startKeyUpdate = true;

            AudioController.Play("Key_Spawn");
        });
    }

    public override void update(float p_delta)
    {
        if (m_startKeyUpdate)
        {
            m_timer -= p_delta;

            // m_keyIsJumping makes the jump and the door opening happen only once.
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

                // Reached about five seconds after the key spawns: the 1-second wait plus the
                // 4-second jump.
                if (m_keyJumpTimer <= 0f)
                {                    
                    m_fireSpirit.OnDeathEnd();
                    m_stateController.changeState(StateDefinition.GAME_UPDATE);
                    // The boss is destroyed last, after its death-end handler and the state
                    // change.
                    m_fireSpirit.destroy();
                }
            }
        }
    }
}
