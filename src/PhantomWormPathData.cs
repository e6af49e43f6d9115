/*
 * Holds one worm path: a start point, waypoints, a direction and a speed. shootPoints starts empty
 * for callers to fill, and the waypoint list is stored by reference, not copied.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhantomWormPathData
{
    public Vector2 startPosition;
    public List<Vector3> wayPoints;
    public Vector2 direction;
    public float speed;
    public List<int> shootPoints;

    public PhantomWormPathData(Vector2 p_startPosition, List<Vector3> p_wayPoints, Vector2 p_direction, float p_speed)
    {
        startPosition = p_startPosition;
        wayPoints = p_wayPoints;
        direction = p_direction;
        speed = p_speed;
        shootPoints = new List<int>();
    }
}
