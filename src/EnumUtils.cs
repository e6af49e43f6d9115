using System;

public static class EnumUtils
{
    /// <summary>
    /// The enum value of that name, ignoring case, such as a damage type named in the game data.
    /// </summary>
    public static T Parse<T>(string p_value) where T : struct, Enum
    {
        return (T)Enum.Parse(typeof(T), p_value, true);
    }
}
