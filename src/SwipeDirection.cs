/*
 * Integer swipe-direction codes that the input controllers compare against, plus a lookup from a
 * code to its unit Vector2.
 */
using UnityEngine;
using System;

public static class SwipeDirection {

    public const int ZERO = 0;
    public const int TAP = 1;
    public const int UP = 2;
    public const int DOWN = 4;
    public const int LEFT = 8;
    public const int RIGHT = 16;

    /// <summary>
    /// Matches exact values only, so ZERO, TAP or a combined code such as UP|LEFT (10) gives
    /// Vector2.zero.
    /// </summary>
    public static Vector2 getDirection(int p_swipeDirection)
    {
        if (p_swipeDirection.Equals(SwipeDirection.UP))
        {
            return Vector2.up;
        }
        else if (p_swipeDirection.Equals(SwipeDirection.DOWN))
        {
            return Vector2.down;
        }
        else if (p_swipeDirection.Equals(SwipeDirection.LEFT))
        {
            return Vector2.left;
        }
        else if (p_swipeDirection.Equals(SwipeDirection.RIGHT))
        {
            return Vector2.right;
        }
        else
        {
            return Vector2.zero;
        }
    }
}
