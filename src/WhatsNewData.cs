/*
 * Serializable flag for whether the what's-new screen was shown.
 */
using System;
using UnityEngine;

[Serializable]
public class WhatsNewData
{
    public bool shown1;

    public WhatsNewData()
    {
        
    }
}
