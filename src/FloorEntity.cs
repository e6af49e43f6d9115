/*
 * Collects every FloorSegmentEntity child, inactive ones included, and initializes each one while
 * keeping its collider. It then offers group operations on the segments: picking a random one with
 * optional exclusions, retracting or solidifying them two at a time on a coroutine, and switching
 * their layer. The floor height and the reported layer come from the first segment, so at least
 * one segment child must exist when initialize runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloorEntity : Entity
{
    // Y position of floor side of platform
    protected float m_floorHeight;

    protected FloorSegmentEntity[] m_floorSegments;
    protected List<Collider2D> m_floorColliders;

    public float floorHeight { get { return m_floorHeight; } }

    public List<Collider2D> floorColliders { get { return m_floorColliders; } }

    public FloorSegmentEntity[] floors { get { return m_floorSegments; } }

    public override void initialize()
    {
        base.initialize();

        m_floorSegments = GetComponentsInChildren<FloorSegmentEntity>(true);
        m_floorColliders = new List<Collider2D>();

        for (int i = 0; i < m_floorSegments.Length; i++)
        {
            m_floorSegments[i].initialize();
            m_floorColliders.Add(m_floorSegments[i].collider2D);
        }

        // The floor height is the first segment's y plus 0.125, so a segment at y -2 gives -1.875.
        m_floorHeight = m_floorSegments[0].position.y + 0.125f;
    }

    public FloorSegmentEntity getRandomFloorSegment(List<FloorSegmentEntity> excludes = null)
    {
        if (excludes != null && excludes.Count > 0)
        {
            List<FloorSegmentEntity> lSegments = new List<FloorSegmentEntity>(m_floorSegments);
            for (int i = 0; i < excludes.Count; i++)
            {
                lSegments.Remove(excludes[i]);
            }

            // The integer Random.Range excludes its upper bound, so any remaining segment can be
            // returned.
            return lSegments[Random.Range(0, lSegments.Count)];
        }
        else
        {
            return m_floorSegments[Random.Range(0, m_floorSegments.Length)];
        }
    }

    public void retractFloor()
    {
        StartCoroutine(retractFloorSequence());
    }

    public IEnumerator retractFloorSequence()
    {
        // Segments are handled in pairs, half a second apart, and the i + 1 access needs an even
        // segment count. Six segments give three pairs, and the coroutine ends 1.5 s after it
        // starts.
        for (int i = 0; i < m_floorSegments.Length; i += 2)
        {
            m_floorSegments[i].retract();
            m_floorSegments[i + 1].retract();
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void solidifyFloors()
    {
        StartCoroutine(solidifyFloorSequence());
    }

    public IEnumerator solidifyFloorSequence()
    {
        for (int i = 0; i < m_floorSegments.Length; i += 2)
        {
            m_floorSegments[i].solidify();
            m_floorSegments[i + 1].solidify();
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void changeFloorLayer(LayerMask p_layer)
    {
        for (int i = 0; i < m_floorSegments.Length; i++)
        {
            m_floorSegments[i].changeLayer(p_layer);
        }
    }

    /// <summary>
    /// changeFloorLayer sets every segment alike, so after it runs the first segment's layer stands
    /// for all of them.
    /// </summary>
    public LayerMask getFloorLayer()
    {
        return m_floorSegments[0].gameObject.layer;
    }

    protected override void createShadow()
    {
    }
}
