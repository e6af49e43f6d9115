/*
 * Holds a flat table of string identifiers for game data, such as charm and flashlight upgrade
 * levels, player level steps, dialogue lines, login rewards, charms, bestiary entries, pickups,
 * rooms, treasures and hints. Each field is named as a group prefix, an underscore and then its
 * value, so the prefix only sorts the fields and never appears in the string. The class has no
 * methods and no instance state. All values are set by static field initializers before the first
 * read, and every reader in the process shares the same field storage.
 */
using UnityEngine;

namespace GameDataEditor
{
/// <summary>
/// Instances carry nothing, because every member is static, so the class is only ever read through
/// its type name. The fields are static strings rather than const. A read therefore fetches the
/// current field value at run time instead of a value baked in at build time. It also means a field
/// cannot be used as a switch case label or an attribute argument, both of which need constants.
/// Assigning to a field at run time changes it for every later reader.
/// </summary>
public class GDEItemKeys
{
    /// <summary>
    /// Charm upgrade identifiers follow the shape charm name, then _Level_, then a level number.
    /// For example, the base charm value toxicCharm with _Level_ and 1 appended gives
    /// toxicCharm_Level_1. String joining, by any caller that builds one, must reproduce that exact
    /// casing and underscore placement to equal these values. The top level differs by charm:
    /// toxicCharm stops at 3, while others stop at 1, 2 or 4.
    /// </summary>
    public static string CharmUpgrades_toxicCharm_Level_1 = "toxicCharm_Level_1";
    public static string CharmUpgrades_toxicCharm_Level_2 = "toxicCharm_Level_2";
    public static string CharmUpgrades_toxicCharm_Level_3 = "toxicCharm_Level_3";
    public static string CharmUpgrades_ectoCollector_Level_1 = "ectoCollector_Level_1";
    public static string CharmUpgrades_ectoCollector_Level_2 = "ectoCollector_Level_2";
    public static string CharmUpgrades_ectoCollector_Level_3 = "ectoCollector_Level_3";
    public static string CharmUpgrades_undeadCharm_Level_1 = "undeadCharm_Level_1";
    public static string CharmUpgrades_undeadCharm_Level_2 = "undeadCharm_Level_2";
    public static string CharmUpgrades_undeadCharm_Level_3 = "undeadCharm_Level_3";
    public static string CharmUpgrades_devourCharm_Level_1 = "devourCharm_Level_1";
    public static string CharmUpgrades_devourCharm_Level_2 = "devourCharm_Level_2";
    public static string CharmUpgrades_devourCharm_Level_3 = "devourCharm_Level_3";
    /// <summary>
    /// beautyCharm is one of the few charms here with a fourth level, so it has four consecutive
    /// entries, Level_1 through Level_4, not three.
    /// </summary>
    public static string CharmUpgrades_beautyCharm_Level_1 = "beautyCharm_Level_1";
    public static string CharmUpgrades_beautyCharm_Level_2 = "beautyCharm_Level_2";
    public static string CharmUpgrades_beautyCharm_Level_3 = "beautyCharm_Level_3";
    public static string CharmUpgrades_beautyCharm_Level_4 = "beautyCharm_Level_4";
    public static string CharmUpgrades_charismaCharm_Level_1 = "charismaCharm_Level_1";
    public static string CharmUpgrades_charismaCharm_Level_2 = "charismaCharm_Level_2";
    public static string CharmUpgrades_charismaCharm_Level_3 = "charismaCharm_Level_3";
    /// <summary>
    /// swiftCharm stops at Level_2, with no Level_3 entry. A string built for level 3 of this charm
    /// would match no field in this class.
    /// </summary>
    public static string CharmUpgrades_swiftCharm_Level_1 = "swiftCharm_Level_1";
    public static string CharmUpgrades_swiftCharm_Level_2 = "swiftCharm_Level_2";
    /// <summary>
    /// rallyCharm has a single Level_1 entry and no higher levels.
    /// </summary>
    public static string CharmUpgrades_rallyCharm_Level_1 = "rallyCharm_Level_1";
    /// <summary>
    /// trailblazerCharm has two levels, Level_1 and Level_2.
    /// </summary>
    public static string CharmUpgrades_trailblazerCharm_Level_1 = "trailblazerCharm_Level_1";
    public static string CharmUpgrades_trailblazerCharm_Level_2 = "trailblazerCharm_Level_2";
    public static string CharmUpgrades_gustoCharm_Level_1 = "gustoCharm_Level_1";
    public static string CharmUpgrades_gustoCharm_Level_2 = "gustoCharm_Level_2";
    public static string CharmUpgrades_gustoCharm_Level_3 = "gustoCharm_Level_3";
    public static string CharmUpgrades_fortuneCharm_Level_1 = "fortuneCharm_Level_1";
    public static string CharmUpgrades_fortuneCharm_Level_2 = "fortuneCharm_Level_2";
    public static string CharmUpgrades_fortuneCharm_Level_3 = "fortuneCharm_Level_3";
    /// <summary>
    /// luckyBreakCharm has three levels, and the two anti charms below, antiVenomCharm and
    /// antiBlazeCharm, have two each.
    /// </summary>
    public static string CharmUpgrades_luckyBreakCharm_Level_1 = "luckyBreakCharm_Level_1";
    public static string CharmUpgrades_luckyBreakCharm_Level_2 = "luckyBreakCharm_Level_2";
    public static string CharmUpgrades_luckyBreakCharm_Level_3 = "luckyBreakCharm_Level_3";
    public static string CharmUpgrades_clashCharm_Level_1 = "clashCharm_Level_1";
    public static string CharmUpgrades_clashCharm_Level_2 = "clashCharm_Level_2";
    public static string CharmUpgrades_antiVenomCharm_Level_1 = "antiVenomCharm_Level_1";
    public static string CharmUpgrades_antiVenomCharm_Level_2 = "antiVenomCharm_Level_2";
    public static string CharmUpgrades_antiBlazeCharm_Level_1 = "antiBlazeCharm_Level_1";
    public static string CharmUpgrades_antiBlazeCharm_Level_2 = "antiBlazeCharm_Level_2";
    public static string CharmUpgrades_resistanceCharm_Level_1 = "resistanceCharm_Level_1";
    public static string CharmUpgrades_resistanceCharm_Level_2 = "resistanceCharm_Level_2";
    public static string CharmUpgrades_sweetToothCharm_Level_1 = "sweetToothCharm_Level_1";
    public static string CharmUpgrades_sweetToothCharm_Level_2 = "sweetToothCharm_Level_2";
    public static string CharmUpgrades_sweetToothCharm_Level_3 = "sweetToothCharm_Level_3";
    public static string CharmUpgrades_blasphemyCharm_Level_1 = "blasphemyCharm_Level_1";
    public static string CharmUpgrades_blasphemyCharm_Level_2 = "blasphemyCharm_Level_2";
    public static string CharmUpgrades_blasphemyCharm_Level_3 = "blasphemyCharm_Level_3";
    /// <summary>
    /// discoveryCharm has only Level_1; the pupCharm and wingCharm entries after it each have three
    /// levels.
    /// </summary>
    public static string CharmUpgrades_discoveryCharm_Level_1 = "discoveryCharm_Level_1";
    public static string CharmUpgrades_pupCharm_Level_1 = "pupCharm_Level_1";
    public static string CharmUpgrades_pupCharm_Level_2 = "pupCharm_Level_2";
    public static string CharmUpgrades_pupCharm_Level_3 = "pupCharm_Level_3";
    public static string CharmUpgrades_wingCharm_Level_1 = "wingCharm_Level_1";
    public static string CharmUpgrades_wingCharm_Level_2 = "wingCharm_Level_2";
    public static string CharmUpgrades_wingCharm_Level_3 = "wingCharm_Level_3";
    /// <summary>
    /// fourEyesCharm and shockwaveCharm each have only a Level_1 entry.
    /// </summary>
    public static string CharmUpgrades_fourEyesCharm_Level_1 = "fourEyesCharm_Level_1";
    public static string CharmUpgrades_shockwaveCharm_Level_1 = "shockwaveCharm_Level_1";
    public static string CharmUpgrades_bubbleGumCharm_Level_1 = "bubbleGumCharm_Level_1";
    public static string CharmUpgrades_bubbleGumCharm_Level_2 = "bubbleGumCharm_Level_2";
    public static string CharmUpgrades_bubbleGumCharm_Level_3 = "bubbleGumCharm_Level_3";
    public static string CharmUpgrades_slowRhythmCharm_Level_1 = "slowRhythmCharm_Level_1";
    public static string CharmUpgrades_slowRhythmCharm_Level_2 = "slowRhythmCharm_Level_2";
    /// <summary>
    /// chainDefenseCharm has only Level_1, and sugarBombCharm after it runs to Level_4.
    /// </summary>
    public static string CharmUpgrades_chainDefenseCharm_Level_1 = "chainDefenseCharm_Level_1";
    public static string CharmUpgrades_sugarBombCharm_Level_1 = "sugarBombCharm_Level_1";
    public static string CharmUpgrades_sugarBombCharm_Level_2 = "sugarBombCharm_Level_2";
    public static string CharmUpgrades_sugarBombCharm_Level_3 = "sugarBombCharm_Level_3";
    public static string CharmUpgrades_sugarBombCharm_Level_4 = "sugarBombCharm_Level_4";
    /// <summary>
    /// candyBurstCharm runs from Level_1 to Level_4. It sits in this upgrade group before
    /// peppermintOfSouls and xpProCharm, while the base charm group lists it after soulMeterCharm.
    /// The upgrade group follows its own order, not the charm group's.
    /// </summary>
    public static string CharmUpgrades_candyBurstCharm_Level_1 = "candyBurstCharm_Level_1";
    public static string CharmUpgrades_candyBurstCharm_Level_2 = "candyBurstCharm_Level_2";
    public static string CharmUpgrades_candyBurstCharm_Level_3 = "candyBurstCharm_Level_3";
    public static string CharmUpgrades_candyBurstCharm_Level_4 = "candyBurstCharm_Level_4";
    /// <summary>
    /// The value peppermintOfSouls has no Charm suffix, unlike most charm names. Its upgrade value
    /// is therefore peppermintOfSouls_Level_1, not peppermintOfSoulsCharm_Level_1, and it has only
    /// that one level.
    /// </summary>
    public static string CharmUpgrades_peppermintOfSouls_Level_1 = "peppermintOfSouls_Level_1";
    /// <summary>
    /// The last three charm upgrade runs, xpProCharm, ectoMeterCharm and soulMeterCharm, each have
    /// four levels, Level_1 to Level_4.
    /// </summary>
    public static string CharmUpgrades_xpProCharm_Level_1 = "xpProCharm_Level_1";
    public static string CharmUpgrades_xpProCharm_Level_2 = "xpProCharm_Level_2";
    public static string CharmUpgrades_xpProCharm_Level_3 = "xpProCharm_Level_3";
    public static string CharmUpgrades_xpProCharm_Level_4 = "xpProCharm_Level_4";
    public static string CharmUpgrades_ectoMeterCharm_Level_1 = "ectoMeterCharm_Level_1";
    public static string CharmUpgrades_ectoMeterCharm_Level_2 = "ectoMeterCharm_Level_2";
    public static string CharmUpgrades_ectoMeterCharm_Level_3 = "ectoMeterCharm_Level_3";
    public static string CharmUpgrades_ectoMeterCharm_Level_4 = "ectoMeterCharm_Level_4";
    public static string CharmUpgrades_soulMeterCharm_Level_1 = "soulMeterCharm_Level_1";
    public static string CharmUpgrades_soulMeterCharm_Level_2 = "soulMeterCharm_Level_2";
    public static string CharmUpgrades_soulMeterCharm_Level_3 = "soulMeterCharm_Level_3";
    public static string CharmUpgrades_soulMeterCharm_Level_4 = "soulMeterCharm_Level_4";
    /// <summary>
    /// Flashlight upgrade identifiers use the same shape as charm upgrades: base flashlight value,
    /// _Level_, level number. For example, MollisFlashlight with _Level_ and 3 appended gives
    /// MollisFlashlight_Level_3. Unlike the charm values, these flashlight values start with a
    /// capital letter, so a case-sensitive comparison must keep that casing.
    /// </summary>
    public static string FlashlightUpgrades_MollisFlashlight_Level_1 = "MollisFlashlight_Level_1";
    public static string FlashlightUpgrades_MollisFlashlight_Level_2 = "MollisFlashlight_Level_2";
    public static string FlashlightUpgrades_MollisFlashlight_Level_3 = "MollisFlashlight_Level_3";
    public static string FlashlightUpgrades_MollisFlashlight_Level_4 = "MollisFlashlight_Level_4";
    /// <summary>
    /// OllysFlashlight is the one flashlight with a single upgrade entry; every other flashlight in
    /// this group runs Level_1 to Level_4.
    /// </summary>
    public static string FlashlightUpgrades_OllysFlashlight_Level_1 = "OllysFlashlight_Level_1";
    public static string FlashlightUpgrades_FireflyLantern_Level_1 = "FireflyLantern_Level_1";
    public static string FlashlightUpgrades_FireflyLantern_Level_2 = "FireflyLantern_Level_2";
    public static string FlashlightUpgrades_FireflyLantern_Level_3 = "FireflyLantern_Level_3";
    public static string FlashlightUpgrades_FireflyLantern_Level_4 = "FireflyLantern_Level_4";
    /// <summary>
    /// In this upgrade group BusterBlade9000 comes before AtomicFenixMX. The base flashlight group
    /// below lists them the other way round, so the two groups do not share an index order.
    /// </summary>
    public static string FlashlightUpgrades_BusterBlade9000_Level_1 = "BusterBlade9000_Level_1";
    public static string FlashlightUpgrades_BusterBlade9000_Level_2 = "BusterBlade9000_Level_2";
    public static string FlashlightUpgrades_BusterBlade9000_Level_3 = "BusterBlade9000_Level_3";
    public static string FlashlightUpgrades_BusterBlade9000_Level_4 = "BusterBlade9000_Level_4";
    public static string FlashlightUpgrades_AtomicFenixMX_Level_1 = "AtomicFenixMX_Level_1";
    public static string FlashlightUpgrades_AtomicFenixMX_Level_2 = "AtomicFenixMX_Level_2";
    public static string FlashlightUpgrades_AtomicFenixMX_Level_3 = "AtomicFenixMX_Level_3";
    public static string FlashlightUpgrades_AtomicFenixMX_Level_4 = "AtomicFenixMX_Level_4";
    public static string FlashlightUpgrades_PulverizerMP40_Level_1 = "PulverizerMP40_Level_1";
    public static string FlashlightUpgrades_PulverizerMP40_Level_2 = "PulverizerMP40_Level_2";
    public static string FlashlightUpgrades_PulverizerMP40_Level_3 = "PulverizerMP40_Level_3";
    public static string FlashlightUpgrades_PulverizerMP40_Level_4 = "PulverizerMP40_Level_4";
    /// <summary>
    /// TorchflyLantern and VirusflyLantern each have four levels. Here Torchfly comes first, while
    /// the base flashlight group lists VirusflyLantern before TorchflyLantern.
    /// </summary>
    public static string FlashlightUpgrades_TorchflyLantern_Level_1 = "TorchflyLantern_Level_1";
    public static string FlashlightUpgrades_TorchflyLantern_Level_2 = "TorchflyLantern_Level_2";
    public static string FlashlightUpgrades_TorchflyLantern_Level_3 = "TorchflyLantern_Level_3";
    public static string FlashlightUpgrades_TorchflyLantern_Level_4 = "TorchflyLantern_Level_4";
    public static string FlashlightUpgrades_VirusflyLantern_Level_1 = "VirusflyLantern_Level_1";
    public static string FlashlightUpgrades_VirusflyLantern_Level_2 = "VirusflyLantern_Level_2";
    public static string FlashlightUpgrades_VirusflyLantern_Level_3 = "VirusflyLantern_Level_3";
    public static string FlashlightUpgrades_VirusflyLantern_Level_4 = "VirusflyLantern_Level_4";
    /// <summary>
    /// The blade values keep their trailing letter as part of the identifier, ScorchBlade9000R and
    /// BlightBlade9000X. Level strings therefore read ScorchBlade9000R_Level_1 and so on.
    /// </summary>
    public static string FlashlightUpgrades_ScorchBlade9000R_Level_1 = "ScorchBlade9000R_Level_1";
    public static string FlashlightUpgrades_ScorchBlade9000R_Level_2 = "ScorchBlade9000R_Level_2";
    public static string FlashlightUpgrades_ScorchBlade9000R_Level_3 = "ScorchBlade9000R_Level_3";
    public static string FlashlightUpgrades_ScorchBlade9000R_Level_4 = "ScorchBlade9000R_Level_4";
    public static string FlashlightUpgrades_BlightBlade9000X_Level_1 = "BlightBlade9000X_Level_1";
    public static string FlashlightUpgrades_BlightBlade9000X_Level_2 = "BlightBlade9000X_Level_2";
    public static string FlashlightUpgrades_BlightBlade9000X_Level_3 = "BlightBlade9000X_Level_3";
    public static string FlashlightUpgrades_BlightBlade9000X_Level_4 = "BlightBlade9000X_Level_4";
    /// <summary>
    /// GorgersLamp closes the flashlight upgrade group with four levels. Its values have no
    /// apostrophe, which matches the base value GorgersLamp.
    /// </summary>
    public static string FlashlightUpgrades_GorgersLamp_Level_1 = "GorgersLamp_Level_1";
    public static string FlashlightUpgrades_GorgersLamp_Level_2 = "GorgersLamp_Level_2";
    public static string FlashlightUpgrades_GorgersLamp_Level_3 = "GorgersLamp_Level_3";
    public static string FlashlightUpgrades_GorgersLamp_Level_4 = "GorgersLamp_Level_4";
    /// <summary>
    /// Base flashlight identifiers: eleven entries, each equal to the stem of its upgrade values
    /// above. For example, Flashlight_FireflyLantern holds FireflyLantern, and
    /// FireflyLantern_Level_2 extends that exact string.
    /// </summary>
    public static string Flashlight_MollisFlashlight = "MollisFlashlight";
    public static string Flashlight_OllysFlashlight = "OllysFlashlight";
    public static string Flashlight_FireflyLantern = "FireflyLantern";
    public static string Flashlight_AtomicFenixMX = "AtomicFenixMX";
    public static string Flashlight_BusterBlade9000 = "BusterBlade9000";
    public static string Flashlight_PulverizerMP40 = "PulverizerMP40";
    public static string Flashlight_VirusflyLantern = "VirusflyLantern";
    public static string Flashlight_TorchflyLantern = "TorchflyLantern";
    public static string Flashlight_ScorchBlade9000R = "ScorchBlade9000R";
    public static string Flashlight_BlightBlade9000X = "BlightBlade9000X";
    public static string Flashlight_GorgersLamp = "GorgersLamp";
    /// <summary>
    /// Level progression identifiers start at Level2, not Level1, and run without gaps to Level41,
    /// which makes forty entries. They are the word Level followed by the number with no underscore
    /// or padding, so Level2 and Level20 differ only in their digits.
    /// </summary>
    public static string LevelProgression_Level2 = "Level2";
    public static string LevelProgression_Level3 = "Level3";
    public static string LevelProgression_Level4 = "Level4";
    public static string LevelProgression_Level5 = "Level5";
    public static string LevelProgression_Level6 = "Level6";
    public static string LevelProgression_Level7 = "Level7";
    public static string LevelProgression_Level8 = "Level8";
    public static string LevelProgression_Level9 = "Level9";
    public static string LevelProgression_Level10 = "Level10";
    public static string LevelProgression_Level11 = "Level11";
    public static string LevelProgression_Level12 = "Level12";
    public static string LevelProgression_Level13 = "Level13";
    public static string LevelProgression_Level14 = "Level14";
    public static string LevelProgression_Level15 = "Level15";
    public static string LevelProgression_Level16 = "Level16";
    public static string LevelProgression_Level17 = "Level17";
    public static string LevelProgression_Level18 = "Level18";
    public static string LevelProgression_Level19 = "Level19";
    public static string LevelProgression_Level20 = "Level20";
    public static string LevelProgression_Level21 = "Level21";
    public static string LevelProgression_Level22 = "Level22";
    public static string LevelProgression_Level23 = "Level23";
    public static string LevelProgression_Level24 = "Level24";
    public static string LevelProgression_Level25 = "Level25";
    public static string LevelProgression_Level26 = "Level26";
    public static string LevelProgression_Level27 = "Level27";
    public static string LevelProgression_Level28 = "Level28";
    public static string LevelProgression_Level29 = "Level29";
    public static string LevelProgression_Level30 = "Level30";
    public static string LevelProgression_Level31 = "Level31";
    public static string LevelProgression_Level32 = "Level32";
    public static string LevelProgression_Level33 = "Level33";
    public static string LevelProgression_Level34 = "Level34";
    public static string LevelProgression_Level35 = "Level35";
    public static string LevelProgression_Level36 = "Level36";
    public static string LevelProgression_Level37 = "Level37";
    public static string LevelProgression_Level38 = "Level38";
    public static string LevelProgression_Level39 = "Level39";
    /// <summary>
    /// Level41 is the highest progression identifier in this class; any number above 41 or below 2
    /// has no matching field.
    /// </summary>
    public static string LevelProgression_Level40 = "Level40";
    public static string LevelProgression_Level41 = "Level41";
    /// <summary>
    /// Dialogue identifiers are grouped by scene or speaker within one Dialogue prefix. These three
    /// candyKingEnding1Dialogue entries are numbered 1 to 3 with an underscore before the number.
    /// </summary>
    public static string Dialogue_candyKingEnding1Dialogue_1 = "candyKingEnding1Dialogue_1";
    public static string Dialogue_candyKingEnding1Dialogue_2 = "candyKingEnding1Dialogue_2";
    public static string Dialogue_candyKingEnding1Dialogue_3 = "candyKingEnding1Dialogue_3";
    /// <summary>
    /// A single dialogue entry with no number suffix; its value is exactly
    /// molliItemPeppermintReceived.
    /// </summary>
    public static string Dialogue_molliItemPeppermintReceived = "molliItemPeppermintReceived";
    /// <summary>
    /// The bunberTutorial sequence is numbered 1 to 14. Steps 2, 3 and 4 also have a variant with
    /// an a suffix, such as bunberTutorial_2a, so there are 17 tutorial entries in all. A variant
    /// is a separate string and equals no numbered step.
    /// </summary>
    public static string Dialogue_bunberTutorial_1 = "bunberTutorial_1";
    public static string Dialogue_bunberTutorial_2 = "bunberTutorial_2";
    public static string Dialogue_bunberTutorial_2a = "bunberTutorial_2a";
    public static string Dialogue_bunberTutorial_3 = "bunberTutorial_3";
    public static string Dialogue_bunberTutorial_3a = "bunberTutorial_3a";
    public static string Dialogue_bunberTutorial_4 = "bunberTutorial_4";
    public static string Dialogue_bunberTutorial_4a = "bunberTutorial_4a";
    public static string Dialogue_bunberTutorial_5 = "bunberTutorial_5";
    public static string Dialogue_bunberTutorial_6 = "bunberTutorial_6";
    public static string Dialogue_bunberTutorial_7 = "bunberTutorial_7";
    public static string Dialogue_bunberTutorial_8 = "bunberTutorial_8";
    public static string Dialogue_bunberTutorial_9 = "bunberTutorial_9";
    public static string Dialogue_bunberTutorial_10 = "bunberTutorial_10";
    public static string Dialogue_bunberTutorial_11 = "bunberTutorial_11";
    public static string Dialogue_bunberTutorial_12 = "bunberTutorial_12";
    public static string Dialogue_bunberTutorial_13 = "bunberTutorial_13";
    public static string Dialogue_bunberTutorial_14 = "bunberTutorial_14";
    /// <summary>
    /// introCutscene numbers run 1, then 4 through 16; there are no entries for 2 or 3, so fourteen
    /// intro identifiers exist in total.
    /// </summary>
    public static string Dialogue_introCutscene_1 = "introCutscene_1";
    public static string Dialogue_introCutscene_4 = "introCutscene_4";
    public static string Dialogue_introCutscene_5 = "introCutscene_5";
    public static string Dialogue_introCutscene_6 = "introCutscene_6";
    public static string Dialogue_introCutscene_7 = "introCutscene_7";
    public static string Dialogue_introCutscene_8 = "introCutscene_8";
    public static string Dialogue_introCutscene_9 = "introCutscene_9";
    public static string Dialogue_introCutscene_10 = "introCutscene_10";
    public static string Dialogue_introCutscene_11 = "introCutscene_11";
    public static string Dialogue_introCutscene_12 = "introCutscene_12";
    public static string Dialogue_introCutscene_13 = "introCutscene_13";
    public static string Dialogue_introCutscene_14 = "introCutscene_14";
    public static string Dialogue_introCutscene_15 = "introCutscene_15";
    public static string Dialogue_introCutscene_16 = "introCutscene_16";
    /// <summary>
    /// endingCutscene identifiers run without gaps from 1 to 17.
    /// </summary>
    public static string Dialogue_endingCutscene_1 = "endingCutscene_1";
    public static string Dialogue_endingCutscene_2 = "endingCutscene_2";
    public static string Dialogue_endingCutscene_3 = "endingCutscene_3";
    public static string Dialogue_endingCutscene_4 = "endingCutscene_4";
    public static string Dialogue_endingCutscene_5 = "endingCutscene_5";
    public static string Dialogue_endingCutscene_6 = "endingCutscene_6";
    public static string Dialogue_endingCutscene_7 = "endingCutscene_7";
    public static string Dialogue_endingCutscene_8 = "endingCutscene_8";
    public static string Dialogue_endingCutscene_9 = "endingCutscene_9";
    public static string Dialogue_endingCutscene_10 = "endingCutscene_10";
    public static string Dialogue_endingCutscene_11 = "endingCutscene_11";
    public static string Dialogue_endingCutscene_12 = "endingCutscene_12";
    public static string Dialogue_endingCutscene_13 = "endingCutscene_13";
    public static string Dialogue_endingCutscene_14 = "endingCutscene_14";
    public static string Dialogue_endingCutscene_15 = "endingCutscene_15";
    public static string Dialogue_endingCutscene_16 = "endingCutscene_16";
    public static string Dialogue_endingCutscene_17 = "endingCutscene_17";
    /// <summary>
    /// NPC dialogue identifiers share the shape npc_, speaker name, then a topic such as generic,
    /// greeting, tip, lore, quest or ad_reward, all lower case and separated by underscores.
    /// </summary>
    public static string Dialogue_npc_bunber_generic = "npc_bunber_generic";
    public static string Dialogue_npc_bunber_greeting_1 = "npc_bunber_greeting_1";
    /// <summary>
    /// The second bunber greeting exists only as two variants, full_health and critical_health.
    /// There is no plain npc_bunber_greeting_2 value.
    /// </summary>
    public static string Dialogue_npc_bunber_greeting_2_full_health = "npc_bunber_greeting_2_full_health";
    public static string Dialogue_npc_bunber_greeting_2_critical_health = "npc_bunber_greeting_2_critical_health";
    /// <summary>
    /// These bunber topics come in a and b pairs, one pair for each of five subjects: ghost_king,
    /// fire_spirit, necro_witch, phantom_worm and jack.
    /// </summary>
    public static string Dialogue_npc_bunber_ghost_king_a = "npc_bunber_ghost_king_a";
    public static string Dialogue_npc_bunber_ghost_king_b = "npc_bunber_ghost_king_b";
    public static string Dialogue_npc_bunber_fire_spirit_a = "npc_bunber_fire_spirit_a";
    public static string Dialogue_npc_bunber_fire_spirit_b = "npc_bunber_fire_spirit_b";
    public static string Dialogue_npc_bunber_necro_witch_a = "npc_bunber_necro_witch_a";
    public static string Dialogue_npc_bunber_necro_witch_b = "npc_bunber_necro_witch_b";
    public static string Dialogue_npc_bunber_phantom_worm_a = "npc_bunber_phantom_worm_a";
    public static string Dialogue_npc_bunber_phantom_worm_b = "npc_bunber_phantom_worm_b";
    public static string Dialogue_npc_bunber_jack_a = "npc_bunber_jack_a";
    public static string Dialogue_npc_bunber_jack_b = "npc_bunber_jack_b";
    /// <summary>
    /// Each of the four speakers, bunber, olli, paige and hector, has exactly two ad_reward entries
    /// numbered 1 and 2.
    /// </summary>
    public static string Dialogue_npc_bunber_ad_reward_1 = "npc_bunber_ad_reward_1";
    public static string Dialogue_npc_bunber_ad_reward_2 = "npc_bunber_ad_reward_2";
    public static string Dialogue_npc_olli_generic = "npc_olli_generic";
    /// <summary>
    /// olli has four numbered greetings and five numbered tips.
    /// </summary>
    public static string Dialogue_npc_olli_greeting_1 = "npc_olli_greeting_1";
    public static string Dialogue_npc_olli_greeting_2 = "npc_olli_greeting_2";
    public static string Dialogue_npc_olli_greeting_3 = "npc_olli_greeting_3";
    public static string Dialogue_npc_olli_greeting_4 = "npc_olli_greeting_4";
    public static string Dialogue_npc_olli_tip_1 = "npc_olli_tip_1";
    public static string Dialogue_npc_olli_tip_2 = "npc_olli_tip_2";
    public static string Dialogue_npc_olli_tip_3 = "npc_olli_tip_3";
    public static string Dialogue_npc_olli_tip_4 = "npc_olli_tip_4";
    public static string Dialogue_npc_olli_tip_5 = "npc_olli_tip_5";
    /// <summary>
    /// The olli lore entry uses a number and a letter, lore_1_a through lore_1_d, so four strings
    /// share lore number 1.
    /// </summary>
    public static string Dialogue_npc_olli_lore_1_a = "npc_olli_lore_1_a";
    public static string Dialogue_npc_olli_lore_1_b = "npc_olli_lore_1_b";
    public static string Dialogue_npc_olli_lore_1_c = "npc_olli_lore_1_c";
    public static string Dialogue_npc_olli_lore_1_d = "npc_olli_lore_1_d";
    public static string Dialogue_npc_olli_ad_reward_1 = "npc_olli_ad_reward_1";
    public static string Dialogue_npc_olli_ad_reward_2 = "npc_olli_ad_reward_2";
    /// <summary>
    /// paige has a generic line, three greetings and five quest entries. The quest entries are
    /// intro, start, ongoing and a completion split into complete_1 and complete_2.
    /// </summary>
    public static string Dialogue_npc_paige_generic = "npc_paige_generic";
    public static string Dialogue_npc_paige_greeting_1 = "npc_paige_greeting_1";
    public static string Dialogue_npc_paige_greeting_2 = "npc_paige_greeting_2";
    public static string Dialogue_npc_paige_greeting_3 = "npc_paige_greeting_3";
    public static string Dialogue_npc_paige_quest_intro = "npc_paige_quest_intro";
    public static string Dialogue_npc_paige_quest_start = "npc_paige_quest_start";
    public static string Dialogue_npc_paige_quest_ongoing = "npc_paige_quest_ongoing";
    public static string Dialogue_npc_paige_quest_complete_1 = "npc_paige_quest_complete_1";
    public static string Dialogue_npc_paige_quest_complete_2 = "npc_paige_quest_complete_2";
    public static string Dialogue_npc_paige_ad_reward_1 = "npc_paige_ad_reward_1";
    public static string Dialogue_npc_paige_ad_reward_2 = "npc_paige_ad_reward_2";
    /// <summary>
    /// hector has a generic line, three greetings and three quest entries. Its single completion
    /// value, npc_hector_quest_complete, has no number, unlike paige's.
    /// </summary>
    public static string Dialogue_npc_hector_generic = "npc_hector_generic";
    public static string Dialogue_npc_hector_greeting_1 = "npc_hector_greeting_1";
    public static string Dialogue_npc_hector_greeting_2 = "npc_hector_greeting_2";
    public static string Dialogue_npc_hector_greeting_3 = "npc_hector_greeting_3";
    public static string Dialogue_npc_hector_quest_start = "npc_hector_quest_start";
    public static string Dialogue_npc_hector_quest_ongoing = "npc_hector_quest_ongoing";
    public static string Dialogue_npc_hector_quest_complete = "npc_hector_quest_complete";
    public static string Dialogue_npc_hector_ad_reward_1 = "npc_hector_ad_reward_1";
    public static string Dialogue_npc_hector_ad_reward_2 = "npc_hector_ad_reward_2";
    /// <summary>
    /// Login bonus reward identifiers fall into three kinds. There are six soulReward entries, six
    /// ectoplasmReward entries and five charmReward entries. Each number is appended directly with
    /// no underscore, as in soulReward1.
    /// </summary>
    public static string LoginBonusReward_soulReward1 = "soulReward1";
    public static string LoginBonusReward_soulReward2 = "soulReward2";
    public static string LoginBonusReward_soulReward3 = "soulReward3";
    public static string LoginBonusReward_soulReward4 = "soulReward4";
    public static string LoginBonusReward_soulReward5 = "soulReward5";
    public static string LoginBonusReward_soulReward6 = "soulReward6";
    /// <summary>
    /// ectoplasmReward numbers run 1 to 6, the same range as soulReward.
    /// </summary>
    public static string LoginBonusReward_ectoplasmReward1 = "ectoplasmReward1";
    public static string LoginBonusReward_ectoplasmReward2 = "ectoplasmReward2";
    public static string LoginBonusReward_ectoplasmReward3 = "ectoplasmReward3";
    public static string LoginBonusReward_ectoplasmReward4 = "ectoplasmReward4";
    public static string LoginBonusReward_ectoplasmReward5 = "ectoplasmReward5";
    public static string LoginBonusReward_ectoplasmReward6 = "ectoplasmReward6";
    /// <summary>
    /// charmReward stops at 5, one fewer than the other two reward kinds, so charmReward6 has no
    /// field.
    /// </summary>
    public static string LoginBonusReward_charmReward1 = "charmReward1";
    public static string LoginBonusReward_charmReward2 = "charmReward2";
    public static string LoginBonusReward_charmReward3 = "charmReward3";
    public static string LoginBonusReward_charmReward4 = "charmReward4";
    public static string LoginBonusReward_charmReward5 = "charmReward5";
    /// <summary>
    /// Base charm identifiers: thirty-two entries, each the stem of the matching CharmUpgrades
    /// values. For example, Charm_xpProCharm holds xpProCharm, and xpProCharm_Level_4 extends it.
    /// This group starts with beautyCharm, while the upgrade group starts with toxicCharm.
    /// </summary>
    public static string Charm_beautyCharm = "beautyCharm";
    public static string Charm_toxicCharm = "toxicCharm";
    public static string Charm_ectoCollector = "ectoCollector";
    public static string Charm_undeadCharm = "undeadCharm";
    public static string Charm_devourCharm = "devourCharm";
    public static string Charm_charismaCharm = "charismaCharm";
    public static string Charm_swiftCharm = "swiftCharm";
    public static string Charm_rallyCharm = "rallyCharm";
    public static string Charm_trailblazerCharm = "trailblazerCharm";
    public static string Charm_gustoCharm = "gustoCharm";
    public static string Charm_fortuneCharm = "fortuneCharm";
    public static string Charm_luckyBreakCharm = "luckyBreakCharm";
    public static string Charm_clashCharm = "clashCharm";
    public static string Charm_antiVenomCharm = "antiVenomCharm";
    public static string Charm_antiBlazeCharm = "antiBlazeCharm";
    public static string Charm_resistanceCharm = "resistanceCharm";
    public static string Charm_sweetToothCharm = "sweetToothCharm";
    public static string Charm_blasphemyCharm = "blasphemyCharm";
    public static string Charm_discoveryCharm = "discoveryCharm";
    public static string Charm_pupCharm = "pupCharm";
    public static string Charm_wingCharm = "wingCharm";
    public static string Charm_fourEyesCharm = "fourEyesCharm";
    public static string Charm_shockwaveCharm = "shockwaveCharm";
    public static string Charm_bubbleGumCharm = "bubbleGumCharm";
    public static string Charm_slowRhythmCharm = "slowRhythmCharm";
    public static string Charm_chainDefenseCharm = "chainDefenseCharm";
    public static string Charm_sugarBombCharm = "sugarBombCharm";
    public static string Charm_xpProCharm = "xpProCharm";
    public static string Charm_ectoMeterCharm = "ectoMeterCharm";
    public static string Charm_soulMeterCharm = "soulMeterCharm";
    public static string Charm_candyBurstCharm = "candyBurstCharm";
    /// <summary>
    /// peppermintOfSouls is the last charm here, and the only one whose value does not end in Charm
    /// or Collector.
    /// </summary>
    public static string Charm_peppermintOfSouls = "peppermintOfSouls";
    /// <summary>
    /// Bestiary identifiers: twenty-six entries in lower camel case, such as greenSlime and
    /// jackOMage. Several related names differ only by a prefix, for example ghost and ghostKing,
    /// or spider and venomSpider, so matching must compare whole strings.
    /// </summary>
    public static string Bestiary_greenSlime = "greenSlime";
    public static string Bestiary_ghost = "ghost";
    public static string Bestiary_ghostKing = "ghostKing";
    public static string Bestiary_skeleton = "skeleton";
    public static string Bestiary_flambeau = "flambeau";
    public static string Bestiary_pyromancer = "pyromancer";
    public static string Bestiary_fireSlime = "fireSlime";
    public static string Bestiary_fireSpirit = "fireSpirit";
    public static string Bestiary_poisonSlime = "poisonSlime";
    public static string Bestiary_toxomancer = "toxomancer";
    public static string Bestiary_gunner = "gunner";
    public static string Bestiary_glooper = "glooper";
    public static string Bestiary_scorcher = "scorcher";
    public static string Bestiary_spider = "spider";
    public static string Bestiary_necroWitch = "necroWitch";
    public static string Bestiary_necroSkeleton = "necroSkeleton";
    public static string Bestiary_necroWisp = "necroWisp";
    public static string Bestiary_spectreKnight = "spectreKnight";
    public static string Bestiary_jackOMage = "jackOMage";
    public static string Bestiary_pumpkinBomb = "pumpkinBomb";
    public static string Bestiary_phantomWorm = "phantomWorm";
    public static string Bestiary_phantomKing = "phantomKing";
    public static string Bestiary_venomSpider = "venomSpider";
    public static string Bestiary_bomberSlime = "bomberSlime";
    public static string Bestiary_blastGhost = "blastGhost";
    public static string Bestiary_climberSlime = "climberSlime";
    /// <summary>
    /// Pickup identifiers: six entries. The soul pickups come in small, medium and large sizes, and
    /// ectoplasm here is a pickup value distinct from the ectoplasmReward login values.
    /// </summary>
    public static string Pickup_smallSoul = "smallSoul";
    public static string Pickup_mediumSoul = "mediumSoul";
    public static string Pickup_largeSoul = "largeSoul";
    public static string Pickup_heart = "heart";
    public static string Pickup_soulHeart = "soulHeart";
    public static string Pickup_ectoplasm = "ectoplasm";
    /// <summary>
    /// Room identifiers: thirteen entries in upper camel case. The first seven end in Room, and the
    /// last six end in CC instead.
    /// </summary>
    public static string Room_HauntedRoom = "HauntedRoom";
    public static string Room_HellRoom = "HellRoom";
    public static string Room_UndeadRoom = "UndeadRoom";
    public static string Room_PumpkinRoom = "PumpkinRoom";
    public static string Room_GooeyRoom = "GooeyRoom";
    public static string Room_EvilRoom = "EvilRoom";
    public static string Room_TreasureRoom = "TreasureRoom";
    /// <summary>
    /// The six CC room values carry those two capital letters as part of the string, so
    /// HallsOfSorrowCC and HallsOfSorrow would not match.
    /// </summary>
    public static string Room_HallsOfSorrowCC = "HallsOfSorrowCC";
    public static string Room_EmberCellarCC = "EmberCellarCC";
    public static string Room_UndeadLibraryCC = "UndeadLibraryCC";
    public static string Room_BotanicalBallroomCC = "BotanicalBallroomCC";
    public static string Room_DinetteOfDoomCC = "DinetteOfDoomCC";
    public static string Room_ShudderShadeStudyCC = "ShudderShadeStudyCC";
    /// <summary>
    /// Treasure identifiers: twenty-three entries in upper camel case. Some end in Curse, such as
    /// UndeadCurse and ReapersCurse, and the others do not. The group groups both kinds under one
    /// Treasure prefix without marking which is which beyond the name.
    /// </summary>
    public static string Treasure_UndeadCurse = "UndeadCurse";
    public static string Treasure_LavaCurse = "LavaCurse";
    public static string Treasure_HolyCurse = "HolyCurse";
    public static string Treasure_IcyFeetCurse = "IcyFeetCurse";
    public static string Treasure_DevilsBargain = "DevilsBargain";
    public static string Treasure_PurifiedCurse = "PurifiedCurse";
    public static string Treasure_ToxicCurse = "ToxicCurse";
    /// <summary>
    /// BatteryBonbon begins the run of treasure values without a Curse ending. The run lasts
    /// through HeartLollipop, before ReapersCurse, FireflyCurse and SourHeartCurse return to that
    /// ending.
    /// </summary>
    public static string Treasure_BatteryBonbon = "BatteryBonbon";
    public static string Treasure_SugarHeart = "SugarHeart";
    public static string Treasure_SoulTaffy = "SoulTaffy";
    public static string Treasure_MoonlitBubblegum = "MoonlitBubblegum";
    public static string Treasure_SpiritFudge = "SpiritFudge";
    public static string Treasure_GrandmasFavoriteCookie = "GrandmasFavoriteCookie";
    public static string Treasure_DragonScaleYumPop = "DragonScaleYumPop";
    public static string Treasure_ButterflySugar = "ButterflySugar";
    public static string Treasure_YoloHaloBar = "YoloHaloBar";
    public static string Treasure_CloakGumdrop = "CloakGumdrop";
    public static string Treasure_GrossFeetChew = "GrossFeetChew";
    public static string Treasure_HeartLollipop = "HeartLollipop";
    public static string Treasure_ReapersCurse = "ReapersCurse";
    public static string Treasure_FireflyCurse = "FireflyCurse";
    public static string Treasure_SourHeartCurse = "SourHeartCurse";
    /// <summary>
    /// ButterPop is the last treasure identifier and does not end in Curse.
    /// </summary>
    public static string Treasure_ButterPop = "ButterPop";
    /// <summary>
    /// Hint identifiers run without gaps from hint_1 to hint_50, lower case with an underscore
    /// before the number. Joining hint_ with a number from 1 to 50 gives one of these values, while
    /// 0 or 51 gives none.
    /// </summary>
    public static string Hint_hint_1 = "hint_1";
    public static string Hint_hint_2 = "hint_2";
    public static string Hint_hint_3 = "hint_3";
    public static string Hint_hint_4 = "hint_4";
    public static string Hint_hint_5 = "hint_5";
    public static string Hint_hint_6 = "hint_6";
    public static string Hint_hint_7 = "hint_7";
    public static string Hint_hint_8 = "hint_8";
    public static string Hint_hint_9 = "hint_9";
    public static string Hint_hint_10 = "hint_10";
    public static string Hint_hint_11 = "hint_11";
    public static string Hint_hint_12 = "hint_12";
    public static string Hint_hint_13 = "hint_13";
    public static string Hint_hint_14 = "hint_14";
    public static string Hint_hint_15 = "hint_15";
    public static string Hint_hint_16 = "hint_16";
    public static string Hint_hint_17 = "hint_17";
    public static string Hint_hint_18 = "hint_18";
    public static string Hint_hint_19 = "hint_19";
    public static string Hint_hint_20 = "hint_20";
    public static string Hint_hint_21 = "hint_21";
    public static string Hint_hint_22 = "hint_22";
    public static string Hint_hint_23 = "hint_23";
    public static string Hint_hint_24 = "hint_24";
    public static string Hint_hint_25 = "hint_25";
    public static string Hint_hint_26 = "hint_26";
    public static string Hint_hint_27 = "hint_27";
    public static string Hint_hint_28 = "hint_28";
    public static string Hint_hint_29 = "hint_29";
    public static string Hint_hint_30 = "hint_30";
    public static string Hint_hint_31 = "hint_31";
    public static string Hint_hint_32 = "hint_32";
    public static string Hint_hint_33 = "hint_33";
    public static string Hint_hint_34 = "hint_34";
    public static string Hint_hint_35 = "hint_35";
    public static string Hint_hint_36 = "hint_36";
    public static string Hint_hint_37 = "hint_37";
    public static string Hint_hint_38 = "hint_38";
    public static string Hint_hint_39 = "hint_39";
    public static string Hint_hint_40 = "hint_40";
    public static string Hint_hint_41 = "hint_41";
    public static string Hint_hint_42 = "hint_42";
    public static string Hint_hint_43 = "hint_43";
    public static string Hint_hint_44 = "hint_44";
    public static string Hint_hint_45 = "hint_45";
    public static string Hint_hint_46 = "hint_46";
    public static string Hint_hint_47 = "hint_47";
    public static string Hint_hint_48 = "hint_48";
    public static string Hint_hint_49 = "hint_49";
    /// <summary>
    /// hint_50 is the last field in the class, so the highest hint number with a matching
    /// identifier is 50.
    /// </summary>
    public static string Hint_hint_50 = "hint_50";
}
}
