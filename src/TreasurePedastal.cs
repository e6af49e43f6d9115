/*
 * Runs a pedestal that owns a Treasure and a TreasureDoor and initializes both during its own
 * initialize. setTreasure activates the pedestal and shows the given treasure; removeTreasure and
 * vanish deactivate it. While it is active, a grounded player entering the trigger selects the
 * nearer of two player pivots, and the pedestal reports itself to the game controller. disable
 * starts a 1 s timer that update counts down before clearing m_disabled.
 */
using GameDataEditor;
using UnityEngine;

public class TreasurePedastal : Entity
{
    [Header("Treasure Properties")]
    [SerializeField] protected Treasure m_treasure;
    [SerializeField] protected Transform m_pedastal;
    [SerializeField] protected TreasureDoor m_treasureDoor;

    /// <summary>
    /// Cleared by update once m_disabledTimer reaches m_disabledTime.
    /// </summary>
    protected bool m_disabled = false;
    protected float m_disabledTimer = 0.0f;
    protected float m_disabledTime = 0.0f;

    public Transform m_playerPivotRight;
    public Transform m_playerPivotLeft;

    /// <summary>
    /// Set to whichever pivot was nearer the player on the last grounded contact.
    /// </summary>
    public Transform m_selectedPlayerPivot;

    public Treasure treasure
    {
        get { return m_treasure; }
    }

    public TreasureDoor treasureDoor
    {
        get { return m_treasureDoor; }
    }

    public override void initialize()
    {
        base.initialize();

        m_treasure.initialize();
        m_treasureDoor.initialize();

        m_animator.Play("idle");
    }

    public void setTreasure(GDETreasureData p_treasure)
    {
        m_active = true;
        m_animator.Play("idle");
        m_treasure.gameObject.SetActive(true);

        m_treasure.setTreasure(p_treasure);
    }

    public void disable()
    {
        m_disabled = true;
        m_disabledTime = 1.0f;
        m_disabledTimer = 0.0f;
    }

    public void removeTreasure()
    {
        m_active = false;
        m_treasure.gameObject.SetActive(false);
    }

    public void vanish()
    {
        m_active = false;
        m_animator.Play("vanish");
        m_treasure.vanish();
    }

    /// <summary>
    /// Does not call the base update, so the disable timer is the only per-frame work.
    /// </summary>
    public override void update(float p_deltaTime)
    {
        if (m_disabled)
        {
            m_disabledTimer += p_deltaTime;
            if (m_disabledTimer >= m_disabledTime)
            {
                m_disabled = false;
            }
        }
    }

    protected override void createShadow() { }
    public override void updateShadow(float p_deltaTime) { }

    public override void triggerEnter(Collider2D p_other)
    {
        if (!m_active)
        {
            return;
        }

        Player p = p_other.transform.GetComponentInParent<Player>();
        if(p != null)
        {
            if(p.character.Grounded)
            {
                float dr = Vector2.Distance(p.position, m_playerPivotRight.position);
                float dl = Vector2.Distance(p.position, m_playerPivotLeft.position);

                // Ties go to the left pivot, because the right one is chosen only when the left is
                // strictly farther away.
                if(dl > dr)
                {
                    m_selectedPlayerPivot = m_playerPivotRight;
                }
                else
                {
                    m_selectedPlayerPivot = m_playerPivotLeft;
                }

                m_gameController.setCurrentPedastal(this);
            }
        }
    }
}
