/*
 * Releases a set number of spirit formations one after another from the top of the screen, each
 * picked at random from an idle pool. The next formation starts once the previous one's top has
 * dropped 1.5 units below the top edge. Formations that report they have stopped are moved back to
 * the top, hidden and returned to the pool. Movement ends when no formation is still moving.
 */
using System.Collections.Generic;
using UnityEngine;

public class NecroSpiritMaster : Entity
{
    private bool m_move;
    private float m_speed;
    private Vector2 m_direction;
    private int m_formationCount;

    private NecroSpiritFormation m_lastFormation;
    private NecroSpiritFormation[] m_formations;
    private List<NecroSpiritFormation> m_nonMovingFormations;
    private List<NecroSpiritFormation> m_movingFormations;
    private float m_minHeight;

    public bool moving
    {
        get
        {
            return m_move;
        }
    }

    public override void initialize()
    {
        base.initialize();

        this.position = Vector2.zero;

        m_nonMovingFormations = new List<NecroSpiritFormation>();
        m_movingFormations = new List<NecroSpiritFormation>();

        // Each formation is parked at the top centre and initialized there, so its height is
        // measured from that spot; it is then hidden and put in the idle pool.
        m_formations = GetComponentsInChildren<NecroSpiritFormation>(true);

        for (int i = 0; i < m_formations.Length; i++)
        {
            m_formations[i].position = new Vector2(0f, m_viewController.screenHeight * 0.5f);
            m_formations[i].initialize();
            m_formations[i].gameObject.SetActive(false);
            m_nonMovingFormations.Add(m_formations[i]);
        }

        // The threshold for launching the next formation sits 1.5 units below the top edge.
        m_minHeight = m_viewController.screenHeight * 0.5f - 1.5f; ;
    }

    public void startMove(int p_formations, float p_speed, Vector2 p_direction)
    {
        m_move = true;
        m_formationCount = p_formations;
        m_speed = p_speed;
        m_direction = p_direction;

        // Launches the first formation at once, so p_formations of 3 gives one now and two more
        // later from update.
        startMovingRandomFormation();
    }

    public override void update(float p_deltaTime)
    {
        if (m_move)
        {
            if (m_formationCount > 0)
            {
                // Compares the top of the latest formation, its y plus its height, with the
                // threshold.
                if (m_lastFormation.position.y + m_lastFormation.height <= m_minHeight)
                {
                    startMovingRandomFormation();
                }
            }

            // Iterates backwards so RemoveAt does not skip the next entry.
            for (int i = m_movingFormations.Count - 1; i > -1; i--)
            {
                NecroSpiritFormation l_formation = m_movingFormations[i];

                if (!l_formation.moving)
                {
                    m_movingFormations.RemoveAt(i);
                    l_formation.position = new Vector2(0f, m_viewController.screenHeight * 0.5f);
                    l_formation.gameObject.SetActive(false);
                    m_nonMovingFormations.Add(l_formation);
                }
            }

            if (m_movingFormations.Count <= 0)
            {
                m_move = false;
            }
        }
    }

    private void startMovingRandomFormation()
    {
        int l_startAnimFrom = 0;
        int l_maxAnimFrames = 0;

        if (m_lastFormation)
        {
            // The new formation starts one frame after the previous formation's current frame and
            // wraps at the end; frame 7 of 8 gives 8, which wraps to 0.
            l_startAnimFrom = m_lastFormation.currentAnimFrame + 1;
            l_maxAnimFrames = m_lastFormation.totalAnimFrames;

            if (l_startAnimFrom >= l_maxAnimFrames)
            {
                l_startAnimFrom = 0;
            }
        }

        // Draws from the idle pool, which must hold at least one formation here.
        m_lastFormation = m_nonMovingFormations[Random.Range(0, m_nonMovingFormations.Count)];
        m_nonMovingFormations.Remove(m_lastFormation);
        m_movingFormations.Add(m_lastFormation);
        m_lastFormation.gameObject.SetActive(true);
        m_lastFormation.startMove(m_speed, m_direction, l_startAnimFrom);

        m_formationCount--;
    }

    public void OnPause()
    {
        for (int i = 0; i < m_formations.Length; i++)
        {
            m_formations[i].OnPause();
        }
    }

    public void OnUnPause()
    {
        for (int i = 0; i < m_formations.Length; i++)
        {
            m_formations[i].OnUnPause();
        }
    }
}
