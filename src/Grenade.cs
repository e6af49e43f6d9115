/*
 * Drives a thrown grenade by physics. Its collider stays a trigger while rising through open space
 * and turns solid when falling or when a solid layer lies just ahead. Once the body nearly stops,
 * it explodes: the explosion animation ends in destroy, and after 0.3 s a flame pillar spawns on
 * its floor and the damager switches on. initialize subscribes to the HUD pause and unpause events
 * and destroy unsubscribes; in between, pausing freezes the body, the animation and the pending
 * pillar callback.
 */
using DG.Tweening;
using UnityEngine;

public class Grenade : Projectile
{
    public Rigidbody2D m_body;
    public LayerMask m_passThroughLayer;
    public LayerMask m_solidLayers;
    public GameObject m_flamePillar;
    public float m_pillarDuration;

    private Vector2 m_velocity;
    private bool m_exploding;

    private RaycastHit2D[] m_hits;
    private Tween m_spawnPillarCallback;

    public override void initialize()
    {
        base.initialize();

        // The damager stays off until the pillar spawns, so a grenade in flight deals no damage.
        m_damager.gameObject.SetActive(false);

        m_gameHud.pauseAction += OnPause;
        m_gameHud.unpauseAction += OnUnPause;
        m_exploding = false;
        m_body.GetComponent<Collider2D>().isTrigger = true;
        m_animator.Play("idle");
    }

    public override void destroy()
    {
        m_gameHud.pauseAction -= OnPause;
        m_gameHud.unpauseAction -= OnUnPause;
        base.destroy();
    }

    public override void shootBody(float p_force, Vector2 p_direction)
    {
        base.shootBody(p_force, p_direction);
        // Projectile.shootBody is empty, so all motion comes from this impulse.
        m_body.AddForce(p_direction * p_force, ForceMode2D.Impulse);
    }

    public override void update(float p_deltaTime)
    {
        base.update(p_deltaTime);

        // If body is moving
        if (m_body.velocity.magnitude > 0.1f)
        {
            // A body moving level or downward is solid so it lands on platforms. A rising body
            // uses a 0.1-radius circle cast over 0.25 units along its velocity, and stays a
            // trigger to pass up through platforms unless a solid layer is hit.
            if (m_body.velocity.y <= 0f)
            {
                m_body.GetComponent<Collider2D>().isTrigger = false;
            }
            else
            {
                RaycastHit2D hit = Physics2D.CircleCast(position, 0.1f, m_body.velocity.normalized, 0.25f, m_solidLayers);

                if (hit.collider)
                {
                    m_body.GetComponent<Collider2D>().isTrigger = false;
                }
                else
                {
                    m_body.GetComponent<Collider2D>().isTrigger = true;
                }
            }
            // Check if rigidbody will hit solid or pass through
        }
        else if (!m_body.isKinematic && !m_exploding)
        {
            m_body.GetComponent<Collider2D>().isTrigger = false;
            explode();
        }
    }

    private void explode()
    {
        m_exploding = true;
        AudioController.Play("GhostWorm-BodyDeath", 0.5f, 0f, 0f);

        m_animator.PlayWithCallBack("explosion", destroy);

        // Spawn flame pillar
        m_spawnPillarCallback = DOVirtual.DelayedCall(0.3f, () =>
        {
            FlamePillar pillar = m_gameController.currentRoom.spawnUsingPrefabName<FlamePillar>(m_flamePillar.name, true);
            // The pillar takes the grenade's x and the floor line the room gives for the grenade's
            // floor.
            pillar.position = new Vector2(position.x, m_gameController.currentRoom.getFloorYPos(this.getFloor()));
            pillar.m_timeUntilDespawn = m_pillarDuration;
            pillar.activate();
            m_damager.gameObject.SetActive(true);
        }, true);
    }

    void OnPause()
    {
        // Velocity is saved before it is zeroed so OnUnPause can restore it. Making the body
        // kinematic stops gravity and forces in the meantime.
        m_velocity = m_body.velocity;
        m_body.isKinematic = true;
        m_body.velocity = Vector2.zero;
        m_animator.m_paused = true;
        if (m_spawnPillarCallback != null)
        {
            m_spawnPillarCallback.timeScale = 0;
        }
    }

    void OnUnPause()
    {
        m_body.isKinematic = false;
        m_body.velocity = m_velocity;
        m_animator.m_paused = false;
        if (m_spawnPillarCallback != null)
        {
            m_spawnPillarCallback.timeScale = 1;
        }
    }
}
