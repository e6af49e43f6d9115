/*
 * Saved treasure progress, holding one TreasureState for each treasure in the game data.
 */
using System;
using System.Collections.Generic;
using GameDataEditor;

[Serializable]
public class TreasureData
{
    #region Fields
    public List<TreasureState> treasureStates;
    #endregion

    #region Constructors
    public TreasureData()
    {
        treasureStates = new List<TreasureState>();
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Adds a zero-count state for each treasure that has none. Existing states are kept, including
    /// any whose treasure no longer exists, so saved counts carry over.
    /// </summary>
    public void initialize()
    {
        List<GDETreasureData> treasureDatas = GDEDataManager.GetAllItems<GDETreasureData>();

        for(int i = 0; i < treasureDatas.Count; i++)
        {
            TreasureState treasureState = getTreasureState(treasureDatas[i].Key);
            if(treasureState == null)
            {
                treasureState = new TreasureState();
                treasureState.id = treasureDatas[i].Key;
                treasureStates.Add(treasureState);
            }
        }
    }

    /// <summary>
    /// Returns null when no state has the id.
    /// </summary>
    public TreasureState getTreasureState(string p_id)
    {
        TreasureState treasureState = treasureStates.Find(x => x.id == p_id);

        return treasureState;
    }
    #endregion
}
