/*
 * Runs a loot box reveal. A setup call prepares the hidden reward (a charm, a flashlight or an
 * in-app item) and starts the box bouncing. The open button then plays the box's open animation,
 * and an animation event flies a copy of the reward icon onto its place in the reward panel while
 * the panel fades in. The collect button raises collectAction so the owner can dismiss the view.
 * In ghost-gift mode, opening costs 5000 souls unless the player holds a key, and a close button
 * also raises collectAction.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LootBoxOpenAnimationEvent : MonoBehaviour
{
    /// <summary>
    /// The empty default delegate lets OnOpen invoke openAction even when nothing has subscribed.
    /// </summary>
    public event Action openAction = delegate { };

    /// <summary>
    /// Raises openAction; LootBoxRewardView subscribes its startRewardAnimation to it in
    /// initialize.
    /// </summary>
    public void OnOpen()
    {
        openAction();
    }
}

public class LootBoxRewardView : ViewComponent
{
    /// <summary>
    /// The empty default delegate makes collectAction safe to invoke with no subscribers.
    /// </summary>
    public event Action collectAction = delegate { };

    public bool m_isGhostGiftView;
    public GameObject m_priceLayout;
    public TMPro.TextMeshProUGUI m_price;
    public GameObject m_ghostKey;
    public GameObject m_subTitleContainer;

    public Button m_closeButton;

    public CanvasGroup m_lootBoxView;
    public RectTransform m_lootBoxRect;
    public Image m_lootBoxImage;
    public Animator m_lootBoxAnimator;
    public LootBoxOpenAnimationEvent m_lootBoxAnimationEvent;

    public RectTransform m_fakeRewardRect;
    public Image m_fakeRewardImage;

    public CanvasGroup m_rewardView;

    public CpRewardPopup m_cpRewardPopup;
    public CharmRewardPopup m_charmRewardPopup;
    public FlashlightRewardPopup m_flashlightRewardPopup;
    public iAPRewardPopup m_iapRewardPopup;

    public CanvasGroup m_tutorialFingerCanvas;
    public Animator m_tutorialFinger;

    public Button m_openButton;
    public Button m_collectButton;

    /// <summary>
    /// Captured in initialize and restored when the box opens, because the jump sequence moves it;
    /// m_originLootBoxScale holds the sizeDelta, not the scale.
    /// </summary>
    protected Vector2 m_originalLootBoxPosition;
    protected Vector2 m_originLootBoxScale;
    private Sequence m_jumpSequence;

    protected CharmState m_charmState;
    protected FlashlightState m_flashlightState;

    protected RectTransform m_currentIcon;

    /// <summary>
    /// Resting y of this view, read in initialize; open slides the view back to it.
    /// </summary>
    protected float m_originY;

    public override void initialize()
    {
        base.initialize();

        m_originalLootBoxPosition = m_lootBoxRect.anchoredPosition;
        m_originLootBoxScale = m_lootBoxRect.sizeDelta;

        m_lootBoxView.alpha = 1;
        m_lootBoxRect.gameObject.SetActive(true);
        m_lootBoxImage.enabled = true;
        m_lootBoxAnimator.gameObject.SetActive(false);
        // This subscription links the box animator's event to the reward fly-in.
        m_lootBoxAnimationEvent.openAction += startRewardAnimation;
        m_fakeRewardRect.gameObject.SetActive(false);

        m_rewardView.alpha = 0;

        m_cpRewardPopup.initialize();
        Utils.setActive(m_cpRewardPopup, false);

        m_charmRewardPopup.initialize();
        Utils.setActive(m_charmRewardPopup, false);

        m_flashlightRewardPopup.initialize();
        Utils.setActive(m_flashlightRewardPopup, false);

        if (m_iapRewardPopup)
        {
            m_iapRewardPopup.initialize();
            Utils.setActive(m_iapRewardPopup, false);
        }

        m_tutorialFingerCanvas.alpha = 1;
        m_tutorialFinger.gameObject.SetActive(true);

        m_openButton.onClick.AddListener(new UnityEngine.Events.UnityAction(OnOpenLootBox));

        // Must be read here, before any call to open moves the view away from its resting spot.
        m_originY = rect.anchoredPosition.y;

        if (m_isGhostGiftView)
        {
            if (m_dataController.playerData.ghostGiftData.keyObtained)
            {
                m_priceLayout.SetActive(false);
                m_ghostKey.SetActive(true);
            }
            else
            {
                m_priceLayout.SetActive(true);
                m_ghostKey.SetActive(false);
                // Matches the 5000-soul price checked in OnOpenLootBox.
                m_price.text = 5000.ToString("N0");
            }

            m_closeButton.onClick.AddListener(OnCloseButton);
        }
    }

    /// <summary>
    /// Places the view below its parent's bottom edge, then rises over 1 s with OutBack. For
    /// example, a parent 1920 high and a view 800 high give an offset of -960 - 400 = -1360.
    /// </summary>
    public void open()
    {
        float original = m_originY;
        float offset = -(Utils.getRect(m_viewController).rect.height * 0.5f) - rect.sizeDelta.y * 0.5f;

        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, offset);
        rect.DOAnchorPosY(original, 1.0f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Uses the same below-screen offset as open and returns the tween so the caller can chain on
    /// it or wait for it.
    /// </summary>
    public Tweener close(float p_duration)
    {
        float offset = -(Utils.getRect(m_viewController).rect.height * 0.5f) - rect.sizeDelta.y * 0.5f;

        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, offset);
        return rect.DOAnchorPosY(offset, p_duration).SetEase(Ease.InBack);
    }

    /// <summary>
    /// Stores the charm, starts the tutorial finger and the box's jump loop, and centers the fake
    /// reward icon at the size of the real icon in the charm popup. m_currentIcon records where
    /// startRewardAnimation will fly the fake icon.
    /// </summary>
    public void setupCharmReward(CharmState p_charmState)
    {
        m_charmState = p_charmState;
        GameDataEditor.GDECharmData charmData = new GameDataEditor.GDECharmData(m_charmState.id);

        m_tutorialFinger.Play("UpAndDown");
        m_jumpSequence = TweenUtility.DoJumpSequence(m_lootBoxRect, 0.2f, 1.52f, 10.0f, null);
        m_fakeRewardRect.anchoredPosition = Vector2.zero; 
        m_fakeRewardImage.sprite = Utils.ToSprite(charmData.icon);
        m_currentIcon = m_charmRewardPopup.m_charmView.m_icon.rectTransform;
        m_fakeRewardRect.sizeDelta = m_currentIcon.sizeDelta;
        m_charmRewardPopup.setCharm(m_charmState.id, true);
        m_charmRewardPopup.gameObject.SetActive(true);
    }

    public void setupFlashlightReward(FlashlightState p_flashlight)
    {
        m_flashlightState = p_flashlight;
        GameDataEditor.GDEFlashlightData flashlightData = new GameDataEditor.GDEFlashlightData(m_flashlightState.id);

        m_tutorialFinger.Play("UpAndDown");
        m_jumpSequence = TweenUtility.DoJumpSequence(m_lootBoxRect, 0.2f, 1.52f, 10.0f, null);
        m_fakeRewardRect.anchoredPosition = Vector2.zero;
        // The icon sprite name is the flashlight's spritePath with "-icon" appended.
        m_fakeRewardImage.sprite = Utils.ToSprite(string.Format("{0}-icon", flashlightData.spritePath));
        m_currentIcon = m_flashlightRewardPopup.m_flashlightIcon.rectTransform;
        m_fakeRewardRect.sizeDelta = m_currentIcon.sizeDelta;
        m_flashlightRewardPopup.setFlashlight(m_flashlightState.id, true);
        m_flashlightRewardPopup.gameObject.SetActive(true);
    }

    public void setupIapReward(string p_iapReward)
    {
        m_tutorialFinger.Play("UpAndDown");
        m_jumpSequence = TweenUtility.DoJumpSequence(m_lootBoxRect, 0.2f, 1.52f, 10.0f, null);
        m_fakeRewardRect.anchoredPosition = Vector2.zero;
        // The in-app popup supplies both the icon sprite for the item and the target icon rect.
        m_fakeRewardImage.sprite = m_iapRewardPopup.getIAPIconSprite(p_iapReward);
        m_currentIcon = m_iapRewardPopup.m_icon.rectTransform;
        m_fakeRewardRect.sizeDelta = m_currentIcon.sizeDelta;
        m_iapRewardPopup.setItem(p_iapReward);
        m_iapRewardPopup.gameObject.SetActive(true);
    }

    /// <summary>
    /// In ghost-gift mode without a key, it returns silently when the player has fewer than 5000
    /// souls, leaving the button for another try; otherwise it charges them. It then stops the
    /// jump, restores the box, swaps the static image for the animator, fades the finger and hides
    /// the buttons.
    /// </summary>
    private void OnOpenLootBox ( )
    {
        if (m_isGhostGiftView && !m_dataController.playerData.ghostGiftData.keyObtained)
        {
            if (m_dataController.playerData.souls < 5000)
            {
                return;
            }
            else
            {
                m_economyController.purchaseUsingSouls(5000, "GhostGift", "Ghost Gift");
            }
        }

        if (m_isGhostGiftView)
        {
            m_subTitleContainer.SetActive(false);
        }

        if (m_jumpSequence != null && m_jumpSequence.IsActive())
        {
            // Kill(true) completes the tween before killing it, so the reset on the next lines is
            // applied over the tween's final state.
            m_jumpSequence.Kill(true);
        }

        m_effectsController.ScreenFlash(3, default(Color));
        m_lootBoxRect.anchoredPosition = m_originalLootBoxPosition;
        m_lootBoxRect.sizeDelta = m_originLootBoxScale;

        // The animator now plays the opening; its event calls OnOpen, which leads to
        // startRewardAnimation.
        m_lootBoxAnimator.gameObject.SetActive(true);
        m_lootBoxImage.enabled = false;

        m_tutorialFingerCanvas.DOFade(0.0f, 0.5f);

        m_openButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(OnOpenLootBox));
        
        m_openButton.gameObject.SetActive(false);

        if (m_closeButton)
        {
            Utils.setActive(m_closeButton, false);
        }

        AudioController.Play("UI-GiftBoxOpen");
    }

    /// <summary>
    /// The steps run in sequence: 0.25 s to move to the real icon, a 0.25 s pause, a 0.5 s bounce
    /// from a scale of 1.5 down to 1, and then 0.5 s in which the reward panel fades in while the
    /// box fades out, for 1.5 s in total.
    /// </summary>
    private void startRewardAnimation ( )
    {
        m_effectsController.ScreenShake(2.0f);

        m_fakeRewardRect.gameObject.SetActive(true);
        m_fakeRewardRect.localScale = new Vector3(1.5f, 1.5f, 1.0f);

        m_rewardView.blocksRaycasts = true;
        m_rewardView.interactable = true;

        Sequence sequence = DOTween.Sequence();
        // A world-space position is used with DOMove so the fake icon lands on the real icon
        // whatever their anchors are.
        Vector2 currentPos = m_currentIcon.position;
        sequence.Append(m_fakeRewardRect.DOMove(currentPos, 0.25f, false));
        sequence.AppendInterval(0.25f);
        sequence.Append(m_fakeRewardRect.DOScale(1.0f, 0.5f).SetEase(Ease.OutBounce));
        sequence.Append(m_rewardView.DOFade(1.0f, 0.5f));
        sequence.Join(m_lootBoxView.DOFade(0.0f, 0.5f));
        // The collect listener is added only once the sequence ends, so collect cannot fire in the
        // middle of the animation.
        sequence.AppendCallback(delegate {

            m_collectButton.onClick.AddListener(OnCollectButton);
        
        });
    }

    /// <summary>
    /// The charm ectoplasm is given only when the charm popup is active, meaning the reward was a
    /// charm. The listener is removed before collectAction is raised.
    /// </summary>
    private void OnCollectButton()
    {
        if (m_charmRewardPopup && Utils.isActive(m_charmRewardPopup))
        {
            m_charmRewardPopup.giveEctoplasm();
        }

        m_collectButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(OnCollectButton));
        collectAction();
    }

    /// <summary>
    /// Closing removes both listeners and raises the same event as collecting, so the owner handles
    /// both actions alike.
    /// </summary>
    private void OnCloseButton()
    {
        m_closeButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(OnCloseButton));
        m_collectButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(OnCollectButton));
        collectAction();
    }
}
