/*
 * Shows a breakdown of experience earned. initialize reads the game state, fills each row's count
 * and XP value, and writes a total with the percentage bonus added. open shows the panel and
 * starts a staggered reveal that slides each XP value in from the left while it fades in.
 * initialize records the resting positions that the reveal offsets from and returns to, so it must
 * run before open. The tween handles are kept so a repeated open can finish the previous reveal
 * first. The exit button's listener is added when the reveal ends and removed by close; pressing
 * it turns the experience toggle off.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ExperienceInfoTallyPopup : ViewComponent
{
    public CanvasGroup                  m_backgroundCanvasGroup;
    public CanvasGroup                  m_containerCanvasGroup;
    public ExperienceBar                m_experienceBar;
    public RectTransform                m_xpContainer;
    public RectTransform                m_xpDetailsContainer;
    public TextMeshProUGUI              m_soulsCollectedCount;
    public TextMeshProUGUI              m_soulsCollectedXpgain;
    public TextMeshProUGUI              m_ghostsDefeatedCount;
    public TextMeshProUGUI              m_ghostsDefeatedXpgain;
    public TextMeshProUGUI              m_bossesDefeatedCount;
    public TextMeshProUGUI              m_bossesDefeatedXpgain;
    public TextMeshProUGUI              m_highestStreakCount;
    public TextMeshProUGUI              m_highestStreakXpgain;
    public TextMeshProUGUI              m_totalXp;
    public Button                       m_exitButton;
    public Toggle                       m_experienceToggle;
    ////////////////////////////////////////////////////////////////////////////
    private Vector2                     m_soulsXpGainOriginPos;
    private Vector2                     m_ghostsXpGainOriginPos;
    private Vector2                     m_bossesXpGainOriginPos;
    private Vector2                     m_highestStreakOriginPos;
    private Vector2                     m_totalXpOriginPos;
    /// <summary>
    /// Handles to the reveal tweens. openRoutine finishes and kills each live one before it starts
    /// again; on the first open all are null and that step is skipped.
    /// </summary>
    private Tweener                     m_containerPunchTween;
    private Sequence                    m_soulsTween;
    private Sequence                    m_ghostsTween;
    private Sequence                    m_bossesTween;
    private Sequence                    m_streakTween;
    private Sequence                    m_totalTween;

    public override void initialize()
    {
        base.initialize();

        GameState gameState = m_gameController.gameState;

        // Each row's XP is its count times a fixed weight: souls 1, ghosts 10, rooms cleared 100
        // (shown in the bosses row) and highest streak 10.
        int soulsCollected = gameState.totalSoulsCollected;
        m_soulsCollectedCount.text = gameState.totalSoulsCollected.ToString();
        m_soulsCollectedXpgain.text = string.Format("= {0}", soulsCollected);

        int ghostsDefeated = gameState.totalGhostsDefeated * 10;
        m_ghostsDefeatedCount.text = gameState.totalGhostsDefeated.ToString();
        m_ghostsDefeatedXpgain.text = string.Format("= {0}", ghostsDefeated);

        int bossesDefeated = gameState.totalRoomsCleared * 100;
        m_bossesDefeatedCount.text = gameState.totalRoomsCleared.ToString();
        m_bossesDefeatedXpgain.text = string.Format("= {0}", bossesDefeated);

        int highestStreak = gameState.highestStreak * 10;
        m_highestStreakCount.text = gameState.highestStreak.ToString();
        m_highestStreakXpgain.text = string.Format("= {0}", highestStreak);

        // Worked example: 50 souls, 3 ghosts, 2 rooms and a streak of 4 give 50 + 30 + 200 + 40 =
        // 320 before the bonus.
        int totalXp = soulsCollected + ghostsDefeated + bossesDefeated + highestStreak;
        // The bonus is the subtotal times xpPercentBonus, and the int cast drops the fraction. A
        // bonus of 0.1 on 320 adds 32, giving 352, while 0.15 on 325 gives 48.75, which becomes
        // 48.
        int xpPercentBonus = (int)(totalXp * m_gameController.gameState.xpPercentBonus);
        totalXp += xpPercentBonus;

        m_totalXp.text = string.Format("= {0}", totalXp);

        // These resting positions are the targets the reveal tweens back to. If open runs without
        // initialize, they stay at their default zero vectors.
        m_soulsXpGainOriginPos = m_soulsCollectedXpgain.rectTransform.anchoredPosition;
        m_ghostsXpGainOriginPos = m_ghostsDefeatedXpgain.rectTransform.anchoredPosition;
        m_bossesXpGainOriginPos = m_bossesDefeatedXpgain.rectTransform.anchoredPosition;
        m_highestStreakOriginPos = m_highestStreakXpgain.rectTransform.anchoredPosition;
        m_totalXpOriginPos = m_totalXp.rectTransform.anchoredPosition;
    }

    public void open()
    {
        // The dimming background is only shown (and later hidden by close) when the experience bar
        // has finished; the content container is always toggled.
        if (m_experienceBar.finished)
        {
            m_backgroundCanvasGroup.alpha = 1;
            m_backgroundCanvasGroup.blocksRaycasts = true;
            m_backgroundCanvasGroup.interactable = true;
        }

        m_containerCanvasGroup.alpha = 1;
        m_containerCanvasGroup.blocksRaycasts = true;
        m_containerCanvasGroup.interactable = true;

        // Input on the container is enabled right away, but the exit listener is attached only at
        // the end of openRoutine.
        StartCoroutine(openRoutine());
    }

    public void close()
    {
        // Removing the listener here pairs with the AddListener at the end of openRoutine, so
        // repeated open/close cycles don't stack handlers.
        m_exitButton.onClick.RemoveListener(OnExitButton);

        if (m_experienceBar.finished)
        {
            m_backgroundCanvasGroup.alpha = 0;
            m_backgroundCanvasGroup.blocksRaycasts = false;
            m_backgroundCanvasGroup.interactable = false;
        }

        m_containerCanvasGroup.alpha = 0;
        m_containerCanvasGroup.blocksRaycasts = false;
        m_containerCanvasGroup.interactable = false;
    }

    private IEnumerator openRoutine()
    {
        if (m_containerPunchTween != null && m_containerPunchTween.IsActive())
        {
            // Kill(true) completes the tween before killing it, so a reopen mid-reveal snaps the
            // old animation to its end state before positions are reset below.
            m_containerPunchTween.Kill(true);
        }

        if (m_soulsTween != null && m_soulsTween.IsActive())
        {
            m_soulsTween.Kill(true);
        }

        if (m_ghostsTween != null && m_ghostsTween.IsActive())
        {
            m_ghostsTween.Kill(true);
        }

        if (m_bossesTween != null && m_bossesTween.IsActive())
        {
            m_bossesTween.Kill(true);
        }

        if (m_streakTween != null && m_streakTween.IsActive())
        {
            m_streakTween.Kill(true);
        }

        if (m_totalTween != null && m_totalTween.IsActive())
        {
            m_totalTween.Kill(true);
        }

        // Each label starts 40 units left of its resting position at alpha 0 and tweens back over
        // animTime.
        float animTime = 0.25f;
        float offsetX = -40;
        m_soulsCollectedXpgain.rectTransform.anchoredPosition = m_soulsXpGainOriginPos + Vector2.right * offsetX;
        m_ghostsDefeatedXpgain.rectTransform.anchoredPosition = m_ghostsXpGainOriginPos + Vector2.right * offsetX;
        m_bossesDefeatedXpgain.rectTransform.anchoredPosition = m_bossesXpGainOriginPos + Vector2.right * offsetX;
        m_highestStreakXpgain.rectTransform.anchoredPosition = m_highestStreakOriginPos + Vector2.right * offsetX;
        m_totalXp.rectTransform.anchoredPosition = m_totalXpOriginPos + Vector2.right * offsetX;

        // Each XP label is expected to carry its own CanvasGroup, which is used here to hide it
        // and later to fade it in.
        m_soulsCollectedXpgain.GetComponent<CanvasGroup>().alpha = 0;
        m_ghostsDefeatedXpgain.GetComponent<CanvasGroup>().alpha = 0;
        m_bossesDefeatedXpgain.GetComponent<CanvasGroup>().alpha = 0;
        m_highestStreakXpgain.GetComponent<CanvasGroup>().alpha = 0;
        m_totalXp.GetComponent<CanvasGroup>().alpha = 0;

        // Gives the details container a short scale punch of 0.1 over animTime while the rows are
        // reset.
        m_containerPunchTween = m_xpDetailsContainer.DOPunchScale(Vector2.one * 0.1f,
            animTime,
            2,
            5);

        // The 0.15 s waits stagger the rows: souls start at 0.15 s, ghosts 0.30, bosses 0.45,
        // streak 0.60 and total 0.75. Each lasts 0.25 s, so they overlap.
        yield return new WaitForSeconds(0.15f);

        m_soulsTween = DOTween.Sequence();
        // Move and fade are both inserted at time 0 so they run together; OutBack overshoots the
        // resting position slightly before settling.
        m_soulsTween.Insert(0, m_soulsCollectedXpgain.rectTransform.DOAnchorPos(m_soulsXpGainOriginPos, animTime).SetEase(Ease.OutBack));
        m_soulsTween.Insert(0, m_soulsCollectedXpgain.GetComponent<CanvasGroup>().DOFade(1, animTime));

        yield return new WaitForSeconds(0.15f);

        m_ghostsTween = DOTween.Sequence();
        m_ghostsTween.Insert(0, m_ghostsDefeatedXpgain.rectTransform.DOAnchorPos(m_ghostsXpGainOriginPos, animTime).SetEase(Ease.OutBack));
        m_ghostsTween.Insert(0, m_ghostsDefeatedXpgain.GetComponent<CanvasGroup>().DOFade(1, animTime));


        yield return new WaitForSeconds(0.15f);

        m_bossesTween = DOTween.Sequence();
        m_bossesTween.Insert(0, m_bossesDefeatedXpgain.rectTransform.DOAnchorPos(m_bossesXpGainOriginPos, animTime).SetEase(Ease.OutBack));
        m_bossesTween.Insert(0, m_bossesDefeatedXpgain.GetComponent<CanvasGroup>().DOFade(1, animTime));

        yield return new WaitForSeconds(0.15f);

        m_streakTween = DOTween.Sequence();
        m_streakTween.Insert(0, m_highestStreakXpgain.rectTransform.DOAnchorPos(m_highestStreakOriginPos, animTime).SetEase(Ease.OutBack));
        m_streakTween.Insert(0, m_highestStreakXpgain.GetComponent<CanvasGroup>().DOFade(1, animTime));

        yield return new WaitForSeconds(0.15f);

        m_totalTween = DOTween.Sequence();
        m_totalTween.Insert(0, m_totalXp.rectTransform.DOAnchorPos(m_totalXpOriginPos, animTime).SetEase(Ease.OutBack));
        m_totalTween.Insert(0, m_totalXp.GetComponent<CanvasGroup>().DOFade(1, animTime));

        // The exit button gets its handler only once the total has started animating, so clicks
        // made earlier in the reveal do nothing.
        m_exitButton.onClick.AddListener(OnExitButton);
    }

    private void OnExitButton()
    {
        // Closing goes through the toggle rather than calling close directly, so whatever listens
        // to that toggle handles the hide.
        m_experienceToggle.isOn = false;
    }
}
