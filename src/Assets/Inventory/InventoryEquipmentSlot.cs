/*
 * Drives one equipment slot (weapon, armor or consumable) in the inventory panel. A click selects
 * the slot, returns its item to the inventory, uses a consumable, or passes to
 * Inventory.SetInEquipSlot when an inventory slot is already selected. Selection is shared state
 * on the Inventory singleton, and SelectionAnimation pulses the slot only while that field still
 * points here. EquipNewItem and DismissItem keep the slot and the unit's equipment in step and
 * refresh the panel's stats, while SetActiveItem only swaps which item object is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class InventoryEquipmentSlot : MonoBehaviour
{
    /// <summary>
    /// Every item placed here by EquipNewItem, whichever unit it belongs to; DismissItem removes
    /// from it, and the panel's SynchronizeEquipment walks this list.
    /// </summary>
    public List<BaseItem> items;
    public bool hasActiveItem;
    public BaseItem activeItem;
    
    /// <summary>
    /// Unit that DismissItem unequips from; set from the panel's current unit on equip and from the
    /// item's Owner in SetActiveItem.
    /// </summary>
    public BaseUnit owner;
    public EquipType type;

    /// <summary>
    /// Uniform local scale given to items parented under this slot.
    /// </summary>
    protected float scale = 1.3f;

    /// <summary>
    /// With no inventory slot selected, the shared selection decides the branch: no selection
    /// selects this slot, a second click on this selected non-consumable slot returns its item, and
    /// a second click on this selected consumable slot tries to use it.
    /// </summary>
    public void EquipmentSlotClicked()
    {
        if (Inventory.instance.currentlySelectedInventorySlot == null)
        {
            if (Inventory.instance.currentlySelectedEquipmentSlot == null)
            {
                TrySelectEquipmentSlot();
            }
            else if (Inventory.instance.currentlySelectedEquipmentSlot == this && type != EquipType.Consumable)
            {
                if (hasActiveItem)
                {
                    // TakeItem must run before DismissItem, because DismissItem sets activeItem to
                    // null.
                    Inventory.instance.TakeItem(activeItem, true);
                    DismissItem(activeItem);
                    Inventory.instance.currentlySelectedEquipmentSlot = null;
                }
                // Returning here skips the equip check below.
                return;
            }
            //Additional code for Consumable Items
            else if(Inventory.instance.currentlySelectedEquipmentSlot == this && type == EquipType.Consumable)
            {
                if ((activeItem as Consumable).CanBeUsedOnUnit(activeItem.Owner))
                {
                    // The owner is kept in a local; the unit is then unequipped through it, and
                    // the consumable slot is emptied with SetActiveItem(null).
                    BaseUnit tempOwner = activeItem.Owner;
                    (activeItem as Consumable).UseItemInInventory();
                    tempOwner.UnequipConsumable();
                    InventoyPanelController.instance.consumableSlot.SetActiveItem(null);
                    Inventory.instance.currentlySelectedEquipmentSlot = null;
                }
                else
                {
                    // A consumable that cannot be used on its owner only deselects the slot.
                    Inventory.instance.currentlySelectedEquipmentSlot = null;
                }
            }
        }

        // When an inventory slot is selected, the block above is skipped entirely and the click
        // becomes an equip request.
        if (Inventory.instance.currentlySelectedInventorySlot != null)
        {
            TryEquipItem();
        }
    }

    public void TrySelectEquipmentSlot()
    {
        // Only a slot holding an item can be selected; any inventory selection is cleared first,
        // so only one kind of slot is selected at a time.
        if (hasActiveItem)
        {
            // deselect inventory slots, 'cause equipment is selected
            if (Inventory.instance.currentlySelectedInventorySlot != null)
                Inventory.instance.DeselectInventorySlot();
            // and then select equipment slot back
            Inventory.instance.currentlySelectedEquipmentSlot = this;
            ItemDescriptionController.instance.UpdateDescription(activeItem);
            StartCoroutine(SelectionAnimation());
        }
    }

    public IEnumerator SelectionAnimation()
    {
        Vector3 defaultScale = Vector3.one;
        Vector3 scaling = new Vector3(1.1f, 1.1f, 1.1f);
        // Read just after TrySelectEquipmentSlot sets the selection to this slot, so it refers to
        // this slot.
        InventoryEquipmentSlot slot = Inventory.instance.currentlySelectedEquipmentSlot;


        // Each half-second pass tweens from 1.1 back to the current scale, until another slot is
        // selected or the selection is cleared.
        while (Inventory.instance.currentlySelectedEquipmentSlot == this)
        {
            slot.transform.DOScale(scaling, 0.5f).From();
            yield return new WaitForSeconds(0.5f);
        }
        slot.transform.localScale = defaultScale;
    }

    public void TryEquipItem()
    {
        Inventory.instance.SetInEquipSlot(this);
    }

    /// <summary>
    /// Places the item at z -50 under this slot at scale 1.3, records it, equips it on the panel's
    /// current unit by type, then refreshes the stat texts.
    /// </summary>
    public void EquipNewItem(BaseItem item)
    {
        item.transform.parent = transform;
        item.transform.localPosition = new Vector3(0, 0, -50);

        hasActiveItem = true;
        activeItem = item;
        items.Add(item);
        owner = InventoyPanelController.instance.unit;
        item.transform.localScale = new Vector3(scale, scale, scale);
        // The type picks the unit's equip call, and the cast uses 'as', so the item's class must
        // match its type.
        if (item.type == EquipType.Weapon)
        {
            InventoyPanelController.instance.unit.EquipWeapon(item as Weapon);
        }
        else if (item.type == EquipType.Armor)
        {
            InventoyPanelController.instance.unit.EquipArmor(item as Armor);
        }
        else if(item.type == EquipType.Consumable)
        {
            InventoyPanelController.instance.unit.EquipConsumable(item as Consumable);
        }
        InventoyPanelController.instance.UpdateStatisticsForCurrentUnit();
    }

    /// <summary>
    /// Acts on owner rather than the panel's unit, i.e. whichever unit the slot was last set to.
    /// </summary>
    public void DismissItem(BaseItem item)
    {
        if (item.type == EquipType.Weapon)
        {
            owner.UnequipWeapon();
        }
        else if (item.type == EquipType.Armor)
        {
            owner.UnequipArmor();
        }
        else if(item.type == EquipType.Consumable)
        {
            owner.UnequipConsumable();
        }
        items.Remove(item);
        hasActiveItem = false;
        activeItem = null;
        InventoyPanelController.instance.UpdateStatisticsForCurrentUnit();
    }

    /// <summary>
    /// Changes only which item object is visible, not the unit or the items list: null hides the
    /// current item and empties the slot; otherwise the old item is hidden, the new one shown, and
    /// owner taken from it.
    /// </summary>
    public void SetActiveItem(BaseItem item)
    {
        if(item == null)
        {
            hasActiveItem = false;
            if(activeItem != null)
            {
                activeItem.gameObject.SetActive(false);
                activeItem = null;
            }
        }
        else
        {
            if (activeItem != null)
            {
                activeItem.gameObject.SetActive(false);
            }
            activeItem = item;
            owner = item.Owner;
            activeItem.gameObject.SetActive(true);
            hasActiveItem = true;
        }
    }
}
