/*
 * Spawns a ring of orb prefabs around this object and spins them every frame in one of three
 * planes, chosen by movementType. A 3D circle is faked in 2D: the orbs are placed by x and y, and
 * their depth becomes a sprite sorting order offset from characterSortingOrder. Start and Update
 * dispatch on the same movementType, so the orb list built in Start is the one Update moves. Keys
 * also toggle GameTime pause and adjust its time scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestMovement : MonoBehaviour
{
    public enum MovementType { XY, YZ, XZ }

    public MovementType movementType;
    public int orbs;
    public Transform orbPrefab;
    public int characterSortingOrder;

    public float speed;
    public float radius;

    private List<Transform> m_orbs;

    void Start()
    {
        switch (movementType)
        {
            case MovementType.XY: Setup3DMovementXY(); break;
            case MovementType.YZ: Setup3DMovementYZ(); break;
            case MovementType.XZ: Setup3DMovementXZ(); break;
        }
    }

    void Update()
    {
        switch (movementType)
        {
            case MovementType.XY: Orb3DMovementXY(); break;
            case MovementType.YZ: Orb3DMovementYZ(); break;
            case MovementType.XZ: Orb3DMovementXZ(); break;
        }

        // P toggles the shared GameTime pause. The arrow keys change timeScale by 0.1 per press,
        // with no bounds applied here.
        if (Input.GetKeyDown(KeyCode.P))
        {
            GameTime.paused = !GameTime.paused;
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {            
            GameTime.timeScale += 0.1f;
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            GameTime.timeScale -= 0.1f;
        }
    }

    #region XZ

    void Setup3DMovementXZ()
    {
        m_orbs = new List<Transform>();

        for (int i = 0; i < orbs; i++)
        {
            // get point
            int a = (360 / orbs) * i;
            // Spacing uses integer division: 4 orbs sit at 0, 90, 180 and 270, while 7 orbs step
            // by 51 and stop at 306, leaving a wider gap. With 0 orbs the loop body never runs, so
            // no division happens.
            Vector3 spawnLocation = GetCirclePointXZ(transform.position, radius, a);

            // spawn
            Transform orb = Instantiate(orbPrefab);
            orb.position = spawnLocation;

            m_orbs.Add(orb);
        }
    }

    void Orb3DMovementXZ()
    {
        Vector3 playerPosition = transform.position;

        for (int i = 0; i < orbs; i++)
        {
            float a = (360 / orbs) * i;

            Transform orb = m_orbs[i];

            // The angle advances by speed degrees per second of GameTime and is rounded to whole
            // degrees before the point is computed.
            Vector3 newPosition = GetCirclePointXZ(playerPosition, radius, Mathf.RoundToInt(a + GameTime.time * speed));

            // A small bob with amplitude 0.1 is added on top of the circle height.
            newPosition.y += Mathf.Sin(a + GameTime.time * 4.0f)*0.1f;

            // Only x and y are placed. Depth goes into the sort order, so nearer orbs with larger
            // z draw on top: with centre z 0 and radius 2, the orb at angle 0 has z = 2 and order
            // +2, while the one at 180 has -2.
            orb.position = new Vector2(newPosition.x, newPosition.y);
            SpriteRenderer orbSpriteRend = orb.GetComponent<SpriteRenderer>();
            orbSpriteRend.sortingOrder = characterSortingOrder + Mathf.RoundToInt(newPosition.z);
        }
    }

    // The XZ Circle portion
    Vector3 GetCirclePointXZ(Vector3 center, float radius, int a)
    {
        float angleInDegrees = a;

        Vector3 pos;
        // Angle 0 points along +z and 90 along +x, because x uses sine and z uses cosine.
        pos.x = center.x + radius * Mathf.Sin(angleInDegrees * Mathf.Deg2Rad);
        pos.y = center.y;
        pos.z = center.z + radius * Mathf.Cos(angleInDegrees * Mathf.Deg2Rad);
        return pos;
    }

    #endregion XZ


    #region YZ

    void Setup3DMovementYZ()
    {
        m_orbs = new List<Transform>();

        for (int i = 0; i < orbs; i++)
        {
            // get point
            int a = (360 / orbs) * i;
            Vector3 spawnLocation = GetCirclePointYZ(transform.position, radius, a);

            // spawn
            Transform orb = Instantiate(orbPrefab);
            orb.position = spawnLocation;

            m_orbs.Add(orb);
        }
    }

    void Orb3DMovementYZ()
    {
        Vector3 playerPosition = transform.position;

        for (int i = 0; i < orbs; i++)
        {
            float a = (360 / orbs) * i;

            Transform orb = m_orbs[i];

            Vector3 newPosition = GetCirclePointYZ(playerPosition, radius, Mathf.RoundToInt(a + GameTime.time * speed));

            // In this mode the bob is added to x instead of y.
            newPosition.x += Mathf.Sin(a + GameTime.time * 4.0f)*0.1f;

            orb.position = new Vector2(newPosition.x, newPosition.y);
            SpriteRenderer orbSpriteRend = orb.GetComponent<SpriteRenderer>();
            orbSpriteRend.sortingOrder = characterSortingOrder + Mathf.RoundToInt(newPosition.z);
        }
    }

    // The YZ Circle portion
    Vector3 GetCirclePointYZ(Vector3 center, float radius, int a)
    {
        float angleInDegrees = a;

        Vector3 pos;
        pos.x = center.x;
        // Here the circle stands in the YZ plane, with angle 0 at +z and 90 at +y.
        pos.y = center.y + radius * Mathf.Sin(angleInDegrees * Mathf.Deg2Rad);
        pos.z = center.z + radius * Mathf.Cos(angleInDegrees * Mathf.Deg2Rad);
        return pos;
    }

    #endregion YZ


    #region XY

    void Setup3DMovementXY()
    {
        m_orbs = new List<Transform>();

        for (int i = 0; i < orbs; i++)
        {
            // get point
            int a = (360 / orbs) * i;
            Vector3 spawnLocation = GetCirclePointXY(transform.position, radius, a);

            // spawn
            Transform orb = Instantiate(orbPrefab);
            orb.position = spawnLocation;

            m_orbs.Add(orb);
        }
    }

    void Orb3DMovementXY()
    {
        Vector3 playerPosition = transform.position;

        for (int i = 0; i < orbs; i++)
        {
            float a = (360 / orbs) * i;

            Transform orb = m_orbs[i];

            Vector3 newPosition = GetCirclePointXY(playerPosition, radius, Mathf.RoundToInt(a + GameTime.time * speed));

            // XY mode keeps z fixed at the centre's z, so every orb gets the same sort order.
            orb.position = newPosition;
            SpriteRenderer orbSpriteRend = orb.GetComponent<SpriteRenderer>();
            orbSpriteRend.sortingOrder = characterSortingOrder + Mathf.RoundToInt(newPosition.z);
        }
    }

    // The XY Circle portion
    Vector3 GetCirclePointXY(Vector3 center, float radius, int a)
    {
        float angleInDegrees = a;

        Vector3 pos;
        pos.x = center.x + radius * Mathf.Sin(angleInDegrees * Mathf.Deg2Rad);
        // Angle 0 is straight up (+y), and growing angles turn toward +x.
        pos.y = center.y + radius * Mathf.Cos(angleInDegrees * Mathf.Deg2Rad);
        pos.z = center.z;
        return pos;
    }

    #endregion XY
}
