/*
 * Runs the per-unit inventory panel. ShowPanel picks a party member by index, fills the stat texts
 * and mirrors that unit's equipped items into the three equipment slots; NextUnit and PreviousUnit
 * cycle through the party the same way, skipping null entries. Each stat is coloured by the sign
 * of its bonus, and while an inventory item is selected the change it would bring over the
 * equipped item is appended. Before opening, closing or switching units, SynchronizeEquipment
 * re-equips slot items that have lost their owner. The panel is hidden by moving it off screen,
 * and its open state is mirrored into StaticsKeeper.SomethingIsShowing so it will not open over
 * another overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InventoyPanelController : MonoBehaviour
{

    /// <summary>
    /// Lockpick count shared across the game; Awake and the main menu reset it to 10, and ShowPanel
    /// writes it into lockpicksText.
    /// </summary>
    public static int lockpicks = 0;
    /// <summary>
    /// Singleton set in Awake; equipment slots and other code reach the panel through it.
    /// </summary>
    public static InventoyPanelController instance;

    [Header("GameObjects")]

    public GameObject inventoryGO;
    public GameObject infoGO;

    [Header("Texts")]
    public Text unitName;
    public Text unitClass;
    public Text unitHP;
    public Text unitDamage;
    public Text unitAttack;
    public Text unitDefense;
    public Text unitSpeed;
    public Text unitSkill;
    public Text lockpicksText;

    [Header("Images")]
    public Image portrait;
    public Image skillImage;
    /// <summary>
    /// These three slots display the current unit's equipment; UpdateEquipment fills them from the
    /// unit's own weaponSlot, armorSlot and consumableSlot.
    /// </summary>
    public InventoryEquipmentSlot weaponSlot;
    public InventoryEquipmentSlot armorSlot;
    public InventoryEquipmentSlot consumableSlot;

    [Header("Misc")]
    public Sprite[] skillIcons;
    public Inventory inventory;
    /// <summary>
    /// Unit currently shown; set by ShowPanel, NextUnit and PreviousUnit and refreshed through
    /// UpdateStatisticsForCurrentUnit.
    /// </summary>
    public BaseUnit unit;
    public Sprite ripVisual;
    /// <summary>
    /// Index into PlayerBattleParty.partyUnits of the shown unit.
    /// </summary>
    public int unitIndex;
    /// <summary>
    /// Kept alongside StaticsKeeper.SomethingIsShowing; ClosePanel acts only when both are true.
    /// </summary>
    public bool showing = false;

    public AudioSource audioSource;
    public AudioClip switchInventoryInfoSFX;

    void Awake()
    {
        instance = this;
        lockpicks = 10;
    }

    public void ChangeToInventory()
    {
        if (SoundController.soundEnabled)
            audioSource.PlayOneShot(switchInventoryInfoSFX);

        inventoryGO.SetActive(true);
        infoGO.SetActive(false);
    }

    public void ChangeToInfo()
    {
        if (SoundController.soundEnabled)
            audioSource.PlayOneShot(switchInventoryInfoSFX);

        // Both selections are dropped when leaving the inventory view.
        inventory.currentlySelectedEquipmentSlot = null;
        inventory.currentlySelectedInventorySlot = null;
        inventoryGO.SetActive(false);
        infoGO.SetActive(true);
    }

    /// <summary>
    /// Does nothing for a null unit. Each text first shows the unit's total, green for a positive
    /// bonus, white for zero and red for a negative one. If a selected inventory item has no
    /// equipTarget or one of the same runtime type as this unit, its differences then overwrite the
    /// affected texts.
    /// </summary>
    public void UpdateUnitStatistics(BaseUnit unit)
    {
        if (unit != null)
        {
            //update stats
            portrait.sprite = unit.UnitPortrait;
            unitName.text = unit.unitName;
            unitClass.text = unit.unitType.ToString();

            unitHP.text = unit.HP.ToString();
            if (unit.BonusHP > 0)
            {
                unitHP.color = Color.green;
            }
            else if (unit.BonusHP == 0)
            {
                unitHP.color = Color.white;
            }
            else
            {
                unitHP.color = Color.red;
            }

            unitDamage.text = unit.Damage.ToString();
            if (unit.BonusDamage > 0)
            {
                unitDamage.color = Color.green;
            }
            else if (unit.BonusDamage == 0)
            {
                unitDamage.color = Color.white;
            }
            else
            {
                unitDamage.color = Color.red;
            }

            unitAttack.text = unit.Attack.ToString();
            if (unit.BonusAttack > 0)
            {
                unitAttack.color = Color.green;
            }
            else if (unit.BonusAttack == 0)
            {
                unitAttack.color = Color.white;
            }
            else
            {
                unitAttack.color = Color.red;
            }

            unitDefense.text = unit.Defense.ToString();
            if (unit.BonusDefense > 0)
            {
                unitDefense.color = Color.green;
            }
            else if (unit.BonusDefense == 0)
            {
                unitDefense.color = Color.white;
            }
            else
            {
                unitDefense.color = Color.red;
            }

            unitSpeed.text = unit.Speed.ToString();
            if (unit.BonusSpeed > 0)
            {
                unitSpeed.color = Color.green;
            }
            else if (unit.BonusSpeed == 0)
            {
                unitSpeed.color = Color.white;
            }
            else
            {
                unitSpeed.color = Color.red;
            }

            // Skill icon comes from skillIcons by enum index; the value shown is the total Skill.
            skillImage.sprite = skillIcons[(int)unit.skillName];
            unitSkill.text = unit.Skill.ToString();
            if (unit.BonusSkill > 0)
            {
                unitSkill.color = Color.green;
            }
            else if (unit.BonusSkill == 0)
            {
                unitSkill.color = Color.white;
            }
            else
            {
                unitSkill.color = Color.red;
            }

            // Items targeting another unit class get no preview, leaving the plain totals.
            if (Inventory.instance.currentlySelectedInventorySlot != null && Inventory.instance.currentlySelectedInventorySlot.ownedItem != null)
                if (Inventory.instance.currentlySelectedInventorySlot.ownedItem.equipTarget == null || Inventory.instance.currentlySelectedInventorySlot.ownedItem.equipTarget.GetType() == unit.GetType())
                {
                    BaseItem selected = Inventory.instance.currentlySelectedInventorySlot.ownedItem;
                    //full item info for hero
                    BaseItem currentlyEquiped = null;
                    if (selected.type == EquipType.Weapon)
                    {
                        if (weaponSlot.hasActiveItem)
                        {
                            currentlyEquiped = weaponSlot.activeItem;
                        }
                    }
                    else if (selected.type == EquipType.Armor)
                    {
                        if (armorSlot.hasActiveItem)
                        {
                            currentlyEquiped = armorSlot.activeItem;
                        }
                    }

                    int bonusHP = selected.bonusHP;
                    int bonusDamage = selected.bonusDamage;
                    int bonusAttack = selected.bonusAttack;
                    int bonusDefense = selected.bonusDefense;
                    int bonusSpeed = selected.bonusSpeed;
                    int bonusSkill = selected.bonusSkill;

                    // The preview is the net change of a swap: a selected weapon with bonusDamage
                    // 5 against an equipped 3 shows "+2" in green, against 7 shows "-2" in red; an
                    // equal value leaves the text from above as it is.
                    if (currentlyEquiped != null)
                    {
                        bonusHP -= currentlyEquiped.bonusHP;
                        bonusDamage -= currentlyEquiped.bonusDamage;
                        bonusAttack -= currentlyEquiped.bonusAttack;
                        bonusDefense -= currentlyEquiped.bonusDefense;
                        bonusSpeed -= currentlyEquiped.bonusSpeed;
                        bonusSkill -= currentlyEquiped.bonusSkill;
                    }
                    if (bonusHP > 0)
                    {
                        unitHP.text = unit.HP + " +" + bonusHP;
                        unitHP.color = Color.green;
                    }
                    else if (bonusHP < 0)
                    {
                        // A negative number brings its own minus sign, so HP 20 with -3 reads
                        // "20-3"; the damage line below puts a space in, giving "12 -2".
                        unitHP.text = unit.HP + string.Empty + bonusHP;
                        unitHP.color = Color.red;
                    }

                    if (bonusDamage > 0)
                    {
                        unitDamage.text = unit.Damage + " +" + bonusDamage;
                        unitDamage.color = Color.green;
                    }
                    else if (bonusDamage < 0)
                    {
                        unitDamage.text = unit.Damage + " " + bonusDamage;
                        unitDamage.color = Color.red;
                    }

                    if (bonusAttack > 0)
                    {
                        unitAttack.text = unit.Attack + " +" + bonusAttack;
                        unitAttack.color = Color.green;
                    }
                    else if (bonusAttack < 0)
                    {
                        unitAttack.text = unit.Attack + string.Empty + bonusAttack;
                        unitAttack.color = Color.red;
                    }

                    if (bonusDefense > 0)
                    {
                        unitDefense.text = unit.Defense + " +" + bonusDefense;
                        unitDefense.color = Color.green;
                    }
                    else if (bonusDefense < 0)
                    {
                        unitDefense.text = unit.Defense + string.Empty + bonusDefense;
                        unitDefense.color = Color.red;
                    }

                    if (bonusSpeed > 0)
                    {
                        unitSpeed.text = unit.Speed + " +" + bonusSpeed;
                        unitSpeed.color = Color.green;
                    }
                    else if (bonusSpeed < 0)
                    {
                        unitSpeed.text = unit.Speed + string.Empty + bonusSpeed;
                        unitSpeed.color = Color.red;
                    }

                    if (bonusSkill > 0)
                    {
                        unitSkill.text = unit.Skill + " +" + bonusSkill;
                        unitSkill.color = Color.green;
                    }
                    else if (bonusSkill < 0)
                    {
                        unitSkill.text = unit.Skill + string.Empty + bonusSkill;
                        unitSkill.color = Color.red;
                    }
                }
        }
    }

    public void UpdateStatisticsForCurrentUnit()
    {
        UpdateUnitStatistics(unit);
    }

    /// <summary>
    /// Returns at once while this panel or any other overlay is open. Stray items are re-equipped
    /// before the unit is read, and the panel is shown by moving it to its parent's origin.
    /// </summary>
    public void ShowPanel(int index)
    {
        if (showing || StaticsKeeper.SomethingIsShowing)
            return;

        SynchronizeEquipment();
        unit = PlayerBattleParty.Instance.partyUnits[index];
        unitIndex = index;
        UpdateUnitStatistics(unit);
        UpdateEquipment();
        StaticsKeeper.SomethingIsShowing = true;
        showing = true;
        transform.localPosition = Vector3.zero;
        lockpicksText.text = lockpicks.ToString();
    }

    public void ClosePanel()
    {
        if (showing && StaticsKeeper.SomethingIsShowing)
        {
            // Items are synced before the selections are cleared, and the panel is slid 5000 units
            // to the right to hide it.
            SynchronizeEquipment();
            StaticsKeeper.SomethingIsShowing = false;
            showing = false;
            Inventory.instance.currentlySelectedEquipmentSlot = null;
            Inventory.instance.DeselectInventorySlot();
            transform.localPosition = new Vector3(5000, 0f, 0f);
        }
    }

    /// <summary>
    /// Steps forward with wraparound and skips null party entries: with four entries and index 3 it
    /// goes to 0, and if entry 0 is null, on to 1.
    /// </summary>
    public void NextUnit()
    {
        SynchronizeEquipment();

        if (SoundController.soundEnabled)
            audioSource.PlayOneShot(switchInventoryInfoSFX);

        unitIndex++;
        if (unitIndex >= PlayerBattleParty.Instance.partyUnits.Count)
            unitIndex = 0;

        while (PlayerBattleParty.Instance.partyUnits[unitIndex] == null)
        {
            if(unitIndex < PlayerBattleParty.Instance.partyUnits.Count)
            {
                unitIndex++;
                if (unitIndex >= PlayerBattleParty.Instance.partyUnits.Count)
                    unitIndex = 0;
            }
            else
            {
                Debug.LogError("No units in party?");
            }
        }
        unit = PlayerBattleParty.Instance.partyUnits[unitIndex];

        // An equipment slot selected for the previous unit is cleared along with its description.
        if (Inventory.instance.currentlySelectedEquipmentSlot != null)
        {
            Inventory.instance.currentlySelectedEquipmentSlot = null;
            ItemDescriptionController.instance.UpdateDescription(null);
            instance.UpdateStatisticsForCurrentUnit();
        }

        UpdateEquipment();
        UpdateUnitStatistics(unit);
    }

    /// <summary>
    /// Mirrors NextUnit going backwards; from index 0 it wraps to the last entry.
    /// </summary>
    public void PreviousUnit()
    {
        SynchronizeEquipment();

        if (SoundController.soundEnabled)
            audioSource.PlayOneShot(switchInventoryInfoSFX);

        unitIndex--;
        if (unitIndex < 0)
            unitIndex = PlayerBattleParty.Instance.partyUnits.Count - 1;

        while (PlayerBattleParty.Instance.partyUnits[unitIndex] == null)
        {
            if(unitIndex >= 0)
            {
                unitIndex--;
                if (unitIndex < 0)
                    unitIndex = PlayerBattleParty.Instance.partyUnits.Count - 1;
            }
            else
            {
                Debug.LogError("No units in party?");
            }
        }

        if (Inventory.instance.currentlySelectedEquipmentSlot != null)
        {
            Inventory.instance.currentlySelectedEquipmentSlot = null;
            ItemDescriptionController.instance.UpdateDescription(null);
            instance.UpdateStatisticsForCurrentUnit();
        }
        // Unlike NextUnit, unit is assigned after the selection reset, so
        // UpdateStatisticsForCurrentUnit above refreshes the previous unit; the final
        // UpdateUnitStatistics covers the new one.
        unit = PlayerBattleParty.Instance.partyUnits[unitIndex];
        UpdateEquipment();
        UpdateUnitStatistics(unit);
    }

    /// <summary>
    /// Scans only the weapon and armor slots. Each listed item with a null Owner is equipped on
    /// every hero whose runtime type equals that of the item's equipTarget.
    /// </summary>
    public void SynchronizeEquipment()
    {
        for (int i = 0; i < weaponSlot.items.Count; i++)
        {
            if (weaponSlot.items[i].Owner == null)
            {
                for (int j = 0; j < PlayerBattleParty.Instance.heroes.Count; j++)
                {
                    if (weaponSlot.items[i].equipTarget.GetType() == PlayerBattleParty.Instance.heroes[j].GetType())
                    {
                        PlayerBattleParty.Instance.heroes[j].EquipWeapon(weaponSlot.items[i] as Weapon);
                    }
                }
            }
        }
        for (int i = 0; i < armorSlot.items.Count; i++)
        {
            if (armorSlot.items[i].Owner == null)
            {
                for (int j = 0; j < PlayerBattleParty.Instance.heroes.Count; j++)
                {
                    if (armorSlot.items[i].equipTarget.GetType() == PlayerBattleParty.Instance.heroes[j].GetType())
                    {
                        PlayerBattleParty.Instance.heroes[j].EquipArmor(armorSlot.items[i] as Armor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each kind, a unit with nothing equipped while the slot still shows an item gets that
    /// item hidden and the slot emptied; otherwise SetActiveItem shows the unit's item, and it also
    /// clears the slot when handed null.
    /// </summary>
    public void UpdateEquipment()
    {
        //WEAPON
        if (unit.weaponSlot == null && weaponSlot.hasActiveItem)
        {
            weaponSlot.hasActiveItem = false;
            if (weaponSlot.activeItem != null)
            {
                weaponSlot.activeItem.gameObject.SetActive(false);
                weaponSlot.activeItem = null;
            }
        }
        else
        {
            weaponSlot.SetActiveItem(unit.weaponSlot);
        }

        //ARMOR
        if (unit.armorSlot == null && armorSlot.hasActiveItem)
        {
            armorSlot.hasActiveItem = false;
            if (armorSlot.activeItem != null)
            {
                armorSlot.activeItem.gameObject.SetActive(false);
                armorSlot.activeItem = null;
            }
        }
        else
        {
            armorSlot.SetActiveItem(unit.armorSlot);
        }

        //CONSUMBALE
        if (unit.consumableSlot == null && consumableSlot.hasActiveItem)
        {
            consumableSlot.hasActiveItem = false;
            if (consumableSlot.activeItem != null)
            {
                consumableSlot.activeItem.gameObject.SetActive(false);
                consumableSlot.activeItem = null;
            }
        }
        else
        {
            consumableSlot.SetActiveItem(unit.consumableSlot);
        }
    }
}
