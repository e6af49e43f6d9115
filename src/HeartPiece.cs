/*
 * Animates a heart spirit that rises from below, bobs in place, shrinks into a missile and flies
 * to a heart fragment, where it lights the fragment and spawns a short-lived explosion. Callers
 * chain the returned tweens. setupToMove must come before moveIntoPlace so the rise starts from
 * below.
 */
using UnityEngine;
using DG.Tweening;

public class HeartPiece : ViewComponent {
  public RectTransform m_heartSpiritRect;
  public Transform m_missile;
  public Transform m_explosion;

  private bool m_bob;
  private float m_delta;

  override public void initialize () {
    base.initialize ();

    m_bob = false;

    m_heartSpiritRect.localScale = Vector3.one;
    m_missile.gameObject.SetActive (false);
  }

  public void setupToMove () {
    // The start point is half the screen height plus half the rect height below center. For
    // example, a 1920 screen and a 200 rect give y = -1060.
    var y = -m_viewController.targetScreenSize.y * 0.5f + -m_heartSpiritRect.sizeDelta.y * 0.5f;
    m_heartSpiritRect.anchoredPosition = new Vector2 (0, y);
  }

  public Tweener moveIntoPlace () {
    return m_heartSpiritRect
      .DOAnchorPosY (0f, 1f)
      .SetEase(Ease.OutBack)
      .OnComplete (startBobbing);
  }

  public void startBobbing () {
    m_bob = true;
    m_delta = 0f;
  }

  public Tweener transformIntoSpirit () {
    return m_heartSpiritRect
      .DOScale (0f, 0.5f)
      .SetEase (Ease.InBack)
      .OnComplete (() => {
        m_missile.gameObject.SetActive (true);
      });
  }

  public Tweener fillHeartFragment (HeartPieceFragment p_fragment) {
    return m_heartSpiritRect
      .DOMove (p_fragment.m_center.position, 1f)
      .SetEase (Ease.InBack)
      .OnStart (() => {
        m_bob = false;
      })
      .OnComplete (() => {
        m_missile.gameObject.SetActive (false);
        p_fragment.setActive (true);
        explode();
      });
  }

  public void explode () {
    var explosionObj = Instantiate (m_explosion);
    explosionObj.position = m_heartSpiritRect.position;

    Destroy (explosionObj.gameObject, 1f);
  }

  public void Update () {
    if (m_bob) {
      m_delta += Time.deltaTime;

      var anchoredPosition = m_heartSpiritRect.anchoredPosition;
      anchoredPosition.x = 0f;
      // The bob is a sine wave with amplitude 5 and angular speed 3, a period of about 2.1
      // seconds, with x pinned to zero.
      anchoredPosition.y = Mathf.Sin (m_delta * 3f) * 5;

      m_heartSpiritRect.anchoredPosition = anchoredPosition;
    }
  }
}
