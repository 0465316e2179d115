/*
 * Reports whether the Inventory holds at least one of itemId; false while no Inventory exists.
 */
using UnityEngine;

public class UICollectableCell : MonoBehaviour
{
    public string itemId;          // the collectable shown in this cell

    public bool HasItem()
    {
        if (!Inventory.instance)
            return false;

        InventoryItem item = Inventory.instance.GetItem(itemId);
        return item && item.stackCount > 0;
    }
}
