/*
 * Shows a soul count taken from the current run's total collected or from the player's saved
 * souls, depending on m_showsOnlyGameSoulsCollected. While m_update is true, Update copies that
 * source into the label each frame. createRewardFlow turns that copying off and tweens the shown
 * amount to a given total after a 1 s delay. It also spawns particles that fly from a start point
 * to m_hitPoint, and each arrival punches the counter sideways and plays a sound.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using DG.Tweening;

public class SoulCounterView : ViewComponent
{
	public bool m_showsOnlyGameSoulsCollected;
	public TextMeshProUGUI m_soulAmountLabel;
	public Transform m_hitPoint;
	public Transform m_rewardPrefab;
	int m_amount;
	float m_timer;
	float m_delay;
	/// <summary>
	/// While false, Update stops reading the data source, so the reward tween alone drives
	/// m_amount.
	/// </summary>
	bool m_update;

	Tweener m_increaseAmountTween;
	Tweener m_punchTween;
	Vector2 m_originPosition;

	void Start()
	{
		initialize();

		m_timer = 0.0f;
		m_delay = 0.1f;
		m_update = true;
		// Saved so every punch restarts from the resting position.
		m_originPosition = rect.position;

		if (m_showsOnlyGameSoulsCollected)
		{
			GameState gameState = m_gameController.gameState;
			m_amount = gameState.totalSoulsCollected;
		}
		else
		{
			PlayerData playerData = m_dataController.playerData;
			m_amount = playerData.souls;
		}

		refresh();
	}

	public void Update()
	{
		if (!m_update)
		{
			return;
		}

		if (m_showsOnlyGameSoulsCollected)
		{
			GameState gameState = m_gameController.gameState;
			animateAmount(gameState.totalSoulsCollected);
		}
		else
		{
			PlayerData playerData = m_dataController.playerData;
			animateAmount(playerData.souls);
		}
	}

	void animateAmount(int p_target)
	{
		if (m_amount != p_target)
		{
			m_amount = p_target;
			refresh();
		}
	}

	void refresh()
	{
		if (m_soulAmountLabel)
		{
			// N0 adds group separators with no decimals, e.g. 12345 shows as "12,345" in English
			// cultures.
			m_soulAmountLabel.text = m_amount.ToString("N0");
		}
	}

	public void createRewardFlow(int p_given, int p_total, RectTransform p_startRect, bool p_updateAfterAnimation = true)
	{
		createRewardFlow(p_given, p_total, p_startRect.position, p_updateAfterAnimation);
	}

	public void createRewardFlow(int p_given, int p_total, Vector2 p_position, bool p_updateAfterAnimation = true)
	{
		// The first call starts a new tween; a call while one runs retargets it from the current
		// amount to the new total and lengthens it by 0.5 s.
		if (m_increaseAmountTween == null || !m_increaseAmountTween.IsActive())
		{
			m_update = false;
			m_increaseAmountTween = DOTween.To(() => m_amount, x => m_amount = x, p_total, 1.0F).SetEase(Ease.Linear).SetDelay(1.0F).OnUpdate(refresh).OnComplete(() =>
			{
				// Following the data source resumes only if p_updateAfterAnimation is true.
				m_update = p_updateAfterAnimation;
			});
		}
		else
		{
			m_update = false;
			m_increaseAmountTween.ChangeValues(m_amount, p_total, m_increaseAmountTween.Duration(true) + 0.5f);
		}
		int nPrefabsToSpawn;
		// One particle per 5 souls given, clamped to 1–5: 3 gives 1, 12 gives 2 (2.4 floored), 40
		// gives 5.
		nPrefabsToSpawn = Mathf.FloorToInt(Mathf.Clamp((p_given / 5.0f), 1.0f, 5.0f));
		StartCoroutine(animateRewardFlow2(nPrefabsToSpawn, p_position));
	}

	IEnumerator animateRewardFlow2(int p_prefabsToSpawn, Vector2 p_startPoint)
	{
		float maxDistance = 1.0f;
		float randSeconds = 0f;

		for (int i = 0; i < p_prefabsToSpawn; i++)
		{
			// Random gaps of 0.01–0.1 s stagger the particles.
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.1f));
			Transform reward = GameObject.Instantiate(m_rewardPrefab) as Transform;
			reward.SetParent(this.transform, false);
			reward.position = p_startPoint;
			// Each particle gets a random point within 1 unit of the start, passed to move along
			// with the hit point, a random 0.25–0.5 s duration and OnComplete.
			Vector2 randomPoint = p_startPoint + UnityEngine.Random.insideUnitCircle * maxDistance;
			randSeconds = UnityEngine.Random.Range(0.25f, 0.5f); 

			CurrencyParticle currencyParticle = reward.GetComponent<CurrencyParticle>();
			currencyParticle.move(randomPoint, 0.5f, m_hitPoint.position, randSeconds, OnComplete);
		}
	}

	void OnComplete()
	{
		// The running punch is completed first, so overlapping arrivals don't stack their offsets.
		if (m_punchTween != null && m_punchTween.IsActive())
		{
			m_punchTween.Kill(true);
		}
		transform.position = m_originPosition;
		m_punchTween = transform.DOPunchPosition(Vector2.right, 0.1f, 10, 1.0f);
		AudioController.Play("Tally-Ecto");
	}
}
