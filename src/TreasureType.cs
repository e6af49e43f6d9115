/// <summary>
/// String keys for the candy and curse treasure kinds; each value equals its field name.
/// </summary>
public static class TreasureType {
    public const string CANDY = "CANDY";
    public const string CURSE = "CURSE";
}
