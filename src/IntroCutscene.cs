/*
 * Plays the game's opening cutscene as one coroutine that steps through dialogue lines and
 * illustrated scenes on a Cutscene component, then raises a finished flag. open starts the music,
 * the coroutine and the skip listener, and close removes the listener and restores the time scale
 * and music volume. While the view is up, Update lets the player hold the mouse button to run the
 * whole sequence four times faster with the music muted. skip fades a cover overlay in, then stops
 * the coroutine and sets the same finished flag that the normal ending sets.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroCutscene : CnCView
{
	public Cutscene m_cutscene;
	public CanvasGroup m_overlay;
	public Button m_skipButton;

	/// <summary>
	/// Read through finished. It is cleared when playCutscene starts and set both at the end of
	/// playCutscene and at the end of the skip fade.
	/// </summary>
	private bool m_finished = false;

	public bool finished { get { return m_finished; } }

	public override void initialize(ApplicationController p_controller)
	{
		base.initialize(p_controller);
		// The Cutscene component is initialized here so it is ready before open starts
		// playCutscene.
		m_cutscene.initialize();
	}

	public override void open()
	{
		AudioController.PlayMusic ("Intro Seq", 1f);
		// The coroutine is started by name so that skip can stop it with StopCoroutine using the
		// same string, since Unity stops only string-started coroutines that way.
		StartCoroutine ("playCutscene");
		m_skipButton.onClick.AddListener (skip);
	}

	public void Update()
	{
		// Time.timeScale scales the WaitForSeconds delays and the DOTween fades and pans, so
		// holding the button shortens the whole sequence. The music is muted while it runs fast,
		// and the volume checks avoid setting the category again every frame.
		if (Input.GetMouseButton (0)) {
			Time.timeScale = 4;
			if (AudioController.GetCategoryVolume ("MUSIC") > 0f) {
				AudioController.SetCategoryVolume ("MUSIC", 0f);
			}
		} else {
			Time.timeScale = 1;
			if (AudioController.GetCategoryVolume ("MUSIC") < 1f) {
				AudioController.SetCategoryVolume ("MUSIC", 1f);
			}
		}
	}

	public override void close()
	{
		// timeScale is global, so normal speed is restored here in case the view closes while the
		// button is held, which would otherwise leave it at 4.
		Time.timeScale = 1;
		m_skipButton.onClick.RemoveListener (skip);

		if (AudioController.GetCategoryVolume ("MUSIC") < 1f) {
			AudioController.SetCategoryVolume ("MUSIC", 1f);
		}
		base.close ();
	}

	public void skip ()
	{
		// Cut scene overlay fade
		m_overlay.alpha = 0f;
		// The overlay starts transparent and blocks UI raycasts while it fades in over one second
		// of scaled time. The coroutine is stopped and finished is set only once the overlay is
		// opaque, so the cut happens behind the cover.
		m_overlay.blocksRaycasts = true;
		m_overlay.interactable = true;
		m_overlay.DOFade (1f, 1f)
			.OnComplete (() => {
				StopCoroutine ("playCutscene");
				m_finished = true;
			});
	}

	IEnumerator playCutscene()
	{
		// Reset so that a replay reports unfinished until it ends again.
		m_finished = false;
		yield return new WaitForSeconds (1f);

		// First
		m_cutscene.startTypingDialogue (new GameDataEditor.GDEDialogueData (GameDataEditor.GDEItemKeys.Dialogue_introCutscene_1));
		// Every dialogue step uses this pattern: start typing, then call updateDialogue once a
		// frame until finishedDialogue is true, so the coroutine does not move on until the line
		// is done.
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue ();
			yield return null;
		}

		yield return new WaitForSeconds (1f);

		// Second
		m_cutscene.setScene (0, Cutscene.AnchorMode.LOWER_LEFT, Cutscene.Transition.FADE_IN);
		float panDuration = 4f;
		// The pan lasts panDuration, and the wait below uses the same value, so the next line
		// starts when the pan ends.
		m_cutscene.panScene (Cutscene.AnchorMode.LOWER_RIGHT, panDuration, Ease.OutQuad);

		yield return new WaitForSeconds (panDuration);

		// Third - Fifth
		m_cutscene.startTypingDialogue (new GameDataEditor.GDEDialogueData (GameDataEditor.GDEItemKeys.Dialogue_introCutscene_4), keepPreviousText: true);
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue ();
			yield return null;
		}

		m_cutscene.startTypingDialogue (new GameDataEditor.GDEDialogueData (GameDataEditor.GDEItemKeys.Dialogue_introCutscene_5), keepPreviousText: true);
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue ();
			yield return null;
		}

		m_effectsController.ScreenShake (1f);
		// Kevin on fire
		m_cutscene.currentDisplay.m_assets [0].SetActive(true);

		GameObject molliRun = m_cutscene.currentDisplay.m_assets [1];
		molliRun.SetActive(true);
		// Each revealed image is first set to white with zero alpha so that DOFade runs from
		// invisible to opaque rather than from its stored color.
		molliRun.GetComponent<Image>().color = new Color(1,1,1,0);
		molliRun.GetComponent<Image> ().DOFade (1f, 0.5f);

		m_cutscene.startTypingDialogue (new GameDataEditor.GDEDialogueData (GameDataEditor.GDEItemKeys.Dialogue_introCutscene_6), keepPreviousText: true);
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue ();
			yield return null;
		}

		// Molli on bike
		molliRun.GetComponent<Image> ().DOFade (0f, 0.25f);
		GameObject kidYelling = m_cutscene.currentDisplay.m_assets [2];
		kidYelling.SetActive(true);
		kidYelling.GetComponent<Image>().color = new Color(1,1,1,0);
		kidYelling.GetComponent<Image> ().DOFade (1f, 0.5f);

		GameObject molliRideBike = m_cutscene.currentDisplay.m_assets [5];
		molliRideBike.SetActive(true);
		molliRideBike.GetComponent<Image>().color = new Color(1,1,1,0);
		molliRideBike.GetComponent<Image> ().DOFade (1f, 0.5f);

		// The quarter-second wait lets the outgoing image finish its 0.25-second fade before the
		// pan begins.
		yield return new WaitForSeconds (0.25f);

		panDuration = 4f;
		// This pan and the 150-unit leftward slide of the bike image share the 4-second duration
		// and InQuad ease, so they move together. Neither is awaited, so both run while the next
		// line types.
		m_cutscene.panScene (Cutscene.AnchorMode.LOWER_RIGHT, panDuration, Ease.InQuad, Vector2.left * 50);
		Utils.getRect (molliRideBike).DOAnchorPosX (Utils.getRect (molliRideBike).anchoredPosition.x - 150, panDuration).SetEase(Ease.InQuad);
		m_cutscene.currentDisplay.m_assets [3].SetActive(true);
		m_cutscene.currentDisplay.m_assets [4].SetActive(false);

		m_cutscene.startTypingDialogue (new GameDataEditor.GDEDialogueData (GameDataEditor.GDEItemKeys.Dialogue_introCutscene_7), keepPreviousText: true);
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue ();
			yield return null;
		}

		// Sixth - Twelth
		m_cutscene.setScene (1, Cutscene.AnchorMode.MIDDLE_CENTER, Cutscene.Transition.FADE_OUT_IN);
		m_cutscene.resetText ();
		yield return new WaitForSeconds (3f);
		m_cutscene.startTypingDialogue (new GameDataEditor.GDEDialogueData (GameDataEditor.GDEItemKeys.Dialogue_introCutscene_8), keepPreviousText: true);
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue ();
			yield return null;
		}

		m_cutscene.setScene (2, Cutscene.AnchorMode.MIDDLE_CENTER, Cutscene.Transition.FADE_OUT_IN);
		m_cutscene.resetText ();
		yield return new WaitForSeconds (3f);
		m_cutscene.startTypingDialogue (new GameDataEditor.GDEDialogueData (GameDataEditor.GDEItemKeys.Dialogue_introCutscene_9), keepPreviousText: true);
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue ();
			yield return null;
		}

		m_cutscene.setScene (3, Cutscene.AnchorMode.LOWER_CENTER, Cutscene.Transition.FADE_OUT_IN);
		m_cutscene.resetText ();
		yield return new WaitForSeconds (3f);
		// The 16-second linear pan is not awaited, so it runs under the dialogue that follows.
		m_cutscene.panScene (Cutscene.AnchorMode.UPPER_CENTER, 16f, Ease.Linear);
		m_cutscene.startTypingDialogue (new GameDataEditor.GDEDialogueData (GameDataEditor.GDEItemKeys.Dialogue_introCutscene_10), keepPreviousText: true);
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue ();
			yield return null;
		}

		m_cutscene.setScene (4, Cutscene.AnchorMode.MIDDLE_CENTER, Cutscene.Transition.FADE_OUT_IN);
		m_cutscene.resetText ();
		yield return new WaitForSeconds (3f);
		m_cutscene.startTypingDialogue (new GameDataEditor.GDEDialogueData (GameDataEditor.GDEItemKeys.Dialogue_introCutscene_11), keepPreviousText: true);
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue ();
			yield return null;
		}

		// Index 0 now refers to an asset of scene 4, not scene 0.
		GameObject molliOpen = m_cutscene.currentDisplay.m_assets[0];
		molliOpen.SetActive (true);
		molliOpen.GetComponent<Image>().color = new Color(1, 1, 1, 0);
		molliOpen.GetComponent<Image>().DOFade(1, 0.5f);

		m_cutscene.startTypingDialogue (new GameDataEditor.GDEDialogueData (GameDataEditor.GDEItemKeys.Dialogue_introCutscene_12), keepPreviousText: true);
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue ();
			yield return null;
		}

		m_cutscene.startTypingDialogue (new GameDataEditor.GDEDialogueData (GameDataEditor.GDEItemKeys.Dialogue_introCutscene_13), keepPreviousText: true);
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue ();
			yield return null;
		}

		m_effectsController.ScreenShake (2f);
		m_cutscene.currentDisplay.m_assets[1].SetActive (true);
		molliOpen.SetActive (false);
		m_cutscene.startTypingDialogue (new GameDataEditor.GDEDialogueData (GameDataEditor.GDEItemKeys.Dialogue_introCutscene_14), keepPreviousText: true);
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue ();
			yield return null;
		}

		m_cutscene.setScene (5, Cutscene.AnchorMode.MIDDLE_CENTER, Cutscene.Transition.FADE_OUT_IN);
		m_cutscene.resetText ();
		yield return new WaitForSeconds (3f);
		m_cutscene.startTypingDialogue (new GameDataEditor.GDEDialogueData (GameDataEditor.GDEItemKeys.Dialogue_introCutscene_15), keepPreviousText: true);
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue ();
			yield return null;
		}

		GameObject molliHead = m_cutscene.currentDisplay.m_assets[0];
		GameObject ghostEyes = m_cutscene.currentDisplay.m_assets[1];
		GameObject ghosts = m_cutscene.currentDisplay.m_assets[2];
		ghostEyes.SetActive (true);
		ghostEyes.GetComponent<Image>().color = new Color(1, 1, 1, 0);
		// The OnComplete callback runs two seconds later on its own, apart from the coroutine, so
		// the scared animation and the ghosts' fade to 0.8 alpha happen while the next line types.
		ghostEyes.GetComponent<Image>().DOFade(1, 2).OnComplete(() => {
			molliHead.GetComponent<Animator>().Play("scared");
			ghosts.SetActive(true);
			ghosts.GetComponent<Image>().color = new Color(1,1,1,0);
			ghosts.GetComponent<Image>().DOFade(0.8f, 2);
		});

		m_cutscene.startTypingDialogue (new GameDataEditor.GDEDialogueData (GameDataEditor.GDEItemKeys.Dialogue_introCutscene_16), keepPreviousText: true);
		while (!m_cutscene.finishedDialogue) {
			m_cutscene.updateDialogue ();
			yield return null;
		}

		// The closing call uses index -1 with a plain FADE_OUT, and finished is set only after a
		// further two seconds.
		m_cutscene.setScene (-1, Cutscene.AnchorMode.MIDDLE_CENTER, Cutscene.Transition.FADE_OUT);
		m_cutscene.resetText ();

		yield return new WaitForSeconds (2f);
		m_finished = true;
	}
}
