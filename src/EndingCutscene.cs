/*
 * Plays the ending sequence. open starts the outro music and the playCutscene coroutine. The
 * coroutine walks a fixed script of scenes and dialogue entries, each typed by the shared Cutscene
 * and waited on by calling updateDialogue every frame until finishedDialogue is true. Assets
 * inside a scene are addressed by index in currentDisplay.m_assets and are revealed or moved with
 * DOTween. Holding the primary mouse button runs the whole game at four times speed. The skip
 * button fades an overlay in and stops the coroutine. In both paths finished ends up true, and
 * close restores normal time.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class EndingCutscene : CnCView {
	#region Variables
	public Cutscene m_cutscene;
	public CanvasGroup m_overlay;
	public Button m_skipButton;

	/// <summary>
	/// False while playing; set true at the end of playCutscene or once skip's fade completes.
	/// </summary>
	bool m_finished;
	#endregion

	#region Properties
	public bool finished {
		get {
			return m_finished;
		}
	}
	#endregion

	#region Monobehaviour Methods
	/// <summary>
	/// The Cutscene component is initialised here, before open can start the coroutine that drives
	/// it.
	/// </summary>
	public override void initialize(ApplicationController p_controller) {
		base.initialize(p_controller);
		m_cutscene.initialize();
	}

	public override void open() {
		AudioController.PlayMusic("Outro");

		// Started by name so that skip can stop it with the same string.
		StartCoroutine("playCutscene");

		// A listener is added on every open and close removes it, so open and close calls must
		// pair up.
		m_skipButton.onClick.AddListener(skip);
	}

	/// <summary>
	/// Time.timeScale is global, so while the button is held, tweens and WaitForSeconds in this
	/// cutscene and elsewhere run 4x. The value is rewritten every frame, overriding any other
	/// timeScale setting.
	/// </summary>
	public void Update() {
		if (Input.GetMouseButton(0)){
			Time.timeScale = 4f;
		}
		else {
			Time.timeScale = 1f;
		}
	}

	public override void close() {
		// Keeps the 4x speed set by Update from outlasting this view.
		Time.timeScale = 1f;
		m_skipButton.onClick.RemoveListener(skip);
		base.close();
	}
	#endregion

	#region Methods
	/// <summary>
	/// The overlay blocks input immediately. The coroutine keeps running during the 1 s fade and is
	/// then stopped and finished is set. Tweens it already started are not stopped by
	/// StopCoroutine.
	/// </summary>
	public void skip() {
		m_overlay.alpha = 0f;
		m_overlay.blocksRaycasts = true;
		m_overlay.interactable = true;
		m_overlay
			.DOFade(1f, 1f)
			.OnComplete(() => {
				StopCoroutine("playCutscene");
				m_finished = true;
			});
	}
	#endregion

	#region Coroutines
	/// <summary>
	/// Each step follows the same pattern: optionally set a scene or reveal an asset, start typing
	/// one dialogue record, then poll until it finishes.
	/// </summary>
	IEnumerator playCutscene() {
		m_finished = false;

		yield return new WaitForSeconds(1f);

		// Cave
		m_cutscene.setScene(0, Cutscene.AnchorMode.MIDDLE_CENTER, Cutscene.Transition.FADE_IN);
		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_1));

		GameObject backgroundObj = m_cutscene.currentDisplay.m_assets[0];
		RectTransform backgroundRect = backgroundObj.transform as RectTransform;
		GameObject kingObj = m_cutscene.currentDisplay.m_assets[1];
		RectTransform kingRect = kingObj.transform as RectTransform;

		Vector2 targetBackgroundPos = backgroundRect.anchoredPosition;
		Vector2 targetKingPos = kingRect.anchoredPosition;

		// The background starts shifted left by a quarter of its width: width 800 gives x=-200.
		// The king asset starts at the display's right edge minus half its width. Both then pan
		// back to their authored positions over 8 s while the text types.
		backgroundRect.anchoredPosition = new Vector2(-backgroundRect.sizeDelta.x * 0.25f, 0f);
		kingRect.anchoredPosition = new Vector2(m_cutscene.displaySize.x - kingRect.sizeDelta.x * 0.5f, kingRect.anchoredPosition.y);

		const float m_panDuration = 8f;
		backgroundRect.DOAnchorPos(targetBackgroundPos, m_panDuration);
		kingRect.DOAnchorPos(targetKingPos, m_panDuration);

		// updateDialogue runs once per frame, and the yield resumes the coroutine next frame; the
		// loops below repeat this.
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_2));

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_3));

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		WavySprite bg = m_cutscene.currentDisplay.m_assets[0].GetComponent<WavySprite>();
		// Tweens the tint alpha of scene 0's background from its current value to 0 over 2 s. The
		// setter rebuilds the colour with white RGB.
		DOTween.To(() => bg.tint.a, x => bg.tint = new Color(1f, 1f, 1f, x), 0f, 2f);

		m_cutscene.setScene(1, Cutscene.AnchorMode.MIDDLE_CENTER, Cutscene.Transition.FADE_OUT_IN);

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_4));

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		// Open world
		m_cutscene.setScene(2, Cutscene.AnchorMode.MIDDLE_CENTER, Cutscene.Transition.FADE_OUT_IN);

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_5));

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		//Mansion
		GameObject sceneObj = m_cutscene.currentDisplay.m_assets[1];
		Image sceneImage = sceneObj.GetComponent<Image>();
		sceneObj.SetActive(true);
		// From() makes the image start fully transparent and fade to its current alpha; the
		// reveals below use the same call.
		sceneImage.DOFade(0f, 1f).From();

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_6));

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		// Graveyard
		sceneObj = m_cutscene.currentDisplay.m_assets[2];
		sceneImage = sceneObj.GetComponent<Image>();
		sceneObj.SetActive(true);
		sceneImage.DOFade(0f, 2f).From();

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_7));

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		// Goal
		sceneObj = m_cutscene.currentDisplay.m_assets[3];
		sceneImage = sceneObj.GetComponent<Image>();
		sceneObj.SetActive(true);
		sceneImage.DOFade(0f, 2f).From();

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_8));

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		// Clears the text and pauses 1 s before switching to scene 3.
		m_cutscene.resetText();

		yield return new WaitForSeconds(1f);

		// Out into space
		m_cutscene.setScene(3, Cutscene.AnchorMode.MIDDLE_CENTER, Cutscene.Transition.FADE_IN);

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_9));

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		yield return new WaitForSeconds(1f);

		// Peppermint
		GameObject whiteOverlay = m_cutscene.currentDisplay.m_assets[7];
		Image whiteOverlayImage = whiteOverlay.GetComponent<Image>();
		whiteOverlay.SetActive(true);

		sceneObj = m_cutscene.currentDisplay.m_assets[1];
		sceneImage = sceneObj.GetComponent<Image>();
		sceneObj.SetActive(true);

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_10));

		yield return new WaitForSeconds(0.06f);

		whiteOverlayImage.DOFade(0f, 2f);

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		// Mini Game Space
		sceneObj = m_cutscene.currentDisplay.m_assets[2];
		sceneImage = sceneObj.GetComponent<Image>();
		sceneObj.SetActive(true);
		sceneImage.DOFade(0f, 1f).From();

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_11));

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		// Collecting
		sceneObj = m_cutscene.currentDisplay.m_assets[3];
		sceneImage = sceneObj.GetComponent<Image>();
		sceneObj.SetActive(true);
		sceneImage.DOFade(0f, 1f).From();

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_12));

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		// Noseblurst
		sceneObj = m_cutscene.currentDisplay.m_assets[4];
		sceneImage = sceneObj.GetComponent<Image>();
		sceneObj.SetActive(true);
		sceneImage.DOFade(0f, 1f).From();

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_13));

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		// Toilet Bawl
		sceneObj = m_cutscene.currentDisplay.m_assets[5];
		sceneImage = sceneObj.GetComponent<Image>();
		sceneObj.SetActive(true);
		sceneImage.DOFade(0f, 1f).From();

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_14));

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		// Denture Gaffe
		sceneObj = m_cutscene.currentDisplay.m_assets[6];
		sceneImage = sceneObj.GetComponent<Image>();
		sceneObj.SetActive(true);
		sceneImage.DOFade(0f, 1f).From();

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_15));

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		// Back to the cave
		for (int i = 0 ; i < m_cutscene.currentDisplay.m_assets.Count - 1 ; i++) {
			m_cutscene.currentDisplay.m_assets[i].SetActive(false);
		}

		m_cutscene.setScene(4, Cutscene.AnchorMode.MIDDLE_CENTER, Cutscene.Transition.FADE_OUT_IN);

		yield return new WaitForSeconds(2f);

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_16));

		GameObject peppermint = m_cutscene.currentDisplay.m_assets[1];
		RectTransform peppermintRect = peppermint.transform as RectTransform;
		Vector2 targetPos = peppermintRect.anchoredPosition;

		// The peppermint starts at x=0, one own height below its anchor, and rises to its authored
		// position over 5 s.
		peppermintRect.anchoredPosition = new Vector2(0f, -peppermintRect.sizeDelta.y);
		peppermintRect.DOAnchorPos(targetPos, 5f);

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		m_effectsController.ScreenShake();

		m_cutscene.startTypingDialogue(new GameDataEditor.GDEDialogueData(GameDataEditor.GDEItemKeys.Dialogue_endingCutscene_17));

		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue();
			yield return null;
		}

		// After the last dialogue the scene is set to index -1 with a fade-out transition and the
		// text is cleared. finished is set only after a further 2 s.
		m_cutscene.setScene(-1, Cutscene.AnchorMode.MIDDLE_CENTER, Cutscene.Transition.FADE_OUT);

		m_cutscene.resetText();

		yield return new WaitForSeconds(2f);

		m_finished = true;
	}
	#endregion
}
