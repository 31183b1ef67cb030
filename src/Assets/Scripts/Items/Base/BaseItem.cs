/*
 * Declares the equipment categories, the skill names, and the base component that holds the stat
 * bonuses, equip state, inventory slot and owner shared by the item types.
 */
using UnityEngine;

public enum EquipType
{
    Weapon,
    Armor,
    Consumable,
    Count
}

public enum SkillName
{
    Spotting,
    Smash,
    Lockpicking,
    Acrobatics,
    ArcaneLore,
    Healing,
    Count
}

[System.Serializable]	
public class BaseItem : MonoBehaviour
{		
	public int bonusHP;
	public int bonusAttack;
	public int bonusDefense;
	public int bonusDamage;
	public int bonusSpeed;
	public int bonusSkill;
	public int bonusActionPoints;
    public int duration;

    public int itemIndex;

    public SpriteRenderer visual;

	/// <summary>
	/// Defaults to Count, the entry after the real categories, until a concrete type is assigned.
	/// </summary>
	public EquipType type = EquipType.Count;
	public bool isEquipped = true;
	public bool isInInventory = false; 
    public InventorySlot inventorySlot;

	public string itemName = "ItemName";
	public string itemDescription = "Item description";

	public BaseUnit equipTarget;

    public BaseUnit owner;

    public BaseUnit Owner { 
        get {
            return owner;
        } 
        set {
            owner = value;
        }
    }
}
