using DG.Tweening;
using UnityEngine;

/// <summary>
/// The worm's first pass: it crawls through on the opening zigzag that initialize gave it, shielded
/// and harmless, and once its tail has left the room the health bar fills and the attacks start.
/// </summary>
public class PhantomWormIntroState : PhantomWormBossState
{
    public CameraFilterPack_Distortion_Wave_Horizontal heatDistortion;

    private bool m_update;

    public PhantomWormIntroState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        base.enter();

        m_worm.setDamager(false);
        m_worm.setInvincible(true);
        // Entities don't update while the boss comes in, so the worm's own Update runs this state.
        m_worm.updateIntro = true;
        m_update = true;

        heatDistortion = m_effectsController.heat;
        heatDistortion.enabled = true;
        heatDistortion.WaveIntensity = 22f;
        DOTween.To(() => heatDistortion.WaveIntensity, x => heatDistortion.WaveIntensity = x, 0f, 1f).OnComplete(() =>
        {
            heatDistortion.enabled = false;
        });
    }

    public override void update(float p_delta)
    {
        if (!m_update || !pathFinished())
        {
            return;
        }

        m_update = false;
        m_worm.updateIntro = false;

        m_worm.gameHud.m_bossHealthView.gameObject.SetActive(true);
        m_worm.gameHud.m_bossHealthView.animateFill();
        m_gameController.currentRoom.playBossMusic();

        m_worm.finishedIntro = true;
        m_worm.changeState(PhantomWorm.State.PATH_ATTACK);
    }
}
