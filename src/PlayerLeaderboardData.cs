/*
 * Static table of leaderboards, each pairing a display name with a room key, and lookup by room.
 * The room entries share one static list, so any rank or time written to them is seen by every
 * caller.
 */
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

public static class PlayerLeaderboardData
{
    /// <summary>
    /// Returns the first entry whose room matches, or null if none does. The last entry has a null
    /// room, so passing null returns it.
    /// </summary>
    public static LeaderboardData getLeaderboardByRoom(string p_roomName)
    {
        return leaderboards.Find(x => x.room == p_roomName);
    }

    public static List<LeaderboardData> leaderboards = new List<LeaderboardData>()
    {
        new LeaderboardData() { name = "Halls of Sorrow: Fastest Clear Time", room = GDEItemKeys.Room_HauntedRoom },
        new LeaderboardData() { name = "Ember Cellar: Fastest Clear Time", room = GDEItemKeys.Room_HellRoom },
        new LeaderboardData() { name = "Undead Library: Fastest Clear Time", room = GDEItemKeys.Room_UndeadRoom },
        new LeaderboardData() { name = "Dinette of Doom: Fastest Clear Time", room = GDEItemKeys.Room_GooeyRoom },
        new LeaderboardData() { name = "Botanical Ballroom: Fastest Clear Time", room = GDEItemKeys.Room_PumpkinRoom },
        new LeaderboardData() { name = "Shudder Shade Study: Fastest Clear Time", room = GDEItemKeys.Room_EvilRoom },
        new LeaderboardData() { name = "Normal Mode: Fastest Clear Time" }
    };
}

/// <summary>
/// One leaderboard row; rank and time start at zero.
/// </summary>
public class LeaderboardData
{
    public string name;
    public string room;
    public int rank;
    public long time;
}
