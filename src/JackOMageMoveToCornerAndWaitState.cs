/*
 * Teleports Jack away and brings back only his spinning head at a random corner of the bottom
 * floor, with its hit box open for 10 seconds. If the time runs out, the head despawns and the
 * boss returns to the vine attack. Flow: the end of the teleport animation calls onAfterTeleport,
 * which hides him at y = -100 and schedules a 1 s delayed call that places him and plays the
 * head's spawn; onAfterSpawn starts the wait, which update then times. The delayed call is stored
 * so OnPause and OnUnPause can freeze and resume it.
 */
using DG.Tweening;
using UnityEngine;

public class JackOMageMoveToCornerAndWaitState : JackOMageBossState
{
    public JackOMageMoveToCornerAndWaitState(BossEntity p_boss) : base(p_boss)
    {
    }

    private bool m_isWaiting;
    private float m_waitTime;
    private float m_waitTimer;
    private Tween m_afterTeleportDelayCall;

    public override void enter()
    {
        m_isWaiting = false;
        m_waitTime = 10f;
        m_waitTimer = 0f;
        m_jack.animator.PlayWithCallBack("teleport", onAfterTeleport);
    }

    void onAfterTeleport()
    {
        // Invincibility is cleared while he is parked off screen at y = -100.
        m_jack.setInvincible(false);
        m_jack.position = new Vector2(0, -100);

        m_afterTeleportDelayCall = DOVirtual.DelayedCall(1f, delegate ()
        {
            Room gameRoom = m_gameController.currentRoom;

            // pick left or right position
            int randomPosition = Random.Range(0, 2); // lower bound is inclusive, upper bound exclusive
            // A draw of 1 puts him at x = -1.8 and a draw of 0 at x = 1.8, on floor 0.
            float xPosition = randomPosition > 0 ? -1.8f : 1.8f;
            float yPosition = gameRoom.getFloorYPos(0);
            m_jack.position = new Vector2(xPosition, yPosition);

            m_jack.spriteRenderer.gameObject.SetActive(false);
            m_jack.m_head.gameObject.SetActive(true);

            m_jack.m_head.PlayWithCallBack("spawn", onAfterSpawn);
        });
    }

    void onAfterSpawn()
    {
        m_isWaiting = true;
        m_jack.m_headHitBox.active = true;

        m_jack.m_head.Play("spin");
    }

    public override void update(float p_delta)
    {
        if (m_isWaiting)
        {
            m_waitTimer += p_delta; 
            if (m_waitTimer >= m_waitTime)
                cancelToVineAttack();
        }
    }

    void cancelToVineAttack()
    {
        m_isWaiting = false;
        m_jack.m_headHitBox.active = false;
        m_jack.m_head.PlayWithCallBack("despawn", onAfterDespawn);
    }

    void onAfterDespawn()
    {
        m_jack.m_head.gameObject.SetActive(false);
        m_jack.changeState(JackOMage.State.VINE_ATTACK);
    }

    public override void OnPause()
    {
        if (m_afterTeleportDelayCall != null && m_afterTeleportDelayCall.IsActive())
        {
            m_afterTeleportDelayCall.timeScale = 0;
        }
    }

    public override void OnUnPause()
    {
        if (m_afterTeleportDelayCall != null && m_afterTeleportDelayCall.IsActive())
        {
            m_afterTeleportDelayCall.timeScale = 1;
        }
    }
}
