/*
 * Extends Firefly so its flash overlay is drawn two sorting orders above the order it is given.
 */
using UnityEngine;

public class Torchfly : Firefly
{
    public override void setSortingOrder(int p_sortingOrder)
    {
        base.setSortingOrder(p_sortingOrder);
        m_flashOverlay.sortingOrder = p_sortingOrder + 2;
    }
}
