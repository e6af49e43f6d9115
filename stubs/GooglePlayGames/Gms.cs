// Stand-in for the Google Play services (Com.Google.Android.Gms) wrapper types named by the plug-in files in src (signatures only).
namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>The connection to Google Play services.</summary>
    public class GoogleApiClient
    {
    }

    /// <summary>A call's result that is still to come.</summary>
    public class PendingResult<R>
    {
    }

    /// <summary>The status of a finished call.</summary>
    public class Status
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>The player's statistics as the Java API gives them.</summary>
    public interface PlayerStats
    {
    }

    /// <summary>The result of loading the player's statistics.</summary>
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
