using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers used all over the game: showing and hiding components, their RectTransforms,
/// loading sprites and prefabs from Resources, circle maths and shuffling.
/// </summary>
public static class Utils
{
    #region Components
    /// <summary>
    /// Shows or hides the component's whole GameObject.
    /// </summary>
    public static void setActive(this Component p_component, bool p_active)
    {
        p_component.gameObject.SetActive(p_active);
    }

    public static bool isActive(this Component p_component)
    {
        return p_component.gameObject.activeSelf;
    }

    /// <summary>
    /// The component's RectTransform; null when its object has a plain Transform.
    /// </summary>
    public static RectTransform getRect(this Component p_component)
    {
        return p_component.transform as RectTransform;
    }

    public static RectTransform getRect(this GameObject p_gameObject)
    {
        return p_gameObject.transform as RectTransform;
    }

    /// <summary>
    /// The target's RectTransform, for use inside a screen as this.getRect(target).
    /// </summary>
    public static RectTransform getRect(this Component p_self, Component p_target)
    {
        return getRect(p_target);
    }

    public static RectTransform getRect(this Component p_self, GameObject p_target)
    {
        return getRect(p_target);
    }
    #endregion

    #region Resources
    /// <summary>
    /// The sprite at a Resources path, such as the icon paths of the game data.
    /// </summary>
    public static Sprite ToSprite(this string p_resourcePath)
    {
        return Resources.Load<Sprite>(p_resourcePath);
    }

    /// <summary>
    /// A sprite showing the whole texture, pivot in the middle.
    /// </summary>
    public static Sprite ToSprite(this Texture2D p_texture)
    {
        return Sprite.Create(p_texture, new Rect(0f, 0f, p_texture.width, p_texture.height), new Vector2(0.5f, 0.5f));
    }

    public static GameObject ToPrefab(string p_resourcePath)
    {
        return Resources.Load<GameObject>(p_resourcePath);
    }
    #endregion

    #region Maths
    /// <summary>
    /// The angle in degrees of point p_index of p_count spread evenly around a circle: 4 points
    /// give 0, 90, 180 and 270.
    /// </summary>
    public static float GetCircleAngle(int p_count, int p_index)
    {
        return p_count > 0 ? 360f / p_count * p_index : 0f;
    }

    /// <summary>
    /// The point at p_angle degrees on the circle around p_center, counter-clockwise from the
    /// right.
    /// </summary>
    public static Vector2 GetCirclePointXY(Vector2 p_center, float p_radius, float p_angle)
    {
        float radians = p_angle * Mathf.Deg2Rad;
        return new Vector2(p_center.x + p_radius * Mathf.Cos(radians), p_center.y + p_radius * Mathf.Sin(radians));
    }

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates), every order equally likely.
    /// </summary>
    public static void Shuffle<T>(List<T> p_list)
    {
        for (int i = p_list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T item = p_list[i];
            p_list[i] = p_list[j];
            p_list[j] = item;
        }
    }
    #endregion
}
