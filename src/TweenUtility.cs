using System;
using UnityEngine;
using DG.Tweening;

public static class TweenUtility
{
    /// <summary>
    /// A little hop repeated forever: up p_height and back down in p_jumpDuration, then a rest of
    /// p_delay, from the current anchored position. Kill the returned sequence to stop it.
    /// </summary>
    public static Sequence DoJumpSequence(RectTransform p_rect, float p_jumpDuration, float p_delay, float p_height, Action p_onComplete = null)
    {
        float originY = p_rect.anchoredPosition.y;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(p_rect.DOAnchorPosY(originY + p_height, p_jumpDuration * 0.5f).SetEase(Ease.OutQuad));
        sequence.Append(p_rect.DOAnchorPosY(originY, p_jumpDuration * 0.5f).SetEase(Ease.InQuad));
        sequence.AppendInterval(p_delay);
        sequence.SetLoops(-1);

        if (p_onComplete != null)
        {
            sequence.OnComplete(() => p_onComplete());
        }

        return sequence;
    }

    /// <summary>
    /// Kills the tween if it is still running; with p_complete it first jumps to its end.
    /// </summary>
    public static void kill(Tweener p_tween, bool p_complete)
    {
        if (p_tween != null && p_tween.IsActive())
        {
            p_tween.Kill(p_complete);
        }
    }
}
