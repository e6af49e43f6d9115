using UnityEngine;

namespace GameDataEditor
{
/// <summary>
/// One pickup of the Pickup schema: the amount it gives and its prefab.
/// </summary>
public class GDEPickupData : IGDEData
{
    public GDEPickupData(string key) : base(key) { }

    public int value { get { return getInt("value"); } }
    public GameObject prefab { get { return getGameObject("prefab"); } }
}
}
