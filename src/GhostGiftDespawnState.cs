/// <summary>
/// Final defeat of the gift ghost. On entry it shakes the screen, disables the hit box and, if
/// giveGift is set, awards the gift on the HUD. The damaged animation then hands off to the defeat
/// animation through a callback, and frame-timed sounds play until the gift is destroyed on frame
/// 30.
/// </summary>
public class GhostGiftDespawnState : GhostGiftState
{
    protected bool m_damageComplete;

    public GhostGiftDespawnState(EnemyEntity p_enemy)
        : base(p_enemy)
    {
    }

    public override void enter()
    {
        base.enter();
        m_effectsController.ScreenShake(1.0f);
        AudioController.Play("DefeatEnemy");

        // This is reset on each entry so the frame checks wait until the damaged clip has ended.
        m_damageComplete = false;

        Utils.setActive(m_gift.hitBox, false);
        m_gift.animator.PlayWithCallBack("damaged", OnDamaged);

        if(m_gift.giveGift)
        {
            m_gift.gameHud.giveGhostGift();
        }
    }

    public override void update(float p_delta)
    {
        base.update(p_delta);

        // Frame cues run only after the callback has switched to defeat and while the gift is
        // still active.
        if(m_damageComplete && m_gift.m_active)
        {
            if(m_gift.animator.currentAnimationName.Equals("defeat"))
            {
                if(m_gift.animator.CurrentFrame == 3)
                {
                    AudioController.Play("ghost-present-laugh");
                }

                if (m_gift.animator.CurrentFrame == 8)
                {
                    AudioController.Play("ghost-present-laugh");
                }

                if(m_gift.animator.CurrentFrame == 19)
                {
                    AudioController.Play("ghost-present-jump");
                }

                if (m_gift.animator.CurrentFrame == 22)
                {
                    AudioController.Play("ghost-present-get");
                }

                if(m_gift.animator.CurrentFrame == 30)
                {
                    m_gift.destroy();
                }
            }
        }
    }

    private void OnDamaged()
    {
        m_damageComplete = true;
        m_gift.animator.Play("defeat");
    }
}
