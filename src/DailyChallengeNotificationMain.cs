/*
 * Drops a daily challenge notice down from above, and the player can swipe it back up.
 * showNotification plays a sound, fills the view, eases it from the out position to the in
 * position over 1 s, and starts a 4 s auto-hide timer that Update checks. Dragging stops the show
 * tween and the timer and makes the view follow the pointer vertically, limited to the in–out
 * range. On release, an upward drag hides the view; otherwise the timer resumes from where it
 * stopped. Tapping the open button hides the notice and raises openAction.
 */
using System;
using DG.Tweening;
using GameDataEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DailyChallengeNotificationMain : ViewComponent, IBeginDragHandler, IDragHandler, IEndDragHandler {
    public const float WAIT_TIME = 4f;
    public event Action openAction = delegate { };

    public DailyChallengeViewContainer m_challengeView;

    public Button m_openButton;

    Tweener m_showTween;

    Vector2 m_inPosition;
    Vector2 m_outPosition;

    bool m_draggable;

    bool m_updateHide;
    float m_hideTimer;

    float m_originY;
    float m_viewY;

    public override void initialize () {
        base.initialize ();

        m_challengeView.initialize ();

        m_inPosition = m_challengeView.rect.anchoredPosition;
        // The out y equals the view height; for example, a view 200 high sits at y = 200.
        m_outPosition = new Vector2 (m_inPosition.x, m_challengeView.rect.sizeDelta.y);

        m_challengeView.rect.anchoredPosition = m_outPosition;
        m_draggable = false;

        m_openButton.onClick.AddListener (OnOpenButton);
    }

    void OnOpenButton () {
        hideNotification ();
        openAction ();
    }

    public void showNotification (DailyChallengeState p_challenge) {
        if (m_showTween != null && m_showTween.IsActive ()) {
            m_showTween.Kill ();
        }

        AudioController.Play ("Pickup-Heart");

        m_challengeView.rect.anchoredPosition = m_outPosition;
        m_challengeView.setDailyChallenge (p_challenge);

        m_showTween = m_challengeView.rect.DOAnchorPosY (m_inPosition.y, 1f).SetEase (Ease.OutBack);
        m_draggable = true;

        m_updateHide = true;
        m_hideTimer = 0f;

        m_openButton.interactable = true;
    }

    public void hideNotification () {
        m_draggable = false;
        m_updateHide = false;

        // Ease.InBack when the timer ran out, and Linear when a tap or a swipe hides the notice
        // early.
        Ease ease = m_hideTimer >= WAIT_TIME ? Ease.InBack : Ease.Linear;
        m_challengeView.rect.DOAnchorPosY (m_outPosition.y, 0.25f).SetEase (ease);
    }

    void Update () {
        if (m_updateHide) {
            m_hideTimer += Time.deltaTime;

            if (m_hideTimer >= WAIT_TIME) {
                hideNotification ();
            }
        }
    }

    public void OnBeginDrag (PointerEventData p_pointer) {
        if (m_showTween != null && m_showTween.IsActive ()) {
            m_showTween.Kill ();
        }

        m_updateHide = false;

        m_originY = p_pointer.position.y;
        m_viewY = m_challengeView.rect.anchoredPosition.y;
        // Turned off for the drag and only turned back on by the next showNotification.
        m_openButton.interactable = false;
    }

    public void OnDrag (PointerEventData p_pointer) {
        // Converts screen pixels to reference units by width; for example, a 1080-wide target on a
        // 540-pixel screen gives a ratio of 2, so a 50 px drag moves 100 units.
        float ratio = m_viewController.targetScreenSize.x / Screen.width;
        float dragDistance = (p_pointer.position.y - m_originY) * ratio;

        float newX = m_inPosition.x;
        float newY = Mathf.Clamp (m_viewY + dragDistance, m_inPosition.y, m_outPosition.y);

        m_challengeView.rect.anchoredPosition = new Vector2 (newX, newY);
    }

    public void OnEndDrag (PointerEventData p_pointer) {
        m_updateHide = true;

        // Raw pixels, since only the sign matters: a positive value means the pointer moved up on
        // screen.
        float dragDistance = p_pointer.position.y - m_originY;

        if (dragDistance > 0f) {
            hideNotification ();
        }
    }
}
