/*
 * Runs Jack-O-Mage's entrance as a coroutine started on the boss. A tinted underlay fades in, heat
 * distortion starts and two pumpkin bombs set to explode appear on floor 2 while he stays off
 * screen. After 2 s he appears and plays spawn, then laugh with the health bar and a sound, then
 * idle with boss music. After the underlay begins fading out he switches to the vine attack. Waits
 * use the current animation length, so the timing follows the clips.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class JackOMageIntroState : JackOMageBossState
{
    public JackOMageIntroState(BossEntity p_boss) : base(p_boss)
    {
    }

    public CameraFilterPack_Distortion_Wave_Horizontal heatDistortion;

    public override void enter()
    {
        base.enter();

        m_jack.damager.active = false;
        m_jack.hitBox.active = false;

        m_jack.StartCoroutine(intro());
    }

    public IEnumerator intro()
    {
        // y = -100 keeps him out of view, and enter has already turned off his damager and hit
        // box.
        m_jack.position = new Vector2(0, -100);
        Room room = m_gameController.currentRoom;

        m_effectsController.BlendModeFadeUnderlay(ColorUtils.ToColor("#9C7B00"), BlendModes.BlendMode.HardMix, 0f, 1f, 2f);
        this.heatDistortion = m_effectsController.heat;
        heatDistortion.enabled = true;
        heatDistortion.WaveIntensity = 22f;


        PumpkinBomb bombPrefab = room.spawnEntity<PumpkinBomb>("pumpkinBomb", true);
        bombPrefab.m_explodeAfterSpawn = true;
        bombPrefab.position = new Vector2(-.8f, room.getFloorYPos(2));

        bombPrefab = room.spawnEntity<PumpkinBomb>("pumpkinBomb", true);
        bombPrefab.m_explodeAfterSpawn = true;
        bombPrefab.position = new Vector2(.8f, room.getFloorYPos(2));

        yield return new WaitForSeconds(2f);

        m_jack.position = new Vector2(0, room.getFloorYPos(2));
        m_jack.animator.Play("spawn");

        // Tweens the wave intensity from 22 to 0 over 1 s while the spawn animation plays, and
        // disables the filter when the tween completes.
        DOTween.To(() => heatDistortion.WaveIntensity, x => heatDistortion.WaveIntensity = x, 0f, 1f).OnComplete(delegate ()
        {
            heatDistortion.enabled = false;
        });

        yield return new WaitForSeconds(m_jack.animator.GetCurrentAnimationLength());

        m_jack.animator.Play("laugh");
        m_jack.gameHud.m_bossHealthView.gameObject.SetActive(true);
        m_jack.gameHud.m_bossHealthView.animateFill();
        AudioController.Play("Jack-SpecialLaugh");

        yield return new WaitForSeconds(m_jack.animator.GetCurrentAnimationLength());

        m_jack.animator.Play("idle");

        m_gameController.currentRoom.playBossMusic();

        m_effectsController.BlendModeFadeUnderlay(ColorUtils.ToColor("#9C7B00"), BlendModes.BlendMode.HardMix, 1f, 0f, 2f);

        // The underlay fade-out lasts 2 s but only 1 s is waited, so the vine attack starts
        // halfway through it.
        yield return new WaitForSeconds(1f);

        m_jack.finishedIntro = true;
        m_jack.changeState(JackOMage.State.VINE_ATTACK);
    }
}
