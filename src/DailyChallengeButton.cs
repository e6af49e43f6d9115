/*
 * Flags the daily challenge button with a jumping star and a pulsing shine while any current
 * challenge is complete but unclaimed. initialize caches the star's starting position and size,
 * hides the shine and runs the check once. checkForFinishedChallenges can be called again whenever
 * challenge state changes. It stops both tweens, restores the star to its cached origin, and
 * restarts the tweens only if a match is found.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeButton : ViewComponent {
    public GameObject m_star;
    public RectTransform m_shine;

    RectTransform m_starRect;
    CanvasGroup m_shineCanvas;

    Sequence m_starTween;
    Tweener m_shineTween;

    Vector2 m_starOriginPosition;
    Vector2 m_starOriginSize;

    public override void initialize () {
        base.initialize ();

        m_starRect = m_star.transform as RectTransform;
        m_starOriginPosition = m_starRect.anchoredPosition;
        m_starOriginSize = m_starRect.sizeDelta;

        m_shineCanvas = m_shine.GetComponent<CanvasGroup> ();
        m_shineCanvas.alpha = 0f;
        // A CanvasGroup alpha multiplies the image alpha, so the shine peaks at half opacity.
        m_shine.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0.5f);

        checkForFinishedChallenges ();
    }

    public void checkForFinishedChallenges () {
        PlayerData playerData = m_dataController.playerData;
        List<DailyChallengeState> challenges = playerData.dailyChallengeData.currentChallenges;

        bool hasAchievement = false;

        for (int i = 0; i < challenges.Count; i++) {
            if (challenges[i].complete && challenges[i].claimed == false) {
                hasAchievement = true;
                break;
            }
        }

        // Kill(true) completes the tween before removing it; the resets that follow then put the
        // star and shine back explicitly.
        if (m_shineTween != null && m_shineTween.IsActive ()) {
            m_shineTween.Kill (true);
        }

        if (m_starTween != null && m_starTween.IsActive ()) {
            m_starTween.Kill (true);
        }

        m_star.SetActive (false);
        m_starRect.anchoredPosition = m_starOriginPosition;
        m_starRect.sizeDelta = m_starOriginSize;
        m_starRect.localScale = Vector3.one;
        m_shineCanvas.alpha = 0f;

        if (hasAchievement) {
            m_star.SetActive (true);
            m_shineCanvas.alpha = 0f;
            // Loops -1 repeats forever, yo-yoing 0.5 s each way for a 1 s pulse.
            m_shineTween = m_shineCanvas.DOFade (1f, 0.50f).SetLoops (-1, LoopType.Yoyo);

            m_starRect.anchoredPosition = m_starOriginPosition;
            m_starTween = TweenUtility.DoJumpSequence (m_starRect, 0.2f, 1.52f, 3f);
        }
    }
}
