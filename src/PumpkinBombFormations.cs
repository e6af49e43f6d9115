/*
 * Holds public lists of bottom-right and bottom-left formation transforms and returns one at
 * random; each list must be non-empty when drawn from.
 */
using System.Collections.Generic;
using UnityEngine;

public class PumpkinBombFormations : MonoBehaviour
{
    public List<Transform> m_bottomRightFormations;
    public List<Transform> m_bottomLeftFormations;

    public Transform getRandomRight()
    {
        return m_bottomRightFormations[Random.Range(0, m_bottomRightFormations.Count)];
    }

    public Transform getRandomLeft()
    {
        return m_bottomLeftFormations[Random.Range(0, m_bottomLeftFormations.Count)];
    }
}
