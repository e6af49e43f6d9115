/*
 * Checks an Entity's life cycle on bare game objects. Damage arrives through a Damager's trigger
 * message into Health, and a kill fires preDestroyed once and deactivates the entity.
 * fadeOutAndDestroy deactivates it at once and kills it when the fade ends. A short run afterwards
 * lets the entity be destroyed, and Unity's == null then reports it gone.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EntityTests : EngineTest
{
    [Fact]
    public void AnEntityTakesDamageThroughItsHealthAndIsRemovedWhenKilled()
    {
        // Max health 3 against hits of 2: the first hit leaves 1, and the second stops at 0 and
        // kills.
        Entity target = new GameObject("Target", typeof(Health), typeof(HitBox), typeof(BoxCollider2D)).AddComponent<Entity>();
        target.GetComponent<Health>().maxHealth = 3;
        target.GetComponent<HitBox>().team = Team.PLAYER;
        target.initialize();
        Assert.Equal(3, target.health.currentHealth);

        Entity attacker = new GameObject("Attacker", typeof(Damager)).AddComponent<Entity>();
        attacker.initialize();
        attacker.damager.team = Team.ENEMY;
        attacker.damager.damageInfo = new DamageInfo { id = "ghost", amount = 2, type = DamageType.PHYSICAL };

        List<Entity> removed = new List<Entity>();
        target.preDestroyed += removed.Add;
        Collider2D targetCollider = target.GetComponent<Collider2D>();

        // SendMessage calls the damager's trigger handler directly, standing in for a physics
        // contact.
        attacker.damager.SendMessage("OnTriggerEnter2D", targetCollider);
        Assert.Equal(1, target.health.currentHealth);
        Assert.Equal("ghost", target.lastDamage.id);
        Assert.False(target.killed);

        attacker.damager.SendMessage("OnTriggerEnter2D", targetCollider);
        Assert.Equal(0, target.health.currentHealth);
        Assert.True(target.killed);
        Assert.False(target.m_active);
        Assert.Equal(new[] { target }, removed);

        // A dead entity takes no more damage and dies only once.
        Assert.False(target.health.damage(attacker.damager.damageInfo, attacker));
        // A second OnDeath adds nothing to removed, so preDestroyed fires only once.
        target.OnDeath(null);
        Assert.Single(removed);
        Assert.False(attacker.killed);

        run(0.05f);
        Assert.True(target == null);
        Assert.False(attacker == null);
    }

    [Fact]
    public void AFadedOutEntityStopsAtOnceAndGoesWhenTheFadeEnds()
    {
        Entity ghost = new GameObject("Ghost", typeof(SpriteAnimation), typeof(Damager)).AddComponent<Entity>();
        ghost.initialize();
        Assert.NotNull(ghost.shadow);
        List<Entity> removed = new List<Entity>();
        ghost.preDestroyed += removed.Add;

        ghost.fadeOutAndDestroy();
        Assert.False(ghost.m_active);
        Assert.False(ghost.damager.active);
        Assert.False(ghost.killed);

        // Just past the fade time, the entity is killed and fully transparent.
        run(Entity.FADE_OUT_TIME + 0.02f);
        Assert.True(ghost.killed);
        Assert.Equal(0f, ghost.spriteRenderer.color.a);
        Assert.Equal(new[] { ghost }, removed);

        // The EntityController removes it on its next update; with no pool for it, for good.
        run(0.05f);
        Assert.True(ghost == null);
    }
}
