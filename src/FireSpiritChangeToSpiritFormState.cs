/*
 * Turns the fire spirit into its vulnerable spirit form, holds it there for two seconds, then
 * sends it back to wisp form.
 */
using DG.Tweening;

public class FireSpiritChangeToSpiritFormState : FireSpiritBossState
{
    private bool m_startTimer;
    private float m_waitTimer;
    private float m_waitTime;
    private Player m_player;

    public FireSpiritChangeToSpiritFormState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        m_player = m_gameController.player;
        m_startTimer = false;
        m_waitTime = 2f;
        m_waitTimer = 0f;

        // Faces the player: scaleX is 1 when the spirit is to the player's right and -1 otherwise.
        m_fireSpirit.scaleX = m_fireSpirit.position.x > m_player.position.x ? 1 : -1;


        AudioController.Play("FireSpirit-Transform-Skull");

        DOVirtual.DelayedCall(0.5f, () =>
        {
            m_effectsController.ScreenShake();
            m_fireSpirit.damager.active = false;
            // Half a second in, the spirit stops dealing contact damage and can be hit.
            m_fireSpirit.setInvincible(false);
        });


        m_fireSpirit.animator.PlayWithCallBack("transform-to-spirit", () =>
        {
            // Checked because the state may have changed while the animation played, for example
            // to damage; only then does the two-second timer start.
            if (m_fireSpirit.isState(FireGhost.State.CHANGE_TO_SPIRIT_FORM))
            {
                m_fireSpirit.animator.Play("idle-big");
                m_startTimer = true;
            }
        });
    }

    public override void update(float p_delta)
    {
        if (m_startTimer)
        {
            m_waitTimer += p_delta;
            if (m_waitTimer >= m_waitTime)
            {
                m_fireSpirit.changeState(FireGhost.State.CHANGE_TO_WISP_FORM);
            }
        }
    }
}
