/*
 * Serializable payload for one hit, passed from Damager through HitBox to Health.
 */
using System;
using UnityEngine;

[Serializable]
public class DamageInfo
{
    public string id;
    public int amount;
    public bool floorHazard;
    public DamageType type;
}
