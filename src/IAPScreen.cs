/*
 * Runs the in-app store screen. open() names each purchasable item, subscribes to purchase, info,
 * navigation and exit events, shows only the saved store page and plays an entrance animation;
 * close() unsubscribes the same handlers and starts a coroutine that animates everything out
 * before calling the base close. While the screen is up, update() counts down a welcome line and
 * then an idle line for the butler. Purchase events raise a blocking overlay and then swap the
 * butler's speech for a success or failure line. The page index lives in player data
 * (iapStoreScreenData.currentCart), and both navigation and applyCart read it from there.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;

public class IAPScreen : CnCView {
	[Space, Header("Transition")]
	public UIBackground m_background;
	public RectTransform m_ghostCircle;
	public RectTransform m_butler;
	public RectTransform m_butlerShadow;
	public RectTransform m_dialogueObject;
	public RectTransform m_dialogueBox;
	public CanvasGroup m_fadeCanvas;
	public CanvasGroup m_purchaseOverlay;
	public TMPro.TextMeshProUGUI m_connectingLabel;
	public RectTransform m_header;

	[Space, Header("Dialogue")]
	public TextAnimation m_butlerDialogue;

	/// <summary>
	/// Each list is picked from with Random.Range(0, Count), so adding entries adds variety without
	/// other changes; the angle-bracket tags are markup for the text display, not plain text.
	/// </summary>
	public readonly List<string> welcomeMessages = new List<string>{ "Welcome to the \n<anim=jitterY>SOUL SHOP,</anim>\n<color=#943D8CFF><anim=side-to-side>Miss Molli.</anim></color>" };
	public readonly List<string> idleMessages = new List<string>{ "Use <color=#8DCBE7FF><anim=jitterY>SOULS</anim></color> to purchase better <color=#943D8CFF><anim=side-to-side>FLASHLIGHTS.</anim></color>" };
	public readonly List<string> goodbyeMessages = new List<string>{ "Have a <color=#943D8CFF>delectable</color> evening." };
	/// <summary>
	/// OnPurchaseComplete picks from this list by index, so the order must stay: 0 Remove Ads, 1
	/// Soul Doubler, then the four soul bags with 3000, 5000, 10000 and 25000 formatted in when the
	/// list is built.
	/// </summary>
	public readonly List<string> purchaseSuccessMessages = new List<string>{ "Well done Miss Molli, <color=#943D8CFF><anim=side-to-side>ADS HAVE BEEN REMOVED</anim></color>",
																				"Excellent, souls will now be doubled at the end of each run.",
																				string.Format("Very well, as per your request,\n<color=#943D8CFF><anim=side-to-side>{0} SOULS</anim></color>", 3000),
																				string.Format("Very well, as per your request,\n<color=#943D8CFF><anim=side-to-side>{0} SOULS</anim></color>", 5000),
																				string.Format("Very well, as per your request,\n<color=#943D8CFF><anim=side-to-side>{0} SOULS</anim></color>", 10000),
																				string.Format("Very well, as per your request,\n<color=#943D8CFF><anim=side-to-side>{0} SOULS</anim></color>", 25000),
	};

	public readonly List<string> purchaseFailureMessages = new List<string>{ "Something went terribly wrong, <color=#943D8CFF><anim=side-to-side>PLEASE TRY YOUR PURCHASE AGAIN.</anim></color>" };

	/// <summary>
	/// Delays are in the same units as update's p_delta; the idle timer only starts counting once
	/// the welcome line has fired, so with the defaults the idle line appears about 2 + 20 = 22
	/// seconds after opening.
	/// </summary>
	public float m_welcomeMessageDelay = 2f;
	private bool m_welcomeMessageFinished = false;
	private float m_welcomeMessageTimer = 0f;

	public float m_idleMessageDelay = 20f;
	private bool m_idleMessageFinished = false;
	private float m_idleMessageTimer = 0f;

	/// <summary>
	/// Looping bob tweens started when the entrance slide ends; transitionOut stops them by killing
	/// every tween whose target is the butler or shadow rect.
	/// </summary>
	private Tweener m_butlerIdle;
	private Tweener m_butlerShadowIdle;

	/// <summary>
	/// Starting with an empty lambda lets OnExitButton call Invoke even when nothing has
	/// subscribed.
	/// </summary>
	public event Action exitButtonAction = () => { };

	[Header("Store Pages")]
	public Button m_rightNavigationButton;
	public Button m_leftNavigationButton;

	public List<RectTransform> m_storePages;
	/// <summary>
	/// The page currently shown, taken from m_storePages at the saved currentCart index.
	/// </summary>
	private RectTransform m_currentCart;

	[Header("Ads Pack Prompts")]
	public GameObject m_adsSalePackPromptButton;
	public GameObject m_adsPackPromptButton;
	public GameObject m_removeAdsObject;
	public Button m_adsSalePackButton;
	public Button m_adsPackButton;

	[Header("IAP Info Buttons")]
	public List<IAPInfoButton> m_infoButtons;

	[Header("IAP Buttons")]
	public IAPItem m_ghostKeyItem;
	public IAPItem m_removeAdsItem;
	public IAPItem m_adsSalePackItem;
	public IAPItem m_adsPackItem;
	public IAPItem m_soulsDoublerItem;
	public IAPItem m_tinySoulBagItem;
	public IAPItem m_smallSoulBagItem;
	public IAPItem m_mediumSoulBagItem;
	public IAPItem m_largeSoulBagItem;
	/// <summary>
	/// Rebuilt on every open with seven items; the two ads pack items are not in it, so their
	/// purchase events are not handled by this screen.
	/// </summary>
	protected List<IAPItem> m_items;

	[Header("Misc")]
	public Button m_exitButton;

	/// <summary>
	/// open and close must alternate: each listener and handler added here is removed in close, and
	/// a second open without a close would add them twice.
	/// </summary>
	public override void open() {
		// Shifts the header down on that device layout only; other devices keep the laid-out
		// position.
		if (m_iPhoneX) {
			m_header.anchoredPosition = new Vector2(0, -14);
		}

		// Restarts the dialogue sequence, because transitionOut and setButlerSpeech leave both
		// flags set to true.
		m_welcomeMessageFinished = false;
		m_welcomeMessageTimer = m_welcomeMessageDelay;
		m_idleMessageFinished = false;
		m_idleMessageTimer = m_idleMessageDelay;

		m_butlerDialogue.SetText(string.Empty);

		// Hidden and not catching input until a purchase starts.
		m_purchaseOverlay.alpha = 0f;
		m_purchaseOverlay.blocksRaycasts = false;
		m_purchaseOverlay.interactable = false;

		m_ghostKeyItem.setItemId("Ghost Key");
		m_removeAdsItem.setItemId("Remove Ads");
		m_soulsDoublerItem.setItemId("Soul Doubler");
		m_tinySoulBagItem.setItemId("Teeny Soul Bag");
		m_smallSoulBagItem.setItemId("Small Soul Bag");
		m_mediumSoulBagItem.setItemId("Medium Soul Bag");
		m_largeSoulBagItem.setItemId("Large Soul Bag");
		m_adsSalePackItem.setItemId("Launch Sale - Ads Free Pack");
		m_adsPackItem.setItemId("Ads Free Pack");
		m_adsSalePackButton.onClick.AddListener(OnAdsPackClicked);
		m_adsPackButton.onClick.AddListener(OnAdsPackClicked);
		m_items = new List<IAPItem>{ m_ghostKeyItem,
										m_removeAdsItem,
										m_soulsDoublerItem,
										m_tinySoulBagItem,
										m_smallSoulBagItem,
										m_mediumSoulBagItem,
										m_largeSoulBagItem };
		for (int i = 0; i < m_items.Count; i++) {
			m_items[i].purchaseStartedHandler += OnPurchaseStarted;
			m_items[i].purchaseCompleteHandler += OnPurchaseComplete;
			m_items[i].purchaseFailureHandler += OnPurchaseFailure;
		}
		for (int i = 0; i < m_infoButtons.Count; i++) {
			m_infoButtons[i].initialize();
			m_infoButtons[i].Pressed += OnIapInfoButtonPressed;
		}
		m_exitButton.onClick.AddListener(OnExitButton);
		m_rightNavigationButton.onClick.AddListener(OnRightNav);
		m_leftNavigationButton.onClick.AddListener(OnLeftNav);

		// Hiding every page first means applyCart(false) leaves exactly the saved page active.
		for (int i = 0; i < m_storePages.Count; ++i) {
			Utils.setActive(m_storePages[i], false);
		}

		// While the launch sale is available, only the sale prompt shows; otherwise the regular
		// ads pack prompt and the remove-ads entry show. OnClosePromotionPopup repeats this same
		// choice.
		if (m_dataController.playerData.launchSaleData.available()) {
			m_removeAdsObject.SetActive(false);
			m_adsPackPromptButton.SetActive(false);
			m_adsSalePackPromptButton.SetActive(true);
		} else {
			m_removeAdsObject.SetActive(true);
			m_adsPackPromptButton.SetActive(true);
			m_adsSalePackPromptButton.SetActive(false);
		}

		// Must run before transitionIn, which reads m_currentCart to animate it.
		applyCart(false);
		transitionIn();
	}

	public override void close() {
		for (int i = 0; i < m_items.Count; i++) {
			m_items[i].purchaseStartedHandler -= OnPurchaseStarted;
			m_items[i].purchaseCompleteHandler -= OnPurchaseComplete;
			m_items[i].purchaseFailureHandler -= OnPurchaseFailure;
		}
		for (int i = 0; i < m_infoButtons.Count; i++) {
			m_infoButtons[i].Pressed -= OnIapInfoButtonPressed;
		}
		m_adsSalePackButton.onClick.RemoveListener(OnAdsPackClicked);
		m_adsPackButton.onClick.RemoveListener(OnAdsPackClicked);
		m_exitButton.onClick.RemoveListener(OnExitButton);
		m_rightNavigationButton.onClick.RemoveListener(OnRightNav);
		m_leftNavigationButton.onClick.RemoveListener(OnLeftNav);

		StartCoroutine(transitionOut());
	}

	/// <summary>
	/// Without animation the old page is simply swapped for the saved one. With animation, dir is
	/// -1 when the new index is 1 and 1 otherwise; with a targetScreenSize.y of 640 and a page 200
	/// wide, the old page slides to (320 + 100) * dir = ±420 over 0.5 s. The new page starts at the
	/// opposite side and, after that 0.5 s, slides to the old page's x at the time of the call.
	/// This assumes all pages share a resting x.
	/// </summary>
	public void applyCart(bool p_animate) {
		if (!p_animate) {
			if (m_currentCart != null) {
				Utils.setActive(m_currentCart, false);
			}
			m_currentCart = m_storePages[m_dataController.playerData.iapStoreScreenData.currentCart];
			Utils.setActive(m_currentCart, true);
		} else {
			float dir = m_dataController.playerData.iapStoreScreenData.currentCart == 1 ? -1 : 1;
			float originPosition = m_currentCart.anchoredPosition.x;
			float endPosition = (m_viewController.targetScreenSize.y * 0.5f + (m_currentCart.sizeDelta.x * 0.5f)) * dir;
			RectTransform previousCart = m_currentCart;
			previousCart.DOAnchorPosX(endPosition, 0.5f).SetEase(Ease.InBack).OnComplete(() => {
				Utils.setActive(previousCart, false);
			});

			endPosition = -endPosition;
			m_currentCart = m_storePages[m_dataController.playerData.iapStoreScreenData.currentCart];
			m_currentCart.anchoredPosition = new Vector2(endPosition, m_currentCart.anchoredPosition.y);
			Utils.setActive(m_currentCart, true);
			m_currentCart.DOAnchorPosX(originPosition, 0.5f).SetDelay(0.5f).SetEase(Ease.OutBack);
		}
		// Navigation never clamps the index, so hiding the arrow at each end is what keeps
		// currentCart between 0 and Count - 1.
		if (m_dataController.playerData.iapStoreScreenData.currentCart <= 0) {
			m_leftNavigationButton.gameObject.SetActive(false);
		} else {
			m_leftNavigationButton.gameObject.SetActive(true);
		}
		if (m_dataController.playerData.iapStoreScreenData.currentCart >= m_storePages.Count - 1) {
			m_rightNavigationButton.gameObject.SetActive(false);
		} else {
			m_rightNavigationButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Each element records its laid-out size or position, jumps to an off-screen or collapsed
	/// start, and tweens back to it. Staggered delays order the motion: the butler at 0 s, the
	/// shadow at 0.1 s, the page at 0.15 s, the circle at 0.2 s, the dialogue object at 1 s and the
	/// box at 1.25 s.
	/// </summary>
	private void transitionIn() {
		Vector2 screenSize = m_viewController.targetScreenSize;

		m_background.fade(0f, 1f, 1f);

		Vector2 ghostCircleDimension = m_ghostCircle.sizeDelta;
		m_ghostCircle.sizeDelta = Vector2.zero;
		m_ghostCircle.DOSizeDelta(ghostCircleDimension, 1f).SetDelay(0.2f).SetEase(Ease.OutBack);

		Vector2 idealButtlerPosition = m_butler.anchoredPosition;
		// Starting a full screen height plus the butler's own height below its spot puts it fully
		// off screen.
		m_butler.anchoredPosition = new Vector2(idealButtlerPosition.x, -screenSize.y - m_butler.sizeDelta.y);
		m_butler.DOAnchorPos(idealButtlerPosition, 1f).SetEase(Ease.OutBack).OnComplete(() => {
			// Bobs 5 units up and back, 2 s each way; -1 loops repeat until the tween is killed.
			m_butlerIdle = m_butler.DOAnchorPosY(m_butler.anchoredPosition.y + 5f, 2f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
		});

		Vector2 idealButtlerShadowPosition = m_butlerShadow.anchoredPosition;
		m_butlerShadow.anchoredPosition = new Vector2(idealButtlerShadowPosition.x, -screenSize.y - m_butlerShadow.sizeDelta.y);
		m_butlerShadow.DOAnchorPos(idealButtlerShadowPosition, 1f).SetDelay(0.1f).SetEase(Ease.OutBack).OnComplete(() => {
			m_butlerShadowIdle = m_butlerShadow.DOAnchorPosY(m_butlerShadow.anchoredPosition.y + 5f, 2f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
		});

		Vector2 idealMoveablePosition = m_currentCart.anchoredPosition;
		// The page enters from beyond the right edge.
		m_currentCart.anchoredPosition = new Vector2(screenSize.x + m_currentCart.sizeDelta.x, idealMoveablePosition.y);
		m_currentCart.DOAnchorPos(idealMoveablePosition, 1f).SetDelay(0.15f).SetEase(Ease.OutBack);

		Vector2 dialogueBoxSize = m_dialogueBox.sizeDelta;
		m_dialogueBox.sizeDelta = new Vector2(28, 27);
		m_dialogueBox.DOSizeDelta(dialogueBoxSize, 0.5f).SetDelay(1.25f).SetEase(Ease.OutBack);

		Vector2 dialogueObjectPosition = m_dialogueObject.anchoredPosition;
		m_dialogueObject.anchoredPosition = new Vector2(dialogueObjectPosition.x, dialogueObjectPosition.y - 6f);
		// The object is deactivated right after this tween is created; OnStart turns it back on
		// when the tween begins after its 1 s delay, so it stays hidden until then.
		m_dialogueObject.DOAnchorPos(dialogueObjectPosition, 0.25f).OnStart(() => { m_dialogueObject.gameObject.SetActive(true); }).SetDelay(1f).SetEase(Ease.OutBack);
		m_dialogueObject.gameObject.SetActive(false);
	}

	public IEnumerator transitionOut() {
		// Killing without completing leaves each object where it is, so the exit tweens start from
		// there rather than snapping to the entrance targets.
		DOTween.Kill(m_butler, false);
		DOTween.Kill(m_butlerShadow, false);
		DOTween.Kill(m_ghostCircle, false);
		DOTween.Kill(m_background, false);
		DOTween.Kill(m_currentCart, false);
		DOTween.Kill(m_dialogueBox, false);
		DOTween.Kill(m_dialogueObject, false);

		Vector2 screenSize = m_viewController.targetScreenSize;

		// Setting both flags stops update from typing a welcome or idle line during the exit.
		m_welcomeMessageFinished = true;
		m_idleMessageFinished = true;

		m_butlerDialogue.SetText(string.Empty);

		Vector2 dialogueBoxTargetSize = new Vector2(28f, 27f);
		m_dialogueBox.DOSizeDelta(dialogueBoxTargetSize, 0.5f).SetDelay(0.4f).SetEase(Ease.InBack);

		Vector2 dialogueObjectTargetPosition = new Vector2(m_dialogueObject.anchoredPosition.x, m_dialogueObject.anchoredPosition.y - 6f);
		m_dialogueObject.DOAnchorPos(dialogueObjectTargetPosition, 0.5f).OnComplete(() => { m_dialogueObject.gameObject.SetActive(false); }).SetDelay(0.5f).SetEase(Ease.InOutBack);

		Vector2 ghostCircleTargetSize = Vector2.zero;
		m_ghostCircle.DOSizeDelta(ghostCircleTargetSize, 1f).SetDelay(0.2f).SetEase(Ease.InBack);

		Vector2 butlerTargetPosition = new Vector2(m_butler.anchoredPosition.x, -screenSize.y - m_butler.sizeDelta.y);
		m_butler.DOAnchorPos(butlerTargetPosition, 1f).SetEase(Ease.InBack);

		Vector2 butlerShadowTargetPosition = new Vector2(m_butlerShadow.anchoredPosition.x, -screenSize.y - m_butlerShadow.sizeDelta.y);
		m_butlerShadow.DOAnchorPos(butlerShadowTargetPosition, 1f).SetDelay(0.1f).SetEase(Ease.InBack);

		// The page leaves past the left edge, opposite to where it came in.
		Vector2 cartTargetPosition = new Vector2(-screenSize.x - m_currentCart.sizeDelta.x, m_currentCart.anchoredPosition.y);
		m_currentCart.DOAnchorPos(cartTargetPosition, 1f).SetDelay(0.15f).SetEase(Ease.InBack);

		// The fade begins halfway through the 1 s exit tweens, and base.close runs after a further
		// 0.5 s, about 1 s after close was called.
		yield return new WaitForSeconds(0.5f);
		m_fadeCanvas.DOFade(0f, 0.5f);
		m_background.fade(1f, 0f, 0.5f);

		yield return new WaitForSeconds(0.5f);
		base.close();
	}

	public override void update(float p_delta) {
		// The else-if lets the idle countdown begin only after the welcome line has been typed,
		// and each line fires once per open.
		if (!m_welcomeMessageFinished) {
			m_welcomeMessageTimer -= p_delta;
			if (m_welcomeMessageTimer <= 0f) {
				m_welcomeMessageFinished = true;
				m_butlerDialogue.TypeText(welcomeMessages[UnityEngine.Random.Range(0, welcomeMessages.Count)]);
			}
		} else if (!m_idleMessageFinished) {
			m_idleMessageTimer -= p_delta;
			if (m_idleMessageTimer <= 0f) {
				m_idleMessageFinished = true;
				m_butlerDialogue.TypeText(idleMessages[UnityEngine.Random.Range(0, idleMessages.Count)]);
			}
		}

		// The back button takes the same path as the on-screen exit button.
		if (backButtonPressed) {
			OnExitButton();
		}
	}

	/// <summary>
	/// Setting both flags means a scheduled welcome or idle line can't overwrite this text; for
	/// example, pressing an info button in the first 2 seconds stops the welcome line for the rest
	/// of that visit.
	/// </summary>
	public void setButlerSpeech(string p_text) {
		m_welcomeMessageFinished = true;
		m_idleMessageFinished = true;

		m_butlerDialogue.TypeText(p_text);
	}

	/// <summary>
	/// The id is looked up by product name; when no product is found, an error is logged and the
	/// current speech is kept.
	/// </summary>
	private void OnIapInfoButtonPressed(string p_iapId) {
		IAPProduct product = InAppPurchasing.GetIAPProductByName(p_iapId);
		if (product == null) {
			Debug.LogErrorFormat("Can't find product with id = {0}", p_iapId);
			return;
		}
		setButlerSpeech(product.Description);
	}

	private void OnAdsPackClicked() {
		SalePromotion window = m_viewController.open<SalePromotion>(ViewDefinition.SALE_PROMOTION);
		window.closeAction += OnClosePromotionPopup;
	}

	/// <summary>
	/// The popup may have changed the sale's availability, so the prompts are chosen again and the
	/// ads pack ids are set again. Removing before adding keeps each button from gaining a second
	/// OnAdsPackClicked on top of the one added in open.
	/// </summary>
	private void OnClosePromotionPopup() {
		if (m_dataController.playerData.launchSaleData.available()) {
			m_removeAdsObject.SetActive(false);
			m_adsPackPromptButton.SetActive(false);
			m_adsSalePackPromptButton.SetActive(true);
		} else {
			m_removeAdsObject.SetActive(true);
			m_adsPackPromptButton.SetActive(true);
			m_adsSalePackPromptButton.SetActive(false);
		}
		m_adsSalePackItem.setItemId("Launch Sale - Ads Free Pack");
		m_adsPackItem.setItemId("Ads Free Pack");
		m_adsSalePackButton.onClick.RemoveListener(OnAdsPackClicked);
		m_adsPackButton.onClick.RemoveListener(OnAdsPackClicked);
		m_adsSalePackButton.onClick.AddListener(OnAdsPackClicked);
		m_adsPackButton.onClick.AddListener(OnAdsPackClicked);
	}

	public void showOverlay() {
		// Input is blocked at once, before the fade-in ends, so no taps reach the store while a
		// purchase is in progress.
		m_purchaseOverlay.blocksRaycasts = true;
		m_purchaseOverlay.interactable = true;
		m_purchaseOverlay.DOFade(1f, 0.5f);
	}

	public void hideOverlay() {
		// Input stays blocked until the fade-out completes.
		m_purchaseOverlay.DOFade(0f, 0.5f).OnComplete(() => {
			m_purchaseOverlay.blocksRaycasts = false;
			m_purchaseOverlay.interactable = false;
		});
	}

	#region Button Actions
	private void OnExitButton() {
		exitButtonAction.Invoke();
	}

	private void OnRightNav() {
		// The saved index is changed first because applyCart reads it from player data.
		m_dataController.playerData.iapStoreScreenData.currentCart += 1;
		applyCart(true);
	}

	private void OnLeftNav() {
		m_dataController.playerData.iapStoreScreenData.currentCart -= 1;
		applyCart(true);
	}
	#endregion Button Actions

	#region In App Purchase Handling
	private void OnPurchaseStarted(string p_productId) {
		showOverlay();
	}

	private void OnPurchaseComplete(IAPProduct p_product) {
		// The cases match the names given in open. Ghost Key has no case, so the speech stays as
		// it was while the overlay still hides.
		switch (p_product.Name) {
			case "Remove Ads":
				setButlerSpeech(purchaseSuccessMessages[0]);
				break;
			case "Soul Doubler":
				setButlerSpeech(purchaseSuccessMessages[1]);
				break;
			case "Teeny Soul Bag":
				setButlerSpeech(purchaseSuccessMessages[2]);
				break;
			case "Small Soul Bag":
				setButlerSpeech(purchaseSuccessMessages[3]);
				break;
			case "Medium Soul Bag":
				setButlerSpeech(purchaseSuccessMessages[4]);
				break;
			case "Large Soul Bag":
				setButlerSpeech(purchaseSuccessMessages[5]);
				break;
		}

		hideOverlay();
	}

	private void OnPurchaseFailure(IAPProduct p_product) {
		// Any failure shows a random failure line and releases the overlay.
		setButlerSpeech(purchaseFailureMessages[UnityEngine.Random.Range(0, purchaseFailureMessages.Count)]);
		hideOverlay();
	}
	#endregion In App Purchase Handling

}
