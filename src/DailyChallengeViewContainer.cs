/*
 * Shows one daily challenge's description, progress, soul and ectoplasm rewards, and passes reroll
 * and claim taps to listeners through two events. setDailyChallenge stores the state and calls
 * refresh, which rewrites each assigned label and restarts a looping glow fade, so refresh needs a
 * challenge to be set first. Each label and the glow are skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using DG.Tweening;

public class DailyChallengeViewContainer : ViewComponent
{
	public RectTransform m_container;

    public TextMeshProUGUI m_challengeDescription;
    public TextMeshProUGUI m_targetCounter;
    public TextMeshProUGUI m_soulPrizeAmount;
    public TextMeshProUGUI m_ectoplasmAmount;

    public Button m_rerollButton;
    public Button m_claimButton;

    public Animator m_fingerAnimator;
    public CanvasGroup m_fingerCanvasGroup;
    public CanvasGroup m_glowCanvas;

    protected DailyChallengeState m_challenge;
    protected Tweener m_glowTween;

    /// <summary>
    /// The events start with an empty delegate, so invoking one with no subscribers does not throw.
    /// </summary>
    public event Action rerollAction = delegate { };
    public event Action claimAction = delegate { };

    public override void initialize()
    {
        base.initialize();

        if (m_rerollButton)
        {
            m_rerollButton.onClick.AddListener(OnReroll);
        }

        if (m_claimButton)
        {
            m_claimButton.onClick.AddListener(OnClaim);
        }

        if (m_fingerAnimator)
        {
            m_fingerAnimator.Play("UpAndDown");
            m_fingerCanvasGroup.alpha = 0;

            // The hint finger starts hidden and fades in over one second after a six-second delay,
            // replaying its animation as the fade starts.
            m_fingerCanvasGroup.DOFade(1, 1).SetDelay(6).OnStart(() =>
            {
                m_fingerAnimator.Play("UpAndDown");
            });

        }

        if (m_glowCanvas)
        {
            m_glowCanvas.alpha = 0;
        }

    }

    public virtual void setDailyChallenge(DailyChallengeState p_challenge)
    {
        m_challenge = p_challenge;

        refresh();
    }

    public virtual void refresh()
    {
        if (m_challengeDescription)
        {
            m_challengeDescription.text = m_challenge.getDescription();
        }

        if (m_targetCounter)
        {
            // Progress reads as count over maximum: a count of 3 and a maximum of 10 give "3/10".
            m_targetCounter.text = string.Format("{0}/{1}", m_challenge.count, m_challenge.maxCount);
        }

        if (m_soulPrizeAmount)
        {
            m_soulPrizeAmount.text = m_challenge.getSoulReward().ToString("N0");
        }

        if (m_ectoplasmAmount)
        {
            m_ectoplasmAmount.text = m_challenge.getEctoplasmReward().ToString("N0");
        }

        if(m_glowCanvas)
        {
            // A running glow is completed and killed before a new one starts, so repeated
            // refreshes never stack fades on the same canvas group.
            if(m_glowTween!= null && m_glowTween.IsActive())
            {
                m_glowTween.Kill(true);
            }

            m_glowCanvas.alpha = 0;

            // Fades to full in half a second and back, repeating with no end (-1 loops) in yoyo
            // mode.
            m_glowTween = m_glowCanvas.DOFade(1, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

    }

    private void OnReroll()
    {
        rerollAction();
    }

    private void OnClaim()
    {
        claimAction();
    }
}
