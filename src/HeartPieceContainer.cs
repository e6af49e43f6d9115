/*
 * Shows the player's collected heart spirits as lit fragments and plays the sequence that turns
 * them into a whole heart. initialize gathers the child fragments and lights the first
 * heartSpirits of them. getEmptyFragments hands out unlit ones for spirits to fly into. grantHeart
 * updates player data at once, then returns a sequence in which the missile appears, the fragments
 * fade together, the missile jumps to the container's last heart, and finally it resets to its
 * origin.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class HeartPieceContainer : ViewComponent {
  public Transform m_missle;
  public Transform m_explosion;

  private HeartPieceFragment[] m_fragments;

  private Vector2 m_missleOrigin;
	
  override public void initialize () {
    base.initialize ();

    // Stored so the last step of grantHeart can return the missile here after it jumps to a heart.
    m_missleOrigin = m_missle.position;
    m_missle.gameObject.SetActive (false);

    m_fragments = GetComponentsInChildren<HeartPieceFragment>();

    for (int i = 0; i < m_fragments.Length; i++) {
      m_fragments [i].initialize ();
      m_fragments [i].setActive (false);
    }

    refresh ();
  }

  public void refresh () {
    PlayerHeartData p_heartData = m_dataController.playerData.heartData;

    for (int i = 0; i < m_fragments.Length; i++) {
      m_fragments[i].setActive (i < p_heartData.heartSpirits);
    }
  }

  public HeartPieceFragment[] getEmptyFragments(int p_fragmentCount) {
    var fragments = new List<HeartPieceFragment> ();

    for (int i = 0; i < m_fragments.Length; i++) {
      // Collects unlit fragments in child order and stops once enough are found. A shortfall is
      // logged and the shorter array is returned.
      if (!m_fragments [i].active) {
        fragments.Add (m_fragments [i]);
      }

      if (fragments.Count >= p_fragmentCount) {
        break;
      }
    }

    if (fragments.Count < p_fragmentCount) {
      Debug.LogError ("Couldn't get enough fragments");
    }

    return fragments.ToArray ();
  }

  private Tweener scaleMissile (float p_scale, float p_time) {
    // The child transforms copy the root's scale on every tween update, so the missile and its
    // children shrink and grow together.
    return m_missle.DOScale (p_scale, p_time).OnUpdate (() => {
      for (int i = 0; i < m_missle.childCount; i++) {
        m_missle.GetChild (i).localScale = m_missle.localScale;
      }
    });
  }

  private void scaleMissile (float p_scale) {
    m_missle.localScale = new Vector3(p_scale, p_scale, p_scale);

    for (int i = 0; i < m_missle.childCount; i++) {
      m_missle.GetChild (i).localScale = m_missle.localScale;
    }
  }

  public Sequence grantHeart (HeartContainer p_container) {
    var playerHeartData = m_dataController.playerData.heartData;
    // The data changes before any animation plays, and the returned sequence only shows those
    // changes.
    playerHeartData.hearts += 1;
    playerHeartData.heartSpirits = 0;

    for (int i = 0; i < m_fragments.Length; i++) {
      m_fragments [i].active = false;
    }

    var seq = DOTween.Sequence ();

    scaleMissile (0f);
    seq.Append (scaleMissile (1f, 1f)
      .SetEase(Ease.OutBack)
      .OnStart(() => {
        m_missle.gameObject.SetActive(true);
      }));

    for (int i = 0; i < m_fragments.Length; i++) {
      // The first fade is appended and the rest are joined to it, so all fragments fade at once
      // after the missile grows.
      if (i == 0) {
        seq.Append (m_fragments [i].fade ());
      }
      else {
        seq.Join (m_fragments [i].fade ());
      }
    }

    seq.Append (scaleMissile (0f, 1f)
      .SetEase(Ease.InBack)
      .OnComplete(() => {
        m_viewController.getView<MainMenuHud>(ViewDefinition.MAIN_MENU_HUD).refresh ();
      }));

    seq.AppendInterval (0.1f);
    seq.Append (scaleMissile (0.5f, 1f)
      .SetEase (Ease.OutBack)
      .OnStart (() => {
        var heartRect = p_container.transform.GetChild(p_container.transform.childCount - 1);
        var heartView = heartRect.GetComponent<HeartView> ();
        var rectTransform = heartView.rect;

        Vector2 heartPos = rectTransform.position;
        rectTransform.DOPunchScale (Vector3.one * 3f, 0.5f, 4, 1f);
        m_missle.position = heartPos;
      }));

    seq.Append (scaleMissile (0f, 1f)
      .SetEase (Ease.OutBack)
      .OnComplete (() => {
        m_missle.position = m_missleOrigin;
        scaleMissile(1f);

        m_missle.gameObject.SetActive (false);
      }));

    return seq;
  }
}
