/// <summary>
/// String keys for the two inventory items, soul and ectoplasm; each value equals its field name.
/// </summary>
public static class InventoryItemId {
    public const string SOUL = "SOUL";
    public const string ECTOPLASM = "ECTOPLASM";
}
