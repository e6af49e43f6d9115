/*
 * Drives the flashlight screen's charm menu through its toggles, buttons and drags, then checks
 * the player data and labels that result. Saves come from returningPlayer, usually through
 * withMollisAt, so Mollis is owned at a chosen level with some charms already bought. start opens
 * the screen on that save. Slots are found by charm key with slotOf rather than by position. The
 * first test runs past AUTOSAVE_SECONDS and restarts to see which purchases, upgrades and equips
 * were kept.
 */
using System.Linq;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharmMenuTests : MenuTest
{
    /// <summary>DataController saves every 10 seconds; nothing else saves an equip.</summary>
    private const float AUTOSAVE_SECONDS = 10.5f;

    /// <summary>
    /// Returns the menu slot whose charm data has the given key; First throws if none matches,
    /// which fails the test instead of yielding null.
    /// </summary>
    private static CharmSlot slotOf(CharmMenu p_menu, string p_charm)
    {
        return p_menu.m_charmSlotHolder.GetComponentsInChildren<CharmSlot>().First(x => x.charmData.Key == p_charm);
    }

    /// <summary>
    /// Builds a returning player who owns the Mollis flashlight, unlocked and bought, at p_level,
    /// plus a bought state for each listed charm; with no charms listed only the flashlight is
    /// added.
    /// </summary>
    private static PlayerData withMollisAt(int p_level, params string[] p_ownedCharms)
    {
        PlayerData save = returningPlayer();
        save.flashlightStates.Add(new FlashlightState { id = GDEItemKeys.Flashlight_MollisFlashlight, locked = false, purchased = true, level = p_level });
        foreach (string charm in p_ownedCharms)
        {
            save.charmData.charmStates.Add(new CharmState { id = charm, purchased = true });
        }
        return save;
    }

    [Fact]
    public void ACharmIsBoughtUpgradedEquippedAndUnequippedAndAnOverloadRefusesPlay()
    {
        // Level 2 opens two equip slots, enough for the two charms dragged in below; clash is
        // owned, and resistance must still be bought.
        PlayerData save = withMollisAt(2, GDEItemKeys.Charm_clashCharm);
        save.souls = 5000;
        save.ectoplasm = 2000;
        // A page saved past the charms there are now opens on the last page.
        save.charmMenuData.currentPage = 9;
        FlashlightScreen screen = start(save);
        EquipCharmSlotContainer equipped = screen.m_charmContainer;
        CharmMenu menu = equipped.m_charmMenu;
        CharmMenuContainer details = menu.m_charmMenuContainer;

        equipped.m_equipToggle.isOn = true;
        run(1f);
        // Four slots make a page, so the last page index is the slot count rounded up to fours,
        // less one; with 10 slots, (10 + 3) / 4 - 1 = 2.
        Assert.Equal((menu.m_charmSlotHolder.GetComponentsInChildren<CharmSlot>().Length + 3) / 4 - 1, playerData.charmMenuData.currentPage);
        slotOf(menu, GDEItemKeys.Charm_resistanceCharm).selectToggle.isOn = true;
        click(details.m_purchaseButton);
        Assert.Equal(4000, playerData.souls);

        slotOf(menu, GDEItemKeys.Charm_resistanceCharm).selectToggle.isOn = true;
        click(details.m_upgradeActiveButton);
        // The upgrade to level 2 is priced 1,200, and confirming it takes that from the 2,000
        // ectoplasm, leaving 800.
        Assert.Equal("1,200", details.m_upgradeCost.text);
        click(details.m_upgradeConfirmButton);
        Assert.Equal(800, playerData.ectoplasm);
        Assert.Equal(2, playerData.charmData.getCharmState(GDEItemKeys.Charm_resistanceCharm).level);

        Transform slots = equipped.m_charmSlotHolder;
        drag(slotOf(menu, GDEItemKeys.Charm_resistanceCharm), slots.GetChild(0));
        drag(slotOf(menu, GDEItemKeys.Charm_clashCharm), slots.GetChild(1));
        FlashlightState mollis = playerData.getFlashlightState(GDEItemKeys.Flashlight_MollisFlashlight);
        Assert.Equal(new[] { GDEItemKeys.Charm_resistanceCharm, GDEItemKeys.Charm_clashCharm }, mollis.charms);
        // Resistance and clash each cost 2 charm points (the end of this test shows 2/3 for
        // resistance alone), so 4 exceeds the capacity of 3 and the play button is refused.
        Assert.Equal("4/3", equipped.m_cpCount.text);
        Assert.True(equipped.charmsOverloaded);
        click(screen.m_playButton);
        Assert.Equal(StateDefinition.FLASHLIGHT_SELECT, state);

        // Dropping the second slot's charm on the drag container unequips clash, which brings the
        // cost back to 2 of 3.
        drag(slots.GetChild(1), equipped.m_dragContainer);
        Assert.Equal(new[] { GDEItemKeys.Charm_resistanceCharm }, mollis.charms);
        Assert.False(equipped.charmsOverloaded);
        run(AUTOSAVE_SECONDS);

        // After the restart, the upgrade level and the single equipped charm are read back from
        // the save.
        screen = restart();
        Assert.Equal(new[] { GDEItemKeys.Charm_resistanceCharm }, playerData.getFlashlightState(GDEItemKeys.Flashlight_MollisFlashlight).charms);
        Assert.Equal(2, playerData.charmData.getCharmState(GDEItemKeys.Charm_resistanceCharm).level);
        Assert.Equal("2/3", screen.m_charmContainer.m_cpCount.text);
    }

    [Fact]
    public void TheCharmTutorialRunsFromTheFirstVisitToPlay()
    {
        PlayerData save = returningPlayer();
        save.tutorialData.tutorialCharmFinished = false;
        FlashlightScreen screen = start(save);
        TutorialContainer tutorial = screen.m_tutorialContainer;
        Button next = DialogueMenu.instance.m_nextDialogue;
        // Clicks through the current dialogue, at most ten lines, and stops when its next button
        // hides; each tutorial step then waits for its own button.
        System.Action talk = () =>
        {
            for (int i = 0; i < 10 && next.gameObject.activeSelf; i++) click(next);
        };

        talk();
        click(tutorial.m_equipButton);
        Assert.True(screen.m_charmContainer.m_charmMenu.charmMenuActive);
        talk();
        click(tutorial.m_purchaseButton);
        Assert.True(playerData.charmData.getCharmState(GDEItemKeys.Charm_beautyCharm).purchased);
        talk();
        drag(slotOf(screen.m_charmContainer.m_charmMenu, GDEItemKeys.Charm_beautyCharm), screen.m_charmContainer.m_charmSlotHolder.GetChild(0));
        // Dragging into the first equip slot puts beauty first in the Mollis flashlight's charm
        // list.
        Assert.Equal(GDEItemKeys.Charm_beautyCharm, playerData.getFlashlightState(GDEItemKeys.Flashlight_MollisFlashlight).charms[0]);
        talk();
        click(tutorial.m_equipButton);
        Assert.False(screen.m_charmContainer.m_charmMenu.charmMenuActive);
        talk();
        // The tutorial's own play button ends it; half a second later the tutorial is marked
        // finished and the game has left flashlight select.
        click(tutorial.m_playButtonDopple);
        run(0.5f);

        Assert.True(playerData.tutorialData.tutorialCharmFinished);
        Assert.NotEqual(StateDefinition.FLASHLIGHT_SELECT, state);
    }

    [Fact]
    public void SlotsOpenWithTheFlashlightLevelAndCharmPointsBoundTheCharms()
    {
        FlashlightScreen screen = start(withMollisAt(1, GDEItemKeys.Charm_clashCharm, GDEItemKeys.Charm_toxicCharm));
        EquipCharmSlotContainer equipped = screen.m_charmContainer;
        FlashlightState mollis = playerData.getFlashlightState(GDEItemKeys.Flashlight_MollisFlashlight);
        System.Func<bool[]> locked = () => equipped.m_charmSlotHolder.GetComponentsInChildren<CharmSlot>().Select(x => x.locked).ToArray();

        // One slot a level, up to four.
        for (int level = 1; level <= 4; level++)
        {
            mollis.level = level;
            equipped.refresh();
            // At level 2, for example, the expected array is false, false, true, true.
            Assert.Equal(Enumerable.Range(0, 4).Select(i => i >= level).ToArray(), locked());
        }

        // Olly's flashlight never opens more than one: the others are blocked.
        equipped.setFlashlight(new GDEFlashlightData(GDEItemKeys.Flashlight_OllysFlashlight));
        Assert.Equal(new[] { false, true, true, true }, equipped.m_charmSlotHolder.GetComponentsInChildren<CharmSlot>().Select(x => x.m_blockedView.activeSelf));

        // Three charm points hold 2 + 1, not 2 + 2.
        mollis.charms.AddRange(new[] { GDEItemKeys.Charm_clashCharm, GDEItemKeys.Charm_toxicCharm });
        equipped.setFlashlight(screen.currentFlashlight.flashlightData);
        // Clash at 2 points plus toxic at 1 fills the 3 points exactly, which is not an overload.
        Assert.Equal("3/3", equipped.m_cpCount.text);
        Assert.False(equipped.charmsOverloaded);
        // Swapping toxic for resistance makes 2 + 2 = 4 against 3, an overload that raising cp to
        // 4 then clears; refresh is called after each direct change, before the view is read.
        mollis.charms[1] = GDEItemKeys.Charm_resistanceCharm;
        equipped.refresh();
        Assert.True(equipped.charmsOverloaded);
        playerData.charmData.cp = 4;
        equipped.refresh();
        Assert.False(equipped.charmsOverloaded);
    }
}
