/*
 * Runs a door variant that starts closed and opens only through code, since its trigger handler is
 * empty. open plays "accessible", then "open", and sets m_open after the open animation's length
 * has passed.
 */
using UnityEngine;
using DG.Tweening;

public class TreasureDoor : Door
{
    public override void initialize()
    {
        base.initialize();

        m_open = false;
        m_animator.Play("closed");
    }

    public override void open()
    {
        // Calls made after m_open is set do nothing.
        if (!m_open)
        {
            m_animator.PlayWithCallBack("accessible", ()=>
            {
                m_animator.Play("open");
                // The length is read right after "open" is played, so the delay matches that
                // animation.
                DOVirtual.DelayedCall(m_animator.GetCurrentAnimationLength(), () => { m_open = true; });
            });
        }
    }

    public override void triggerEnter(Collider2D p_other)
    {
    }

    protected override void createShadow() { }
    public override void updateShadow(float p_deltaTime) { }

}
