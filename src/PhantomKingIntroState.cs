/*
 * Plays the Phantom King's intro as a coroutine, with damager and hitbox off. While the king is
 * off-screen, it darkens a PhantomKingRoom and raises heat distortion. After 2 s it places him on
 * floor 2 for "entrance" while the distortion eases out, then idles, shows the health bar, starts
 * boss music and lightens the room. A second later he turns invincible, marks the intro finished
 * and switches to FADE_IN_AND_OUT.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class PhantomKingIntroState : PhantomKingBossState {

  public CameraFilterPack_Distortion_Wave_Horizontal heatDistortion;

  public PhantomKingIntroState(BossEntity p_boss) : base(p_boss) {
  }

  public override void enter() {
    base.enter();

    m_king.damager.active = false;
    m_king.hitBox.active = false;
    m_king.StartCoroutine(intro());
  }

  public IEnumerator intro() {
    m_king.position = new Vector2(0, -100);
    Room room = m_gameController.currentRoom;
    // Darkening and lightening only run when the room is a PhantomKingRoom; other rooms get the
    // rest of the intro unchanged.
    if (room is PhantomKingRoom) {
      PhantomKingRoom pkRoom = room as PhantomKingRoom;
      pkRoom.darkenRoom(true);
    }
    heatDistortion = m_effectsController.heat;
    heatDistortion.enabled = true;
    heatDistortion.WaveIntensity = 22f;

    yield return new WaitForSeconds(2.0f);
    AudioController.Play("PhantomKing-Spawn");
    m_king.position = new Vector2(0, room.getFloorYPos(2));
    m_king.animator.PlayWithOnKeyFrameEvent("entrance", OnPhantomKingEnterPlaying);
    DOTween.To(() => {
      return heatDistortion.WaveIntensity;
    }, x => {
      heatDistortion.WaveIntensity = x;
    }, 0, 1).OnComplete(() => {
      heatDistortion.enabled = false;
    });

    yield return new WaitForSeconds(m_king.animator.GetCurrentAnimationLength());
    m_king.animator.Play("idle");

    m_king.gameHud.m_bossHealthView.gameObject.SetActive(true);
    m_king.gameHud.m_bossHealthView.animateFill();

    m_gameController.currentRoom.playBossMusic();

    if (room is PhantomKingRoom) {
      PhantomKingRoom pkRoom = room as PhantomKingRoom;
      pkRoom.lightenRoom();
    }

    yield return new WaitForSeconds(1.0f);
    m_king.setInvincible(true);
    m_king.finishedIntro = true;
    m_king.changeState(PhantomKing.State.FADE_IN_AND_OUT);
  }

  private void OnPhantomKingEnterPlaying(int frame) {
    // Voice cues fire at frames 62 and 78 of "entrance".
    if (frame == 62) {
      AudioController.Play("PhantomKing-Laugh");
    }
    if (frame == 78) {
      AudioController.Play("PhantomKing-AttackVoice");
    }
  }
}
