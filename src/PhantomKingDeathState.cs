using UnityEngine;

/// <summary>
/// The king's curse breaks: after his death animation his soul explodes and the Candy King he held
/// shows up with the peppermint. He is the last boss, so no key drops: once the scene has played
/// he is removed, and GameBossDeathState goes on to the ending.
/// </summary>
public class PhantomKingDeathState : PhantomKingBossState
{
    private float m_duration;
    private float m_timer;
    private bool m_startTimer;

    public PhantomKingDeathState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        m_duration = 3f;
        m_timer = m_duration;
        m_startTimer = false;

        m_effectsController.ScreenFlash(3, default(Color));
        m_effectsController.ScreenTremble(2, 1f);
        m_effectsController.heat.enabled = false;
        m_king.hitBox.active = false;
        m_king.damager.active = false;
        m_king.m_aura.gameObject.SetActive(false);
        m_king.m_eyes.gameObject.SetActive(false);

        // His candy goes with him; the souls he dropped stay to be picked up.
        ((NormalRoom)m_gameController.currentRoom).destroyAllExceptPickups();

        m_king.animator.PlayWithCallBack("death", () =>
        {
            m_king.m_soulExpolosion.SetActive(true);

            m_king.m_candyKing.transform.position = m_king.m_candyKingPivot.position;
            m_king.m_candyKing.gameObject.SetActive(true);
            m_king.m_candyKing.Play("idle");
            m_king.m_peppermint.gameObject.SetActive(true);
            m_king.m_peppermint.Play("idle");

            m_startTimer = true;
        });
    }

    public override void update(float p_delta)
    {
        if (m_startTimer)
        {
            m_timer -= p_delta;
            // Runs once: destroy leaves the king inactive, and inactive entities get no updates.
            if (m_timer <= 0f)
            {
                m_startTimer = false;
                m_king.OnDeathEnd();
                m_king.destroy();
            }
        }
    }
}
