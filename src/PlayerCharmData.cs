/*
 * Saved charm progress: a cp count that starts at 3 and one CharmState for each charm in the game
 * data. initialize brings the saved list in line with the current data by adding, initializing and
 * pruning states. The static helpers pick random charms from the game data by rarity, with fixed
 * odds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameDataEditor;

[System.Serializable]
public class PlayerCharmData
{
    public int cp;
	public List<CharmState> charmStates;

    public PlayerCharmData()
    {
        cp = 3;
        charmStates = new List<CharmState>();
    }

    /// <summary>
    /// Adds a state for each charm that has none and calls initialize on each state that matches a
    /// charm. It then drops saved states whose id no longer matches any charm, so removed charms
    /// leave the save.
    /// </summary>
    public void initialize()
    {
        List<GDECharmData> charmDatas = GDEDataManager.GetAllItems<GDECharmData>();

        for (int i = 0; i < charmDatas.Count; i++)
        {

            CharmState charm = getCharmState(charmDatas[i].Key);
            if(charm == null)
            {
                charm = new CharmState();
                charm.setId(charmDatas[i].Key);
                charmStates.Add(charm);
            }

            charm.initialize();
        }

        charmStates.RemoveAll(x => charmDatas.Find(y => y.Key == x.id) == null);
    }

    public CharmState getCharmState(string p_key)
    {
        CharmState state = charmStates.Find(x => x.id == p_key);
        return state;
    }

    public static GDECharmData getRandomCharm()
    {
        GDECharmData charmData = null;

        List<GDECharmData> charmDatas = GDEDataManager.GetAllItems<GDECharmData>();
        // Random.Range with ints returns 0 to 99, so values 0 to 80 (81 of 100) give COMMON and 81
        // to 99 (19 of 100) give RARE.
        int randomIndex = UnityEngine.Random.Range(0, 100);
        if (randomIndex <= 80)
        {
            charmDatas = charmDatas.FindAll(x => x.rarity.Equals("COMMON"));
            // If the rarity filter leaves an empty list, Range(0, 0) returns 0 and indexing the
            // list throws.
            charmData = charmDatas[UnityEngine.Random.Range(0, charmDatas.Count)];
        }
        else
        {
            charmDatas = charmDatas.FindAll(x => x.rarity.Equals("RARE"));
            charmData = charmDatas[UnityEngine.Random.Range(0, charmDatas.Count)];
        }

        return charmData;
    }

    public static GDECharmData getRandomCharmLucky()
    {
        GDECharmData charmData = null;

        List<GDECharmData> charmDatas = GDEDataManager.GetAllItems<GDECharmData>();
        // Out of 0 to 99: 0 to 50 (51%) is COMMON, 51 to 80 (30%) is RARE, and 81 to 99 (19%) is
        // EPIC.
        int randomIndex = UnityEngine.Random.Range(0, 100);
        if (randomIndex <= 50)
        {
            charmDatas = charmDatas.FindAll(x => x.rarity.Equals("COMMON"));
            charmData = charmDatas[UnityEngine.Random.Range(0, charmDatas.Count)];
        }
        else if(randomIndex <= 80)
        {
            charmDatas = charmDatas.FindAll(x => x.rarity.Equals("RARE"));
            charmData = charmDatas[UnityEngine.Random.Range(0, charmDatas.Count)];
        }
        else
        {
            charmDatas = charmDatas.FindAll(x => x.rarity.Equals("EPIC"));
            // FindAll returned a new list, so removing the four excluded epic charms here leaves
            // the game data list unchanged.
            charmDatas.RemoveAll(x => x.Key.Equals(GDEItemKeys.Charm_peppermintOfSouls) ||
                                      x.Key.Equals(GDEItemKeys.Charm_fourEyesCharm) ||
                                      x.Key.Equals(GDEItemKeys.Charm_candyBurstCharm) ||
                                      x.Key.Equals(GDEItemKeys.Charm_sugarBombCharm));
            charmData = charmDatas[UnityEngine.Random.Range(0, charmDatas.Count)];
        }

        return charmData;
    }

    /// <summary>
    /// Always picks an EPIC charm, with the same four charms left out as in getRandomCharmLucky.
    /// </summary>
    public static GDECharmData getRandomEpicCharm()
    {
        GDECharmData charmData = null;

        List<GDECharmData> charmDatas = GDEDataManager.GetAllItems<GDECharmData>();        

        charmDatas = charmDatas.FindAll(x => x.rarity.Equals("EPIC"));
        charmDatas.RemoveAll(x => x.Key.Equals(GDEItemKeys.Charm_peppermintOfSouls) ||
                                    x.Key.Equals(GDEItemKeys.Charm_fourEyesCharm) ||
                                    x.Key.Equals(GDEItemKeys.Charm_candyBurstCharm) ||
                                    x.Key.Equals(GDEItemKeys.Charm_sugarBombCharm));
        charmData = charmDatas[UnityEngine.Random.Range(0, charmDatas.Count)];

        return charmData;
    }
}
