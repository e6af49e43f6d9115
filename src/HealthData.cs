using UnityEngine;

/// <summary>
/// Value type: assigning copies all three ints, so changes to a copy don't reach the source.
/// </summary>
public struct HealthData {
    //amount of health radians the rendering and underlying mechanism show
    public int currentHealth;
    public int currentArmor;
    //amount of heart radians total when size is maximum
    public int maxHealth;
}
