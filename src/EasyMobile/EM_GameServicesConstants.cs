namespace EasyMobile
{
    /// <summary>
    /// Gives display names for achievements and leaderboards as constants, one field per entry,
    /// each holding the readable title rather than a code. Values keep spaces, capitals and
    /// punctuation, so any lookup that uses them must match the text exactly. Only the
    /// fastest-clear-time leaderboards appear here, one for each area.
    /// </summary>
    public static class EM_GameServicesConstants
    {
        /// <summary>
        /// Field names turn each space into an underscore and drop other punctuation; the value,
        /// not the field name, is the text to compare against.
        /// </summary>
        public const string Achievement_Curse_Breaker = "Curse Breaker";
        public const string Achievement_Ultimate_Power = "Ultimate Power";
        public const string Achievement_Sovereign_of_Souls = "Sovereign of Souls";
        public const string Achievement_Flame_Snuffer = "Flame Snuffer";
        public const string Achievement_History_of_the_Mansion = "History of the Mansion";
        public const string Achievement_Flashlight_Tinkerer = "Flashlight Tinkerer";
        public const string Achievement_Ghost_Exterminator = "Ghost Exterminator";
        public const string Achievement_Curse_Captor = "Curse Captor";
        public const string Achievement_The_Tale_of_Olly = "The Tale of Olly";
        public const string Achievement_Survivor = "Survivor";
        public const string Achievement_Bug_Crusher = "Bug Crusher";
        /// <summary>
        /// Leaderboard titles take the form Area: Fastest Clear Time, with a colon and a space
        /// after the area; for example, Dinette of Doom becomes Dinette of Doom: Fastest Clear
        /// Time.
        /// </summary>
        public const string Leaderboard_Dinette_of_Doom_Fastest_Clear_Time = "Dinette of Doom: Fastest Clear Time";
        public const string Achievement_Charm_Collector = "Charm Collector";
        public const string Achievement_Ghost_Assassin = "Ghost Assassin";
        public const string Achievement_Ghost_Slayer = "Ghost Slayer";
        public const string Achievement_Combo_Pro = "Combo Pro";
        public const string Leaderboard_Halls_of_Sorrow_Fastest_Clear_Time = "Halls of Sorrow: Fastest Clear Time";
        /// <summary>
        /// The hyphen in Sugar-Rushed is part of the value but not of the field name, so comparing
        /// against a name built from the identifier would fail.
        /// </summary>
        public const string Achievement_SugarRushed = "Sugar-Rushed";
        public const string Achievement_Soul_Queen = "Soul Queen";
        public const string Leaderboard_Ember_Cellar_Fastest_Clear_Time = "Ember Cellar: Fastest Clear Time";
        public const string Achievement_Inner_Strength = "Inner Strength";
        public const string Achievement_Candy_Connoisseur = "Candy Connoisseur";
        public const string Achievement_Combo_Seeker = "Combo Seeker";
        public const string Achievement_Combo_Kid = "Combo Kid";
        public const string Achievement_Eternal_Blasphemy = "Eternal Blasphemy";
        public const string Achievement_Super_Strength = "Super Strength";
        public const string Achievement_Challenge_Master = "Challenge Master";
        public const string Achievement_Challenge_Crusher = "Challenge Crusher";
        public const string Achievement_Imposter_King_Toppler = "Imposter King Toppler";
        public const string Achievement_Trinket_Tycoon = "Trinket Tycoon";
        public const string Leaderboard_Botanical_Ballroom_Fastest_Clear_Time = "Botanical Ballroom: Fastest Clear Time";
        public const string Leaderboard_Undead_Library_Fastest_Clear_Time = "Undead Library: Fastest Clear Time";
        public const string Achievement_Soul_Reaper = "Soul Reaper";
        public const string Achievement_Charm_Lover = "Charm Lover";
        public const string Achievement_Lord_of_Light = "Lord of Light";
        public const string Achievement_Collector_of_Oddities = "Collector of Oddities";
        public const string Leaderboard_Shudder_Shade_Study_Fastest_Clear_Time = "Shudder Shade Study: Fastest Clear Time";
        public const string Achievement_Challenge_Seeker = "Challenge Seeker";
        public const string Achievement_Necro_Exorcist = "Necro Exorcist";
        /// <summary>
        /// The apostrophe in Hunter's is kept in the value and dropped from the field name.
        /// </summary>
        public const string Achievement_Hunters_Society_Recruit = "Hunter's Society Recruit";
        public const string Leaderboard_Normal_Mode_Fastest_Clear_Time = "Normal Mode: Fastest Clear Time";
        public const string Achievement_Ghost_Buster = "Ghost Buster";
        public const string Achievement_Pumpkin_Smasher = "Pumpkin Smasher";
        public const string Achievement_Combo_Master = "Combo Master";
        public const string Achievement_Flashlight_Collector = "Flashlight Collector";
    }
}
