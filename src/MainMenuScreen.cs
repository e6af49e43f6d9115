/*
 * Runs the title screen and its hand-off to the flashlight screen, which share this view and one
 * parallax scroller. open picks the starting side from the previous state: coming from the main
 * menu state shows the title, anything else jumps to the flashlight side. The start button and the
 * flashlight screen's back action each start a scroll tween, and the screen swap fires after a
 * shorter delay. While the title is shown, Update spawns bats that drift right and are destroyed
 * past the far edge, and it opens a quit prompt on the back button.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuScreen : CnCView
{
	/// <summary>
	/// With the defaults the screens swap 0.5s into a 2s scroll, since the two durations run
	/// independently.
	/// </summary>
	[SerializeField]
	private float m_scrollDuration = 2f;

	[SerializeField]
	private float m_swapScreensDuration = 0.5f;

	[SerializeField]
	private Image m_tapToStart;

	[SerializeField]
	private Button m_startButton;

	[SerializeField]
	private RectTransform m_mainMenuContainer;

	[SerializeField]
	private ScrollRect m_parallaxScroller;

	public FlashlightScreen flashlightScreen;

	public DailyChallengeNotificationMain m_challengeNotification;

	[Space]
	[Header("Bat Spawner")]
	[SerializeField]
	private RectTransform m_batSpawnParent;

	[SerializeField]
	private RectTransform m_batPrefab;

	[SerializeField]
	private float m_minSpawnDelay;

	[SerializeField]
	private float m_maxSpawnDelay;

	[SerializeField]
	private float m_batSpeed = 1f;

	/// <summary>
	/// True while the title accepts input; it gates the quit prompt and is cleared as soon as start
	/// is pressed, before the scroll begins.
	/// </summary>
	private bool m_mainMenuOpen;

	private bool m_spawnBats;

	private float m_spawnDelay;

	private float m_spawnTimer;

	private List<RectTransform> m_bats;

	private Tweener m_tapToStartAnim;

	/// <summary>
	/// Held so Update opens only one quit prompt; a new one opens only once this reference tests
	/// false.
	/// </summary>
	private GenericPopupChoice m_quitGamePrompt;

	public override void initialize(ApplicationController p_controller)
	{
		base.initialize(p_controller);
		m_stateController = m_controller.getController<StateController>();
		m_challengeNotification.initialize();
		// Subscribed in initialize rather than open, so the handler is added once for each
		// initialize call.
		m_challengeNotification.openAction += OnOpenNotification;
	}

	public override void open()
	{
		// Normalized x 0 is the title side and x 1 the flashlight side; the position is set at
		// once without a tween.
		if (m_stateController.lastState == StateDefinition.MAIN_MENU)
		{
			m_parallaxScroller.normalizedPosition = Vector2.zero;
			openMainMenu();
		}
		else
		{
			m_parallaxScroller.normalizedPosition = Vector2.right;
			openFlashlightScreen();
		}
	}

	public void showChallengeCompleteNotification(DailyChallengeState p_challenge)
	{
		// Turns the notification object on if it is inactive, shows it, then has the daily
		// challenge button check again for finished challenges.
		if (!Utils.isActive(m_challengeNotification))
		{
			m_challengeNotification.gameObject.SetActive(value: true);
		}
		m_challengeNotification.showNotification(p_challenge);
		flashlightScreen.m_dailyChallengeButton.checkForFinishedChallenges();
	}

	private void OnOpenNotification()
	{
		flashlightScreen.OnDailyChallengesButton();
	}

	private void Update()
	{
		if (m_spawnBats)
		{
			spawnBats();
		}
		if (m_mainMenuOpen && !m_quitGamePrompt && backButtonPressed)
		{
			m_quitGamePrompt = m_viewController.open<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE);
			m_quitGamePrompt.setPopupInfo("QUIT GAME?", "WOULD YOU LIKE TO QUIT CANDIES 'N CURSES?", false);
			m_quitGamePrompt.continueAction += m_controller.quitGame;
		}
		// Pressing N shows a sample completed-challenge notification built from fixed values.
		if (Input.GetKeyDown(KeyCode.N))
		{
			DailyChallengeState challenge = new DailyChallengeState();
			challenge.ghostId = "skeleton";
			challenge.maxCount = 80;
			showChallengeCompleteNotification(challenge);
		}
	}

	private void spawnBats()
	{
		m_spawnTimer += Time.deltaTime;
		// The timer counts up to a random delay between min and max and both reset after each
		// spawn; openMainMenu sets the timer equal to the delay, so the first bat appears on the
		// first frame with a nonzero delta.
		if (m_spawnTimer > m_spawnDelay)
		{
			m_spawnDelay = UnityEngine.Random.Range(m_minSpawnDelay, m_maxSpawnDelay);
			m_spawnTimer = 0f;
			RectTransform rectTransform = UnityEngine.Object.Instantiate(m_batPrefab);
			rectTransform.SetParent(m_batSpawnParent, worldPositionStays: false);
			// Bats start one bat width left of a 160-wide band centred on the anchor: a 20-wide
			// bat starts at -80 - 20 = -100, and it is destroyed once x passes 160 + 20 = 180.
			float areaWidth = 160f;
			float x = 0f - areaWidth * 0.5f - rectTransform.sizeDelta.x;
			float y = UnityEngine.Random.Range(0f, m_batSpawnParent.sizeDelta.y);
			rectTransform.anchoredPosition = new Vector2(x, y);
			m_bats.Add(rectTransform);
		}
		// Going backwards lets RemoveAt drop finished bats without skipping the next entry.
		for (int i = m_bats.Count - 1; i > -1; i--)
		{
			m_bats[i].anchoredPosition += Vector2.right * m_batSpeed * Time.deltaTime;
			if (m_bats[i].anchoredPosition.x > 160f + m_bats[i].sizeDelta.x)
			{
				UnityEngine.Object.Destroy(m_bats[i].gameObject);
				m_bats.RemoveAt(i);
			}
		}
	}

	private void transitionToFlashlightScreen()
	{
		m_parallaxScroller.DONormalizedPos(Vector2.right, m_scrollDuration);
		DOVirtual.DelayedCall(m_swapScreensDuration, openFlashlightScreen);
	}

	private void transitionToMainMenu()
	{
		m_parallaxScroller.DONormalizedPos(Vector2.zero, m_scrollDuration);
		DOVirtual.DelayedCall(m_swapScreensDuration, openMainMenu);
	}

	private void openMainMenu()
	{
		m_mainMenuOpen = true;
		m_tapToStart.color = Color.white;
		// Loops forever in Yoyo mode, fading the prompt between opaque and clear each second until
		// openFlashlightScreen kills it.
		m_tapToStartAnim = m_tapToStart.DOFade(0f, 1f).SetLoops(-1, LoopType.Yoyo);
		m_startButton.onClick.AddListener(OnStartButton);
		m_mainMenuContainer.gameObject.SetActive(value: true);
		flashlightScreen.gameObject.SetActive(value: false);
		flashlightScreen.close();
		m_spawnBats = true;
		// A new list each time the title opens; openFlashlightScreen destroys any bats left in it
		// and clears it.
		m_bats = new List<RectTransform>();
		m_spawnDelay = UnityEngine.Random.Range(m_minSpawnDelay, m_maxSpawnDelay);
		m_spawnTimer = m_spawnDelay;
		if (flashlightScreen != null && flashlightScreen.mainMenuHud != null)
		{
			flashlightScreen.mainMenuHud.hide();
		}
	}

	private void openFlashlightScreen()
	{
		// Kill(true) completes the tween before ending it, and the color is then set to clear
		// anyway.
		if (m_tapToStartAnim != null && m_tapToStartAnim.IsActive())
		{
			m_tapToStartAnim.Kill(true);
		}
		m_tapToStart.color = Color.clear;
		m_mainMenuContainer.gameObject.SetActive(value: false);
		flashlightScreen.gameObject.SetActive(value: true);
		flashlightScreen.open();
		// Added each time the flashlight side opens and removed in OnBackPressed, so each
		// subscription handles one back press.
		flashlightScreen.backPressedAction += OnBackPressed;
		m_spawnBats = false;
		if (m_bats != null)
		{
			for (int i = m_bats.Count - 1; i > -1; i--)
			{
				UnityEngine.Object.Destroy(m_bats[i].gameObject);
			}
			m_bats.Clear();
		}
		if (flashlightScreen != null && flashlightScreen.mainMenuHud != null)
		{
			flashlightScreen.mainMenuHud.show();
		}
	}

	private void OnBackPressed()
	{
		flashlightScreen.backPressedAction -= OnBackPressed;
		transitionToMainMenu();
	}

	private void OnStartButton()
	{
		m_mainMenuOpen = false;
		// Removed so start fires once; openMainMenu adds it again on return.
		m_startButton.onClick.RemoveListener(OnStartButton);
		transitionToFlashlightScreen();
	}
}
