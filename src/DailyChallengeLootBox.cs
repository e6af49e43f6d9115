/*
 * A daily challenge loot box with three states: locked, unlocked and claimed. Each state sets the
 * icon sprite, the lock alpha, whether the open button works and whether the reroll button is
 * shown. initialize caches the box's origin and the icon's position and size. setToLocked and
 * setToClaimed stop the jump tween and restore those cached values. animateUnlock fades the lock
 * overlay in and then the lock out, and only then calls setToUnlocked, which starts the jump and
 * enables opening. An open click raises openAction, and a reroll click opens the reroll popup.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeLootBox : ViewComponent {
    /// <summary>
    /// The empty default delegate lets OnOpen raise the event with no subscribers.
    /// </summary>
    public event Action openAction = delegate { };

    public Image m_lootBoxIcon;
    public CanvasGroup m_lootBoxGroup;
    public CanvasGroup m_lootBoxInstructions;
    public Button m_openButton;

    public CanvasGroup m_lock;
    public CanvasGroup m_lockOverlay;

    public Button m_rerollButton;
    public RerollChallengePopup m_rerollPopup;

    public Sprite m_prizeSprite;
    public Sprite m_claimedLootBoxIcon;

    protected Vector2 m_originPoint;
    protected Vector2 m_originalLootBoxPosition;
    protected Vector2 m_originLootBoxScale;

    Sequence m_jumpSequence;

    public override void initialize () {
        base.initialize ();

        m_lootBoxIcon.sprite = m_prizeSprite;
        m_originPoint = rect.anchoredPosition;
        m_openButton.onClick.AddListener (OnOpen);
        m_openButton.interactable = false;

        m_originalLootBoxPosition = m_lootBoxIcon.rectTransform.anchoredPosition;
        // This field holds the icon's sizeDelta, not its localScale.
        m_originLootBoxScale = m_lootBoxIcon.rectTransform.sizeDelta;

        m_rerollButton.onClick.AddListener (OnRerollDailyChallenges);
        m_rerollButton.gameObject.SetActive (false);
    }

    public void setToUnlocked () {
        m_lootBoxIcon.sprite = m_prizeSprite;
        m_lock.alpha = 0f;
        // Kept in a field so the locked and claimed states can stop the jump and reset the icon.
        m_jumpSequence = TweenUtility.DoJumpSequence (m_lootBoxIcon.rectTransform, 0.2f, 1.52f, 10f);
        m_openButton.interactable = true;

        m_rerollButton.gameObject.SetActive (false);
    }

    public void setToClaimed () {
        if (m_jumpSequence != null && m_jumpSequence.IsActive ()) {
            m_jumpSequence.Kill (true);
        }

        m_lock.alpha = 0f;
        m_openButton.interactable = false;

        m_lootBoxIcon.sprite = m_claimedLootBoxIcon;
        m_lootBoxIcon.rectTransform.anchoredPosition = m_originalLootBoxPosition;
        m_lootBoxIcon.rectTransform.sizeDelta = m_originLootBoxScale;

        m_rerollButton.gameObject.SetActive (true);
    }

    public void setToLocked () {
        if (m_jumpSequence != null && m_jumpSequence.IsActive ()) {
            m_jumpSequence.Kill (true);
        }

        m_lootBoxIcon.sprite = m_prizeSprite;
        m_openButton.interactable = false;
        m_lock.alpha = 1f;
        // Reset to 0 so animateUnlock can fade the overlay in from nothing.
        m_lockOverlay.alpha = 0f;

        m_lootBoxIcon.rectTransform.anchoredPosition = m_originalLootBoxPosition;
        m_lootBoxIcon.rectTransform.sizeDelta = m_originLootBoxScale;

        m_rerollButton.gameObject.SetActive (false);
    }

    public void animateUnlock () {
        // Runs 2 s: 1 s overlay fade-in, then 1 s lock fade-out, then the unlock. It is not
        // stored, so the state setters can only stop the jump it leads to.
        Sequence jumpSequence = DOTween.Sequence ();

        jumpSequence.Append (m_lockOverlay.DOFade (1f, 1f));
        jumpSequence.Append (m_lock.DOFade (0f, 1f));
        jumpSequence.AppendCallback (setToUnlocked);
    }

    public void setLoopBoxGroupAlpha (float p_alpha) {
        m_lootBoxGroup.alpha = p_alpha;
    }

    public void setToOriginPosition () {
        rect.anchoredPosition = m_originPoint;
    }

    void OnOpen () {
        openAction ();
    }

    void OnRerollDailyChallenges () {
        m_rerollPopup.open (true);
    }
}
