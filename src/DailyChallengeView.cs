/*
 * A card for one daily challenge that shows one child container, chosen by state: 0 for in
 * progress, 1 for finished but unclaimed (count at or above maxCount), 2 for claimed and 3 for
 * reroll. The container list must hold at least four entries in that order. initialize subscribes
 * to each container's reroll and claim events and raises its own with itself as the argument; a
 * claim also increments the player's completed-challenge total and notifies achievements.
 * setupReroll raises the canvas sorting order and shows container 3. animateReroll plays a scale
 * bounce and then hands the new challenge to every container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeView : ViewComponent {
    public event Action<DailyChallengeView> rerollAction = delegate { };
    public event Action<DailyChallengeView> claimAction = delegate { };

    public const int SORTING_ORDER_DEFAULT = 251;
    public const int SORTING_ORDER_REROLL = 280;

    public List<DailyChallengeViewContainer> m_challengeViewContainers;

    protected DailyChallengeState m_challenge;
    protected Canvas m_canvas;

    public DailyChallengeState challenge {
        get { return m_challenge; }
    }

    public Canvas canvas {
        get { return m_canvas; }
    }

    public override void initialize () {
        base.initialize ();

        for (int i = 0; i < m_challengeViewContainers.Count; i++) {
            m_challengeViewContainers[i].initialize ();
            m_challengeViewContainers[i].rerollAction += OnRerollPressed;
            m_challengeViewContainers[i].claimAction += OnClaimPressed;
        }

        // Cached after the containers are set up; refresh and setupReroll both need it.
        m_canvas = this.GetComponent<Canvas> ();
    }

    public virtual void setDailyChallenge (DailyChallengeState p_challenge) {
        m_challenge = p_challenge;

        for (int i = 0; i < m_challengeViewContainers.Count; i++) {
            m_challengeViewContainers[i].setDailyChallenge (m_challenge);
        }

        refresh ();
    }

    public virtual void refresh () {
        m_canvas.sortingOrder = SORTING_ORDER_DEFAULT;

        for (int i = 0; i < m_challengeViewContainers.Count; i++) {
            m_challengeViewContainers[i].gameObject.SetActive (false);
        }

        // Claimed is checked first, so a claimed challenge shows container 2 even when its count
        // reached maxCount.
        if (m_challenge.claimed) {
            m_challengeViewContainers[2].gameObject.SetActive (true);
            m_challengeViewContainers[2].refresh ();
        } else if (m_challenge.count >= m_challenge.maxCount) {
            m_challengeViewContainers[1].gameObject.SetActive (true);
            m_challengeViewContainers[1].refresh ();
        } else {
            m_challengeViewContainers[0].gameObject.SetActive (true);
            m_challengeViewContainers[0].refresh ();
        }
    }

    public void setupReroll () {
        // Order 280 draws the card above cards at the default order of 251 until refresh sets it
        // back.
        m_canvas.sortingOrder = SORTING_ORDER_REROLL;

        // Set to reroll type
        for (int i = 0; i < m_challengeViewContainers.Count; i++) {
            m_challengeViewContainers[i].gameObject.SetActive (false);
        }

        m_challengeViewContainers[3].gameObject.SetActive (true);
        m_challengeViewContainers[3].refresh ();
    }

    public void animateReroll (DailyChallengeState p_challenge) {
        m_challenge = p_challenge;

        AudioController.Play("UI-ChallengeReroll");
        StartCoroutine (animateReroll ());
    }

    /// <summary>
    /// Timeline: the container scales up to 1.3 over 1 s, and at 1.3 s it bounces back to 1 over
    /// 0.5 s. At 1.6 s, while that bounce is still running, every container receives the new
    /// challenge. refresh is not called here, so container 3 stays shown.
    /// </summary>
    IEnumerator animateReroll () {
        m_challengeViewContainers[3].rect.DOScale (Vector3.one * 1.3f, 1f);
        yield return new WaitForSeconds (1.3f);
        m_challengeViewContainers[3].rect.DOScale (Vector3.one, 0.5f).SetEase (Ease.OutBounce);
        yield return new WaitForSeconds (0.3f);

        for (int i = 0; i < m_challengeViewContainers.Count; i++) {
            m_challengeViewContainers[i].setDailyChallenge (m_challenge);
        }
    }

    void OnRerollPressed () {
        rerollAction (this);
    }

    void OnClaimPressed () {
        m_dataController.playerData.totalDailyChallengesCompleted++;
        m_achievementsController.OnDailyChallengeCompleted ();

        claimAction (this);
    }
}
