/*
 * Runs the phantom worm boss's death. enter stops the worm's attacks and movement and starts a
 * coroutine that kills the body parts tail first and then spawns the key. update waits for the
 * key, holds it for one second, then makes it jump for four seconds while the door opens. After
 * the jump it ends the boss and returns to the game update state.
 */
using UnityEngine;
using System.Collections;

public class PhantomWormDeathState : PhantomWormBossState
{
	private Key m_key;
    private float m_duration;
    private float m_timer;
    private float m_keyJumpDuration;
    private float m_keyJumpTimer;
    private bool m_keyIsJumping;
    private bool m_startKeyUpdate;

    public PhantomWormDeathState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        base.enter();
        m_duration = 1.0f;
        m_keyJumpDuration = 4.0f;
        m_keyJumpTimer = 0.0f;
        m_keyIsJumping = false;
        m_timer = m_duration;
        m_startKeyUpdate = false;

        m_effectsController.ScreenFlash(3, default(Color));
        m_effectsController.ScreenTremble(2, 3.0f);
        m_effectsController.heat.enabled = false;
        // Turning off the damager and hit box means the dying worm neither hurts the player nor
        // takes hits.
        m_worm.head.damager.active = false;
        m_worm.head.hitBox.active = false;
        m_worm.m_shootTween.timeScale = 0f;
        for (int i = 0; i < m_worm.m_parts.Count; i++)
        {
            m_worm.m_parts[i].pathSpeedMultiplier = 0;
            m_worm.m_parts[i].killPath();
        }
        m_worm.StartCoroutine(deathSequence());
    }

    IEnumerator deathSequence()
    {
        m_worm.head.animator.Play("pre-death");
        // Parts die from the last index to the first, 0.25 seconds apart. With 8 parts that takes
        // 2 seconds, and then the pre-death animation length is waited out.
        for (int i = m_worm.m_parts.Count - 1; i > -1; i--)
        {
            yield return new WaitForSeconds(0.25f);
            m_worm.m_parts[i].doDeath();
        }
        yield return new WaitForSeconds(m_worm.head.animator.GetCurrentAnimationLength());
        m_key = m_gameController.currentRoom.spawnEntity<Key>(m_worm.keyPrefab, false);
        m_key.initialize();
		m_key.position = m_worm.keySpawnPosition;
        m_startKeyUpdate = true;
        AudioController.Play("Key_Spawn");
    }

    public override void update(float p_delta)
    {
        // Nothing runs until the coroutine has spawned the key, so m_key is always set before it
        // is used here.
        if (m_startKeyUpdate)
        {
            m_timer -= p_delta;

            // The m_keyIsJumping flag makes the key jump and the door opening happen only once.
            if (m_timer <= 0 && !m_keyIsJumping)
            {
                m_keyIsJumping = true;
                m_keyJumpTimer = m_keyJumpDuration;
                m_key.jumpToPosition(m_keyJumpDuration);

                m_gameController.makeDoorAvailable();
            }

            if (m_keyIsJumping)
            {
                m_keyJumpTimer -= p_delta;

                // Reached four seconds into the jump, about 5 seconds after the key spawned.
                if (m_keyJumpTimer <= 0)
                {
                    m_worm.OnDeathEnd(); 
                    m_stateController.changeState(StateDefinition.GAME_UPDATE);
                    m_worm.destroy();
                }
            }
        }
    }
}
