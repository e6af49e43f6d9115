/// <summary>
/// Wraps one int array as a pattern; the array is a reference, so copies of the struct share the
/// same array.
/// </summary>
public struct RainSkullPattern {
    public int[] pattern;
}
