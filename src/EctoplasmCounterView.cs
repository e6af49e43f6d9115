/*
 * Displays an ectoplasm count, either the amount collected this game or the player's saved
 * balance, chosen by a flag. Update polls that source every frame and rewrites the label only when
 * the value changes. createRewardFlow pauses polling, tweens the shown number up to a given total
 * and spawns a few particles that fly to a hit point. Each arrival shakes the counter and plays a
 * sound.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class EctoplasmCounterView : ViewComponent
{
    public bool m_showsOnlyGameEctoplasmCollected;
    public TextMeshProUGUI m_ectoplasmValueLabel;
    public Transform m_hitPoint;
    public Transform m_rewardPrefab;

    private int m_amount;
    private float m_timer;
    private float m_delay;
    /// <summary>
    /// When false, Update stops polling, so a running count-up tween is the only thing changing
    /// m_amount.
    /// </summary>
    private bool m_update;
    private Tweener m_increaseAmountTween;
    private Tweener m_punchTween;
    private Vector2 m_originPosition;

    private void Start()
    {
        initialize();
        m_timer = 0.0f;
        m_delay = 0.1f;
        m_update = true;

        // The rest position that each arrival's punch resets to.
        m_originPosition = rect.position;

        if (m_showsOnlyGameEctoplasmCollected)
        {
            GameState gameState = m_gameController.gameState;
            m_amount = gameState.totalEctoplasmCollected;
        }
        else
        {
            PlayerData playerData = m_dataController.playerData;
            m_amount = playerData.ectoplasm;
        }
        refresh();
    }

    public void Update()
    {
        if (m_update)
        {
            if (m_showsOnlyGameEctoplasmCollected)
            {
                GameState gameState = m_gameController.gameState;
                setAmount(gameState.totalEctoplasmCollected);
            }
            else
            {
                PlayerData playerData = m_dataController.playerData;
                setAmount(playerData.ectoplasm);
            }
        }
    }

    private void setAmount(int p_target)
    {
        if (m_amount != p_target)
        {
            m_amount = p_target;
            refresh();
        }
    }

    private void refresh()
    {
        if (m_ectoplasmValueLabel)
        {
            m_ectoplasmValueLabel.text = m_amount.ToString("N0");
        }
    }

    public void createRewardFlow(int p_amount, int p_total, RectTransform p_startRect, bool p_updateAfterAnimation = true)
    {
        createRewardFlow(p_amount, p_total, p_startRect.position, p_updateAfterAnimation);
    }

    public void createRewardFlow(int p_amount, int p_total, Vector2 p_position, bool p_updateAfterAnimation = true)
    {
        // With no count-up active, a new one waits one second and then counts linearly over one
        // second to p_total; polling resumes afterwards only if p_updateAfterAnimation is true.
        if (m_increaseAmountTween == null || !m_increaseAmountTween.IsActive())
        {
            m_update = false;

            m_increaseAmountTween = DOTween.To(() => m_amount, x => m_amount = x, p_total, 1).SetEase(Ease.Linear).SetDelay(1).OnUpdate(refresh).OnComplete(delegate
            {
                m_update = p_updateAfterAnimation;
            });
        }
        else
        {
            m_update = false;

            // A count-up that is still running is retargeted from the current shown value to the
            // new total, with half a second added to its duration.
            m_increaseAmountTween.ChangeValues(m_amount, p_total, m_increaseAmountTween.Duration(true) + 0.5f);
        }

        // One particle per five units, clamped to the range 1 to 5 and then floored: 3 gives 1, 12
        // gives 2 and 40 gives 5.
        int prefabsToSpawn = Mathf.FloorToInt(Mathf.Clamp(p_amount / 5f, 1f, 5f));

        StartCoroutine(animateRewardFlow2(prefabsToSpawn, p_position));
    }

    IEnumerator animateRewardFlow2(int p_prefabsToSpawn, Vector2 p_startPoint)
    {
        float maxDistance = 1.0f;
        float randSeconds = 0f;
        List<Transform> rewards = new List<Transform>();

        for (int i = 0; i < p_prefabsToSpawn; ++i)
        {
            // Each spawn waits between 0.01 and 0.1 seconds, so the particles come out staggered.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.1f));

            Transform reward = Instantiate(m_rewardPrefab);
            reward.SetParent(transform, false);
            reward.position = p_startPoint;
            // A particle first bursts to a random point within one unit of the start, then flies
            // to the hit point in 0.25 to 0.5 seconds.
            Vector2 randomPoint = p_startPoint + UnityEngine.Random.insideUnitCircle * maxDistance;

            randSeconds = UnityEngine.Random.Range(0.25f, 0.5f);

            CurrencyParticle currencyParticle = reward.GetComponent<CurrencyParticle>();
            currencyParticle.move(randomPoint, 0.5f, m_hitPoint.position, randSeconds, OnComplete);
        }
    }

    private void OnComplete()
    {
        // A running punch is completed before the position is reset, so overlapping arrivals
        // cannot leave the counter away from its rest point.
        if (m_punchTween != null && m_punchTween.IsActive())
        {
            m_punchTween.Kill(true);
        }

        this.transform.position = m_originPosition;
        m_punchTween = this.transform.DOPunchPosition(Vector2.right, 0.1f, 10);
        AudioController.Play("Tally-Ecto");
    }
}
