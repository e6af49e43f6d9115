/*
 * Flies a currency icon to a first point with an overshooting ease, then into a second point with
 * an anticipating ease, calls the callback and destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class CurrencyParticle : ViewComponent
{
    public void move(Vector2 p_p0, float p_p0Duration, Vector2 p_p1, float p_p1Duration, System.Action p_completeAction)
    {
        transform.DOMove(p_p0, p_p0Duration).SetEase(Ease.OutBack).OnComplete(() =>
        {
            transform.DOMove(p_p1, p_p1Duration).SetEase(Ease.InBack).OnComplete(() =>
            {
                p_completeAction();

                Destroy(gameObject);
            });
        });
    }
}
