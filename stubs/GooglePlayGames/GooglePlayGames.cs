// Stand-in for Google Play Games plug-in types named by the plug-in files in src (signatures only; nothing calls them).
namespace GooglePlayGames
{
    /// <summary>Gives the player's sign-in tokens.</summary>
    public interface TokenClient
    {
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>The settings the Play Games client is built with.</summary>
    public struct PlayGamesClientConfiguration
    {
    }

    /// <summary>The status codes of Play Games calls.</summary>
    public enum CommonStatusCodes
    {
    }

    /// <summary>The player's statistics (sessions, spending and the like).</summary>
    public class PlayerStats
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    /// <summary>The native client's platform settings.</summary>
    public class PlatformConfiguration
    {
    }
}
