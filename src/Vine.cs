/*
 * Entity whose particle objects are hidden in initialize until spawnParticles shows every one.
 * playExitEffect spawns a copy of the exit effect at a given spot and x scale and destroys it
 * after 42 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Vine : Entity {

    public Collider2D m_collider;
    public List<Transform> m_particles;
    public GameObject m_exitEffect;

    public override void initialize() {
        base.initialize();

        for (int i = 0; i < m_particles.Count; i++) {
            m_particles[i].gameObject.SetActive(false);
        }

        m_animator.Play("idle");
    }

    public void spawnParticles() {
        for (int i = 0; i < m_particles.Count; i++) {
            m_particles[i].gameObject.SetActive(true);
        }
    }

    public void playExitEffect(Vector2 p_position, float p_scaleX) {
        GameObject effect = Instantiate(m_exitEffect);
        effect.transform.position = p_position;
        effect.transform.localScale = new Vector3(p_scaleX, 1f, 1f);

        Destroy(effect, 42f);
    }

    /// <summary>
    /// The empty override means no shadow is created for the vine.
    /// </summary>
    protected override void createShadow() {
    }

    public override void destroy() {
        // base.destroy runs after a 4-second DOTween delay, so the vine stays in place meanwhile.
        DOVirtual.DelayedCall(4f, base.destroy);
    }
}
