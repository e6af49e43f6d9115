/*
 * Plays the witch's intro as a coroutine on the witch. She waits off-screen under a tint and heat
 * distortion, then spawns at spawn point 3 while the distortion eases out. After that the boss
 * health bar appears, and her dark aura rises with the boss music while the tint fades. A second
 * later she marks the intro finished and switches to TELEPORT_OUT. Each wait is either a fixed
 * time or the current clip's length.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class NecroWitchIntroState : NecroWitchState {
  public static bool m_playing = false;

  public CameraFilterPack_Distortion_Wave_Horizontal heatDistortion;

  public NecroWitchIntroState(BossEntity p_boss) : base(p_boss) {
  }

  public override void enter() {
    base.enter();

    m_witch.damager.active = false;
    m_witch.hitBox.active = false;
    m_playing = false;
    m_witch.setDarkAuraActive(false);

    if (!m_playing) {
      m_playing = true;
      m_witch.StartCoroutine(intro());
    }
  }

  public IEnumerator intro() {
    m_witch.position = new Vector2(0, -100);
    m_effectsController.BlendModeFadeUnderlay(ColorUtils.ToColor("#D741FFFF"), BlendModes.BlendMode.Overlay, 0.0f, 1.0f, 2.0f);
    heatDistortion = m_effectsController.heat;
    heatDistortion.enabled = true;
    heatDistortion.WaveIntensity = 22f;

    yield return new WaitForSeconds(2.0f);
    AudioController.Play("NecroWitch-Spawn");
    m_witch.position = m_witch.getSpawnPoint(3);
    m_witch.animator.Play("spawn");
    // Tweens the wave intensity from 22 down to 0 over 1 s, then disables the effect.
    DOTween.To(() => {
      return heatDistortion.WaveIntensity;
    }, x => {
      heatDistortion.WaveIntensity = x;
    }, 0, 1).OnComplete(() => {
      heatDistortion.enabled = false;
    });

    yield return new WaitForSeconds(m_witch.animator.GetCurrentAnimationLength());
    m_witch.animator.Play("control");

    m_witch.gameHud.m_bossHealthView.gameObject.SetActive(true);
    m_witch.gameHud.m_bossHealthView.animateFill();

    yield return new WaitForSeconds(m_witch.animator.GetCurrentAnimationLength());
    float spawnAuraDelay = 0.45f;
    AudioController.Play("NecroWitch-DarkAura");
    m_witch.animator.PlayWithCallBack("spawn-dark-aura", () => {
      m_witch.animator.Play("idle");
    });

    // This wait runs alongside "spawn-dark-aura", so the aura and music start 0.45 s into that
    // clip rather than after it.
    yield return new WaitForSeconds(spawnAuraDelay);
    m_gameController.currentRoom.playBossMusic();
    m_witch.setInvincible(true);
    m_witch.setDarkAuraActive(true);
    m_effectsController.BlendModeFadeUnderlay(ColorUtils.ToColor("#D741FFFF"), BlendModes.BlendMode.Overlay, 1.0f, 0.0f, 2.0f);

    yield return new WaitForSeconds(1.0f);
    m_witch.finishedIntro = true;
    m_witch.changeState(NecroWitch.State.TELEPORT_OUT);
  }
}
