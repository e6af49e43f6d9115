/*
 * Shows one of three dialogue views, chosen by the dialogue record's type string: an animated
 * speech bubble above a character, a timed info banner that slides in and out, or a Bunber panel.
 * The speech bubble and the Bunber panel split their text into paragraphs. Both share one advance
 * button, whose handler steps through TextMeshPro pages, then through paragraphs, then closes the
 * view and raises finishedDialogueAction. Reward helpers reuse the info banner and also credit the
 * player's saved data. initialize must run before any open call so the canvases and the button
 * listener exist.
 */
using UnityEngine;
using DG.Tweening;
using GameDataEditor;
using TMPro;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class DialogueMenu : ViewComponent {
	#region Variables
	/// <summary>
	/// Cached singleton, filled lazily by the instance getter.
	/// </summary>
	static DialogueMenu m_instance;

	/// <summary>
	/// Seconds an info banner stays up before closeInfoBubble runs; the hide then waits another 1 s
	/// and slides for 0.5 s.
	/// </summary>
	public const float INFO_WAIT_TIME = 3f;
	/// <summary>
	/// Final bubble width in pixels reached by the open tween, which starts from
	/// SPEECH_BUBBLE_MIN_SIZE.
	/// </summary>
	public const float SPEECH_BUBBLE_TARGET_WIDTH = 151f;
	public const float SPEECH_BUBBLE_MIN_SIZE = 25f;
	public const float SPEECH_BUBBLE_Y_POS = 9f;
	/// <summary>
	/// The tail is shifted this far against the character's facing direction.
	/// </summary>
	public const float SPEECH_BUBBLE_TAIL_WIDTH = 18f;
	public const float CLOSE_SPEECH_BUBBLE_DURATION = 0.5f;

	public TutorialHandGesture m_tutorialHandGesture;

	[Header("Dialogue Bubble")]
	public RectTransform m_dialogueSpeechRect;

	public RectTransform m_dialogueBubble;
	public RectTransform m_dialogueTail;
	public RectTransform m_dialogueTitleContainer;
	public TextMeshProUGUI m_dialogueTitle;
	public TextMeshProUGUI m_dialogueText;
	public GameObject m_dialogueArrow;
	public Button m_nextDialogue;
	protected CanvasGroup m_dialogueTitleCanvas;
	protected CanvasGroup m_dialogueSpeechCanvas;

	[Header("Info Bubble")]
	public RectTransform m_infoContainerRect;
	public CanvasGroup m_infoCanvas;
	public TextMeshProUGUI m_infoLabel;

	[Header("Bunber Dialogue")]
	public CanvasGroup m_bunberCanvas;
	public TextMeshProUGUI m_bunberLabel;

	protected GDEDialogueData m_dialogue;
	/// <summary>
	/// Index into m_dialogueParagraphs; each open that splits text resets it to 0.
	/// </summary>
	protected int m_currentParagraph;
	protected string[] m_dialogueParagraphs;
	protected Entity m_character;
	protected bool m_finished;

	/// <summary>
	/// Label that OnNextDialogue pages through: m_dialogueText for speech bubbles, m_bunberLabel
	/// for Bunber dialogue.
	/// </summary>
	protected TextMeshProUGUI m_currentDialogue;

	/// <summary>
	/// Starts as an empty delegate, so it can be invoked without a null check even with no
	/// subscribers.
	/// </summary>
	public event System.Action finishedDialogueAction = delegate { };

	[HideInInspector]
	public bool m_holdDialogueOpen;

	/// <summary>
	/// Resting position captured in initialize; info open tweens slide to it and the close tween
	/// snaps back to it.
	/// </summary>
	private Vector2 m_infoOriginalPosition;
	#endregion

	#region Properties
	/// <summary>
	/// Uses Unity's overloaded null test, so a destroyed cached instance triggers a fresh scene
	/// search.
	/// </summary>
	public static DialogueMenu instance {
		get {
			if (m_instance == null) {
				m_instance = FindObjectOfType<DialogueMenu>();
			}
			return m_instance;
		}
	}

	public bool finished {
		get {
			return m_finished;
		}
	}

	public int currentParagraph {
		get {
			return m_currentParagraph;
		}
	}

	public string[] dialogueParagraphs {
		get {
			return m_dialogueParagraphs;
		}
	}
	#endregion

	#region Monobehaviour Methods
	/// <summary>
	/// AddListener does not dedupe, so each call to initialize adds another OnNextDialogue handler
	/// to the button.
	/// </summary>
	public override void initialize() {
		base.initialize();
		initializeSpeechBubble();
		initializeInfoBubble();
		initializeBunberDialogue();

		m_nextDialogue.gameObject.SetActive(false);
		m_nextDialogue.onClick.AddListener(OnNextDialogue);
	}

	private void initializeSpeechBubble() {
		// The speech rect and title container must carry CanvasGroup components for the alpha
		// writes here and in openDialogueSpeechBubble.
		m_dialogueSpeechCanvas = m_dialogueSpeechRect.GetComponent<CanvasGroup>();
		m_dialogueSpeechCanvas.alpha = 0f;
		m_dialogueTitleCanvas = m_dialogueTitleContainer.GetComponent<CanvasGroup>();
		m_dialogueArrow.SetActive(false);
	}

	private void initializeInfoBubble() {
		m_infoCanvas.alpha = 0f;
		m_infoLabel.text = string.Empty;
		m_infoOriginalPosition = m_infoContainerRect.anchoredPosition;
	}

	private void initializeBunberDialogue() {
		m_bunberCanvas.alpha = 0f;
		m_bunberCanvas.blocksRaycasts = false;
		m_bunberCanvas.interactable = false;
		m_bunberLabel.text = string.Empty;
	}
	#endregion

	#region Methods
	/// <summary>
	/// Stores the record and character for later use by OnNextDialogue and the bubble layout. A
	/// DIALOGUE_BUBBLE needs a character, because its position drives placement. A type that
	/// matches none of the three strings only resets state.
	/// </summary>
	public void openDialogue(GDEDialogueData p_dialogue, Entity p_character = null) {
		m_finished = false;
		m_dialogue = p_dialogue;
		m_character = p_character;

		m_holdDialogueOpen = false;

		if (m_dialogue.dialogueType.Equals("DIALOGUE_BUBBLE")) {
			openDialogueSpeechBubble();
		} else if (m_dialogue.dialogueType.Equals("INFO_BUBBLE")) {
			openInfoBubble();
		} else if (m_dialogue.dialogueType.Equals("BUNBER_DIALOGUE")) {
			openBunberDialogue();
		}
	}

	/// <summary>
	/// The totals are raised before each counter's flow starts, so the flow receives the new total.
	/// For example, 10 souls plus p_souls 5 gives a total of 15, and the flow gets 5 and 15. The
	/// game state is saved last.
	/// </summary>
	public void openSoulAndEctoplasmGet(int p_souls, int p_ectoplasm, Vector2 p_handPosition) {
		m_finished = false;
		m_holdDialogueOpen = false;

		string messageText = string.Format("Molli got +{0} SOULS AND +{1} ECTOPLASM!", p_souls, p_ectoplasm);
		openInfoBubble(messageText);

		m_gameController.gameState.totalSoulsCollected += p_souls;
		SoulCounterView soulCounter = FindObjectOfType<SoulCounterView>();
		soulCounter.createRewardFlow(p_souls, m_gameController.gameState.totalSoulsCollected, p_handPosition, true);

		m_gameController.gameState.totalEctoplasmCollected += p_ectoplasm;
		EctoplasmCounterView ectoplasmCounter = FindObjectOfType<EctoplasmCounterView>();
		ectoplasmCounter.createRewardFlow(p_ectoplasm, m_gameController.gameState.totalEctoplasmCollected, p_handPosition, true);

		m_dataController.save();
	}

	/// <summary>
	/// Shows the charm's name in capitals, then marks the charm purchased and visible in player
	/// data and saves.
	/// </summary>
	public void openCharmGet(string p_charm) {
		m_finished = false;
		m_holdDialogueOpen = false;

		GDECharmData charmData = new GDECharmData(p_charm);
		string messageText = string.Format("Molli got the {0}!", charmData.name.ToUpper());
		openInfoBubble(messageText);

		CharmState charmState = m_dataController.playerData.charmData.getCharmState(p_charm);
		charmState.purchased = true;
		charmState.hidden = false;

		m_dataController.save();
	}

	/// <summary>
	/// Same pattern as openCharmGet: the flashlight is marked purchased and unlocked, then saved.
	/// </summary>
	public void openFlashlightGet(string p_flashlight) {
		m_finished = false;
		m_holdDialogueOpen = false;

		GDEFlashlightData flashlightData = new GDEFlashlightData(p_flashlight);
		string messageText = string.Format("Molli got {0}!", flashlightData.name.ToUpper());
		openInfoBubble(messageText);

		FlashlightState flashlightState = m_dataController.playerData.getFlashlightState(p_flashlight);
		flashlightState.purchased = true;
		flashlightState.locked = false;

		m_dataController.save();
	}

	protected void openDialogueSpeechBubble() {
		// The height is the character's y in pixels plus the rect height. With y=2, pixelsPerUnit
		// 16 and height 40 it is 72, so the rect starts at (-10, 62) and tweens to (0, 72 -
		// pixelOffset).
		float controlHeight = m_character.position.y * m_viewController.pixelsPerUnit + m_dialogueSpeechRect.sizeDelta.y;
		Vector2 targetPos = new Vector2(0f, controlHeight - m_viewController.pixelOffset);
		m_dialogueSpeechRect.anchoredPosition = new Vector2(-10f, controlHeight - 10f);

		// The tail x is the character's x in pixels minus facing times 18. Facing +1 at x=5 and 16
		// ppu gives 62. The x scale set to the facing value mirrors the tail.
		float targetTailPos = m_character.position.x * m_viewController.pixelsPerUnit - m_character.dialogueFaceDir * SPEECH_BUBBLE_TAIL_WIDTH;
		m_dialogueTail.anchoredPosition = new Vector2(targetTailPos, 0f);
		m_dialogueTail.localScale = new Vector3(m_character.dialogueFaceDir, 1f, 1f);

		// The bubble starts at the tail's x with the 25 px minimum width, then the sequence grows
		// it to 151 and slides it to x=1.
		m_dialogueBubble.anchoredPosition = new Vector2(targetTailPos, SPEECH_BUBBLE_Y_POS);
		m_dialogueBubble.sizeDelta = new Vector2(SPEECH_BUBBLE_MIN_SIZE, m_dialogueBubble.sizeDelta.y);

		m_dialogueTitleContainer.anchoredPosition = Vector2.zero;
		m_dialogueTitleCanvas.alpha = 0f;

		m_currentDialogue = m_dialogueText;
		m_dialogueText.text = string.Empty;
		m_dialogueTitle.text = m_dialogue.title;
		m_dialogueSpeechCanvas.alpha = 1f;

		// Newlines are stripped and ';' separates paragraphs. Empty pieces from leading, trailing
		// or doubled separators are dropped, so "Hi;;Bye;" yields ["Hi","Bye"].
		string dialogueText = m_dialogue.dialogue.Replace(Environment.NewLine, string.Empty);

		m_currentParagraph = 0;
		List<string> paragraphs = dialogueText.Split(';').ToList();
		paragraphs.RemoveAll(string.IsNullOrEmpty);
		m_dialogueParagraphs = paragraphs.ToArray();

		// Join runs the rect move, the bubble slide and the bubble growth together; Append then
		// fades the title in after them.
		Sequence sequence = DOTween.Sequence();

		sequence.Append(
			m_dialogueSpeechRect
				.DOAnchorPos(targetPos, 0.25f)
				.SetEase(Ease.OutBack)
		);

		sequence.Join(
			m_dialogueBubble
				.DOAnchorPosX(1f, 0.5f)
				.SetEase(Ease.OutBack)
		);

		sequence.Join(
			m_dialogueBubble
				.DOSizeDelta(new Vector2(SPEECH_BUBBLE_TARGET_WIDTH, m_dialogueBubble.sizeDelta.y), 0.5f)
				.SetEase(Ease.OutBack)
		);

		sequence.Append(
			m_dialogueTitleCanvas.DOFade(1f, 0.25f)
		);

		sequence.OnComplete(OnTalkBubbleCompleteAnimationIn);
	}

	/// <summary>
	/// Text and the advance button appear only after the open animation, so presses cannot advance
	/// while it plays.
	/// </summary>
	void OnTalkBubbleCompleteAnimationIn() {
		m_dialogueText.text = m_dialogueParagraphs[m_currentParagraph];
		m_dialogueText.pageToDisplay = 1;

		m_nextDialogue.gameObject.SetActive(true);
		m_dialogueArrow.SetActive(true);
	}

	public void closeDialogueSpeechBubble() {
		// Slides the rect 10 px down while fading it over 0.5 s; the button is hidden at once so
		// no further advances occur.
		m_dialogueSpeechRect.DOAnchorPosY(m_dialogueSpeechRect.anchoredPosition.y - 10f, CLOSE_SPEECH_BUBBLE_DURATION);
		m_dialogueSpeechCanvas.DOFade(0f, CLOSE_SPEECH_BUBBLE_DURATION);

		m_nextDialogue.gameObject.SetActive(false);

		m_dialogueArrow.SetActive(false);
	}

	/// <summary>
	/// Advance order is: the next page of the current paragraph, then the next paragraph from page
	/// 1, then close. With two paragraphs where the first spans two pages, press 1 shows page 2,
	/// press 2 shows paragraph 2, and press 3 closes.
	/// </summary>
	void OnNextDialogue() {
		AudioController.Play("Tally-Ecto");

		if (m_currentDialogue.pageToDisplay < m_currentDialogue.textInfo.pageCount) {
			m_currentDialogue.pageToDisplay += 1;
		} else if (m_currentParagraph < m_dialogueParagraphs.Length - 1) {
			m_currentParagraph++;
			m_currentDialogue.text = m_dialogueParagraphs[m_currentParagraph];
			m_currentDialogue.pageToDisplay = 1;
		} else {
			if (!m_holdDialogueOpen) {
				if (m_dialogue.dialogueType.Equals("DIALOGUE_BUBBLE")) {
					closeDialogueSpeechBubble();
				} else if (m_dialogue.dialogueType.Equals("INFO_BUBBLE")) {
					closeInfoBubble();
				} else if (m_dialogue.dialogueType.Equals("BUNBER_DIALOGUE")) {
					closeBunberDialogue();
				}
			}
			// Runs whether or not the view was held open.
			m_finished = true;
			finishedDialogueAction();
		}
	}

	/// <summary>
	/// Starts one full container height below rest and springs up. It closes itself after
	/// INFO_WAIT_TIME without player input.
	/// </summary>
	protected void openInfoBubble(string p_message) {
		m_infoContainerRect.anchoredPosition = m_infoOriginalPosition - Vector2.up * m_infoContainerRect.sizeDelta.y;
		m_infoContainerRect.DOAnchorPos(m_infoOriginalPosition, 0.5f).SetEase(Ease.OutBack);
		m_infoCanvas.alpha = 1f;
		m_infoLabel.text = p_message;

		DOVirtual.DelayedCall(INFO_WAIT_TIME, closeInfoBubble);
	}

	/// <summary>
	/// Record-driven variant with a fixed 40 px start offset. When charm is not "none", the
	/// dialogue is used as a format string with the charm's name as {0}. Otherwise a non-"none"
	/// item inserts a fixed name and marks the peppermint charm purchased and visible, without
	/// saving here.
	/// </summary>
	protected void openInfoBubble() {
		m_infoContainerRect.anchoredPosition = m_infoOriginalPosition - Vector2.up * 40f;
		m_infoContainerRect.DOAnchorPos(m_infoOriginalPosition, 0.5f).SetEase(Ease.OutBack);
		m_infoCanvas.alpha = 1f;

		if (!m_dialogue.charm.Equals("none")) {
			GDECharmData charmData = new GDECharmData(m_dialogue.charm);
			m_infoLabel.text = string.Format(m_dialogue.dialogue, charmData.name);
		} else if (!m_dialogue.item.Equals("none")) {
			m_infoLabel.text = string.Format(m_dialogue.dialogue, "PEPPERMINT OF SOULS");
			CharmState charmState = m_dataController.playerData.charmData.getCharmState(GDEItemKeys.Charm_peppermintOfSouls);
			charmState.purchased = true;
			charmState.hidden = false;
		} else {
			m_infoLabel.text = m_dialogue.dialogue;
		}

		DOVirtual.DelayedCall(INFO_WAIT_TIME, closeInfoBubble);
	}

	protected void closeInfoBubble() {
		// The target is one container height below the current position. The 1 s delay and the 0.5
		// s slide follow. Completion hides the canvas and returns the container to rest, so the
		// next open starts from a known spot.
		Vector2 targetPosition = m_infoContainerRect.anchoredPosition - Vector2.up * m_infoContainerRect.sizeDelta.y;
		m_infoContainerRect
			.DOAnchorPos(targetPosition, 0.5f)
			.SetEase(Ease.InBack)
			.SetDelay(1f).OnComplete(delegate {
				m_infoCanvas.alpha = 0f;
				m_infoContainerRect.anchoredPosition = m_infoOriginalPosition;
			});

		// The dialogue is marked finished and the event raised as soon as the close begins, not
		// when the tween ends.
		m_finished = true;
		finishedDialogueAction();
	}

	/// <summary>
	/// Uses the same paragraph split as the speech bubble but has no entry animation: the first
	/// paragraph is set at once while the panel fades in over 0.5 s.
	/// </summary>
	protected void openBunberDialogue() {
		string dialogueText = m_dialogue.dialogue.Replace(Environment.NewLine, string.Empty);
		m_currentParagraph = 0;
		List<string> paragraphs = dialogueText.Split(';').ToList();
		paragraphs.RemoveAll(string.IsNullOrEmpty);
		m_dialogueParagraphs = paragraphs.ToArray();

		m_currentDialogue = m_bunberLabel;
		m_currentDialogue.text = string.Empty;

		m_bunberCanvas.DOFade(1f, 0.5f);

		m_currentDialogue.text = m_dialogueParagraphs[m_currentParagraph];
		m_currentDialogue.pageToDisplay = 1;

		m_nextDialogue.gameObject.SetActive(true);
	}

	/// <summary>
	/// Only fades the panel and disables the button; the label keeps its last text.
	/// </summary>
	public void closeBunberDialogue() {
		m_nextDialogue.gameObject.SetActive(false);
		m_bunberCanvas.DOFade(0f, 0.5f);
	}
	#endregion
}
