/*
 * Serializable per-treasure record of its id and how often it was eaten, starting at zero.
 */
using System;
using GameDataEditor;

[Serializable]
public class TreasureState
{
    #region Properties
    public string id;    
    public int eatenCount;
    #endregion

    #region Constructors
    public TreasureState()
    {
        id = string.Empty;        
        eatenCount = 0;
    }    
    #endregion
}
