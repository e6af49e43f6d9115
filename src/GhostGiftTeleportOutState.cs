/*
 * Handles a non-final hit on the gift ghost. The damaged clip and then the teleport clip play,
 * each chained by callback, before the state returns to teleport-in so the gift reappears
 * elsewhere.
 */
using UnityEngine;

public class GhostGiftTeleportOutState : GhostGiftState
{
    public GhostGiftTeleportOutState(EnemyEntity p_enemy)
        : base(p_enemy)
    {
    }

    public override void enter()
    {
        base.enter();

        m_effectsController.ScreenShake(1.0f);
        AudioController.Play("DefeatEnemy");
        // The hit box stays off until teleport-in turns it back on.
        Utils.setActive(m_gift.hitBox, false);
        m_gift.animator.PlayWithCallBack("damaged", OnDamaged);
    }

    private void OnDamaged()
    {
        AudioController.Play("ghost-present-teleport-out");
        m_gift.animator.PlayWithCallBack("teleport", OnTeleport);
    }

    private void OnTeleport()
    {
        m_gift.changeState(GhostGift.State.TELEPORT_IN);
    }
}
