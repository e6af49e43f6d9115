/*
 * Shows a room's banner image and upper-cased name by sliding the banner rect to its laid-out
 * position, holding it two seconds, then sliding it back and hiding it. initialize must run before
 * playBannerIn, since it captures that laid-out position as the slide target.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BannerContainer : ViewComponent {
  public CanvasGroup m_background;
  public RectTransform m_bannerRect;
  public Image m_bannerImage;
  public TextMeshProUGUI m_roomNameLabel;

  private Vector2 m_bannerTargetPosition;

  override public void initialize () {
    base.initialize ();

    m_background.alpha = 0f;
    m_bannerRect.setActive (false);
    m_roomNameLabel.text = "???";

    m_bannerTargetPosition = m_bannerRect.anchoredPosition;
  }

  public void playBannerIn (GameDataEditor.GDERoomData p_room) {
    var hiddenBannerX = m_bannerTargetPosition.y;
    var height = m_bannerRect.sizeDelta.y;

    // The banner starts at a Y offset equal to its own height, and the exit tween returns it there
    // before deactivating it.
    m_bannerRect.anchoredPosition = new Vector2 (0f, height);
    m_bannerRect.setActive (true);
    m_bannerImage.sprite = p_room.banner.ToSprite ();
    m_roomNameLabel.text = p_room.name.ToUpper ();

    var seq = DOTween.Sequence ();
    seq.Append (m_bannerRect.DOAnchorPosY (hiddenBannerX, 0.5f).SetEase (Ease.OutBack));
    seq.AppendInterval (2f);
    seq.Append (m_bannerRect.DOAnchorPosY (height, 0.5f).SetEase (Ease.InBack))
    .OnComplete (() => {
      m_bannerRect.setActive (false);
    });
  }
}
