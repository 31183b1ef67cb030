using DG.Tweening;
using UnityEngine;

/// <summary>
/// A bag slot holding at most one item; hasItem is kept equal to ownedItem != null.
/// </summary>
public class InventorySlot : MonoBehaviour
{
    public BaseItem ownedItem;
    public bool hasItem;
    public float scale = 1.0f;

    /// <summary>
    /// Both items must already sit in slots. Both are emptied before either store, so each
    /// StoreItem takes the empty-slot path instead of swapping again.
    /// </summary>
    public static void SwitchItems(BaseItem item1, BaseItem item2)
    {
        if (item1 != null && item2 != null)
        {
            InventorySlot firstItemInventorySlot = item1.inventorySlot;
            InventorySlot secondItemInventorySlot = item2.inventorySlot;

            firstItemInventorySlot.UnequipItem();
            secondItemInventorySlot.UnequipItem();

            firstItemInventorySlot.StoreItem(item2);
            secondItemInventorySlot.StoreItem(item1);
        }
    }

    //function that is called when we are trying to store item
    public void StoreItem(BaseItem item)
    {
        if (item == null)
        {
            return;
        }

        //if was like, so we are trying to switch it with unstored item
        if (hasItem)
        {
            //so the item that we trying to store could be only as unstored item
            if (item.isInInventory)
            {
                SwitchItems(ownedItem, item);
            }
        }
        else
        {
            ownedItem = item;
            hasItem = true;

            // The item's previous slot is released so no two slots reference the same item.
            if(item.inventorySlot != null)
            {
                item.inventorySlot.UnequipItem();
            }
            item.inventorySlot = this;
            item.isInInventory = true;
            UpdateItem();
        }
    }

    public void UpdateItem()
    {
        if (hasItem)
        {
            ownedItem.transform.parent = transform;
            ownedItem.transform.localPosition = new Vector3(0, 0, -50);
            ownedItem.transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    /// <summary>
    /// Breaks the link in both directions but leaves the transform parented here; the next
    /// StoreItem or equip repositions it.
    /// </summary>
    public void UnequipItem()
    {
        if (hasItem)
        {
            ownedItem.isInInventory = false;
            ownedItem.inventorySlot = null;
            hasItem = false;
            ownedItem = null;
        }
    }
    public void ClickedInventorySlot()
    {
        Inventory.instance.InventorySlotClicked(this);
    }
}
