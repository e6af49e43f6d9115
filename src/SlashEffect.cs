/*
 * Moves a slash visual linearly from its position a given distance along a direction over a
 * duration, then destroys it. It draws no shadow and adds nothing to the base damage handling.
 */
using DG.Tweening;
using UnityEngine;

public class SlashEffect : Entity
{
    public TileEffect m_tileEffect;
    public void move(float p_distance, Vector2 p_direction, float p_duration)
    {
        // The direction is not normalized, so its length scales the travel distance.
        Vector2 lDestination = position + p_direction * p_distance;
        transform.DOMove(lDestination, p_duration).SetEase(Ease.Linear).OnComplete(destroy);
    }

    protected override void createShadow()
    {
    }

    public override void updateShadow(float p_deltaTime)
    {
    }

    public override void OnDidDamage(HitBox p_hitBox)
    {
        base.OnDidDamage(p_hitBox);
    }
}
