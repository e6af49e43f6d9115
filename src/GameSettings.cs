using System.Collections.Generic;
using GameDataEditor;

/// <summary>
/// The rooms in the order a run visits them, indexed as GameState.currentRoomIndex: each room of
/// the main run is followed by the treasure room, and the challenge rooms come after the last
/// one. roomCanBePlayed says, index for index, which rooms the level select offers.
/// </summary>
public static class GameSettings
{
    public static List<string> roomOrder = new List<string>()
    {
        GDEItemKeys.Room_HauntedRoom,
        GDEItemKeys.Room_TreasureRoom,
        GDEItemKeys.Room_HellRoom,
        GDEItemKeys.Room_TreasureRoom,
        GDEItemKeys.Room_UndeadRoom,
        GDEItemKeys.Room_TreasureRoom,
        GDEItemKeys.Room_GooeyRoom,
        GDEItemKeys.Room_TreasureRoom,
        GDEItemKeys.Room_PumpkinRoom,
        GDEItemKeys.Room_TreasureRoom,
        GDEItemKeys.Room_EvilRoom,
        GDEItemKeys.Room_HallsOfSorrowCC,
        GDEItemKeys.Room_EmberCellarCC,
        GDEItemKeys.Room_UndeadLibraryCC,
        GDEItemKeys.Room_BotanicalBallroomCC,
        GDEItemKeys.Room_DinetteOfDoomCC,
        GDEItemKeys.Room_ShudderShadeStudyCC,
    };

    /// <summary>
    /// The six rooms of the main run; the treasure room and the challenge rooms are not picked
    /// from the level select.
    /// </summary>
    public static bool[] roomCanBePlayed = new bool[]
    {
        true, false, true, false, true, false, true, false, true, false, true,
        false, false, false, false, false, false,
    };
}
