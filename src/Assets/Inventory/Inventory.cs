/*
 * Holds the party's bag as an array of slots and moves items between it, the heroes and the
 * panel's weapon, armor and consumable equipment slots. Awake publishes the component through the
 * static instance field, which this code and others read. A click on a bag slot selects it and
 * refreshes the description and statistics; SetInEquipSlot then relies on that selection to swap
 * the chosen item into an equipment slot and send back any item active there. CleanAll destroys
 * the items in the bag, on the heroes and in the panel slots, and the two FromSave methods rebuild
 * items from saved indexes through the prefab lists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The party's bag behind the inventory panel.
/// </summary>
public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if more than one Inventory wakes, the last one is kept.
    /// </summary>
    public static Inventory instance;

    public InventorySlot[] invetorySlots;
    public InventorySlot currentlySelectedInventorySlot;
    public InventoryEquipmentSlot currentlySelectedEquipmentSlot;

    // The item prefabs, one list per kind, found by itemIndex when a save is loaded.
    public List<BaseItem> weaponPrefabs;
    public List<BaseItem> armorPrefabs;
    public List<BaseItem> consumablePrefabs;

    void Awake()
    {
        instance = this;
    }

    public void TakeItem(BaseItem item, bool playSound)
    {
        // A lockpick never takes a slot: its count is added to the panel's static counter and the
        // object is destroyed.
        if (item is Lockpick)
        {
            InventoyPanelController.lockpicks += (item as Lockpick).numLockpikcs;
            Destroy(item.gameObject);
            return;
        }

        // The item goes into the first empty slot; when every slot is full the loop ends with the
        // item unstored and no sound played.
        for (int i = 0; i < invetorySlots.Length; i++)
        {
            if (!invetorySlots[i].hasItem)
            {
                invetorySlots[i].StoreItem(item);

                if (playSound)
                {
                    SFXController.instance.TakeItemSound();
                }
                return;
            }
        }
    }

    public void InventorySlotClicked(InventorySlot slot)
    {
        // A click on the slot that is already selected, or on an empty one, deselects, so a second
        // click toggles the selection off. Choosing a bag slot also clears the equipment
        // selection.
        if (slot.hasItem && slot != currentlySelectedInventorySlot)
        {
            currentlySelectedEquipmentSlot = null;
            currentlySelectedInventorySlot = slot;
            ItemDescriptionController.instance.UpdateDescription(slot.ownedItem);
            InventoyPanelController.instance.UpdateStatisticsForCurrentUnit();
        }
        else
        {
            DeselectInventorySlot();
        }
    }

    public void DeselectInventorySlot()
    {
        currentlySelectedInventorySlot = null;
        ItemDescriptionController.instance.UpdateDescription(null);
        InventoyPanelController.instance.UpdateStatisticsForCurrentUnit();
    }

    public void SetInEquipSlot(InventoryEquipmentSlot slot)
    {
        // Expects a bag slot chosen through InventorySlotClicked; both it and its item are read
        // without a null check.
        InventorySlot inventorySlot = currentlySelectedInventorySlot;
        BaseItem item = inventorySlot.ownedItem;
        BaseUnit unit = InventoyPanelController.instance.unit;

        // The type must match the slot, and a set equipTarget must have the panel unit's exact
        // runtime type. Example: a target of type A and a unit of a subclass of A give different
        // GetType results, so nothing happens.
        if (item.type != slot.type || (item.equipTarget != null && item.equipTarget.GetType() != unit.GetType()))
        {
            return;
        }

        // The bag slot is emptied before the old item is returned, so TakeItem can put that old
        // item into this same slot if it is the first empty one.
        inventorySlot.UnequipItem();

        if (slot.hasActiveItem)
        {
            BaseItem equippedItem = slot.activeItem;
            TakeItem(equippedItem, false);
            slot.DismissItem(equippedItem);
        }

        slot.EquipNewItem(item);
        DeselectInventorySlot();
    }

    public void CleanAll()
    {
        for (int i = 0; i < invetorySlots.Length; i++)
        {
            if (invetorySlots[i].hasItem)
            {
                Destroy(invetorySlots[i].ownedItem.gameObject);
                invetorySlots[i].UnequipItem();
            }
        }

        List<BaseUnit> heroes = PlayerBattleParty.Instance.heroes;
        for (int i = 0; i < heroes.Count; i++)
        {
            if (heroes[i].weaponSlot != null)
            {
                Destroy(heroes[i].weaponSlot.gameObject);
            }
            if (heroes[i].armorSlot != null)
            {
                Destroy(heroes[i].armorSlot.gameObject);
            }
            if (heroes[i].consumableSlot != null)
            {
                Destroy(heroes[i].consumableSlot.gameObject);
            }
            heroes[i].UnequipWeapon();
            heroes[i].UnequipArmor();
            heroes[i].UnequipConsumable();
        }

        InventoyPanelController panel = InventoyPanelController.instance;
        InventoryEquipmentSlot[] equipmentSlots = { panel.weaponSlot, panel.armorSlot, panel.consumableSlot };
        for (int i = 0; i < equipmentSlots.Length; i++)
        {
            for (int j = 0; j < equipmentSlots[i].items.Count; j++)
            {
                Destroy(equipmentSlots[i].items[j].gameObject);
            }
            equipmentSlots[i].items.Clear();
            equipmentSlots[i].activeItem = null;
            equipmentSlots[i].hasActiveItem = false;
        }

        currentlySelectedInventorySlot = null;
        currentlySelectedEquipmentSlot = null;
    }

    public void UpdateInventoryItemsFromSave()
    {
        BoardInfo info = BoardInfo.currentBoard;

        for (int i = 0; i < invetorySlots.Length; i++)
        {
            // Each slot tries the saved weapon index, then armor, then consumable; the first that
            // matches a prefab wins, and if none does, null is stored. The three save arrays must
            // be at least as long as invetorySlots.
            BaseItem item = CreateItem(weaponPrefabs, info.weaponsInInventory[i]);
            if (item == null)
            {
                item = CreateItem(armorPrefabs, info.armorsInInventory[i]);
            }
            if (item == null)
            {
                item = CreateItem(consumablePrefabs, info.consumablesInInventory[i]);
            }
            invetorySlots[i].StoreItem(item);
        }
    }

    public void UpdateEquipmentsFromSave()
    {
        BoardInfo info = BoardInfo.currentBoard;
        InventoyPanelController panel = InventoyPanelController.instance;
        List<BaseUnit> heroes = PlayerBattleParty.Instance.heroes;

        // Hero i reads entry i of each equipped array, so the save arrays must follow the party's
        // order and cover every hero.
        for (int i = 0; i < heroes.Count; i++)
        {
            BaseItem weapon = CreateItem(weaponPrefabs, info.weaponsEquiped[i]);
            if (weapon != null)
            {
                heroes[i].EquipWeapon(weapon as Weapon);
                AddToEquipmentSlot(panel.weaponSlot, weapon);
            }

            BaseItem armor = CreateItem(armorPrefabs, info.armorsEquiped[i]);
            if (armor != null)
            {
                heroes[i].EquipArmor(armor as Armor);
                AddToEquipmentSlot(panel.armorSlot, armor);
            }

            BaseItem consumable = CreateItem(consumablePrefabs, info.consumablesEquiped[i]);
            if (consumable != null)
            {
                heroes[i].EquipConsumable(consumable as Consumable);
                AddToEquipmentSlot(panel.consumableSlot, consumable);
            }
        }
    }

    protected BaseItem CreateItem(List<BaseItem> prefabs, int itemIndex)
    {
        // A linear search, and the first prefab with a matching itemIndex wins. An index of 0 or
        // below skips the loop and gives null, which marks an empty entry. Example: prefab indexes
        // 3 and 5 with itemIndex 5 instantiate the second; with 7, null.
        for (int i = 0; i < prefabs.Count && itemIndex > 0; i++)
        {
            if (prefabs[i].itemIndex == itemIndex)
            {
                return Instantiate(prefabs[i]);
            }
        }

        return null;
    }

    protected void AddToEquipmentSlot(InventoryEquipmentSlot slot, BaseItem item)
    {
        // The item is kept hidden under the panel slot and listed in its items, so CleanAll can
        // later destroy it with the rest.
        item.transform.parent = slot.transform;
        item.transform.localPosition = new Vector3(0, 0, -50);
        item.gameObject.SetActive(false);
        slot.items.Add(item);
    }
}
