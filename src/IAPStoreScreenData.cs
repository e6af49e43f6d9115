/*
 * Serializable IAP store screen state; currentCart starts at zero.
 */
using System;
using UnityEngine;

[System.Serializable]
public class IAPStoreScreenData
{
    public int currentCart;

    public IAPStoreScreenData()
    {
        currentCart = 0;
    }
}
