/*
 * Applies a temporary attack, damage and defense buff by spawning a StatsBuffController from a
 * prefab and copying this item's bonuses into it. Outside battle it targets the unit shown in the
 * inventory panel, applies the buff at once and clears the panel's consumable slot. In battle it
 * plays the heal effect, waits one second, applies the buff and clears the active unit's
 * consumable slot. Both paths destroy the potion afterwards.
 */
using UnityEngine;
using System.Collections;

public class CombatPotion : Consumable {

    public GameObject statsBuffPrefab;

    public override void UseItemInInventory()
    {
        BaseUnit unit = InventoyPanelController.instance.unit;

        if(CanBeUsedOnUnit(unit))
        {
            SFXController.instance.HealingSound();

            GameObject go = Instantiate(statsBuffPrefab);
            StatsBuffController buff = go.GetComponent<StatsBuffController>();
            buff.bonusDamage = bonusDamage;
            buff.bonusAttack = bonusAttack;
            buff.bonusDefense = bonusDefense;

            buff.affectedUnit = unit;
            buff.BuffUnit();

            InventoyPanelController.instance.consumableSlot.activeItem = null;
            InventoyPanelController.instance.consumableSlot.hasActiveItem = false;
            InventoyPanelController.instance.UpdateStatisticsForCurrentUnit();

            Destroy(this.gameObject);
        }
    }

    public override void UseItemInBattle(BaseUnit unit)
    {
        if(CanBeUsedOnUnit(unit))
        {
            // The object is activated before the coroutine starts because Unity cannot run a
            // coroutine on an inactive GameObject.
            this.gameObject.SetActive(true);
            StartCoroutine(UseItemInBattleAnim(unit));
        }
    }

    public IEnumerator UseItemInBattleAnim(BaseUnit unit)
    {
        SFXController.instance.HealingSound();

        BattleEffectsController.instance.DoAttackEffect(BattleEffectsController.instance.healingEffectPrefab, 
                                                        unit.healEffectStartPosition, unit, false);

        yield return new WaitForSeconds(1f);

        GameObject go = Instantiate(statsBuffPrefab);
        StatsBuffController buff = go.GetComponent<StatsBuffController>();
        buff.bonusDamage = bonusDamage;
        buff.bonusAttack = bonusAttack;
        buff.bonusDefense = bonusDefense;

        buff.affectedUnit = unit;
        buff.BuffUnit();

        // Clears the consumable slot of the battle's active unit, which may be a different unit
        // from the one that received the buff.
        InBattleConsumableSlot.instance.currentConsumable = null;
        BattleLogicController.Instance.activeUnit.HasConsumable = false;
        BattleLogicController.Instance.activeUnit.consumableSlot = null;
        InBattleConsumableSlot.instance.UpdateConsumable();
        
        Destroy(this.gameObject);
    }

    public override bool CanBeUsedOnUnit(BaseUnit unit)
    {
        // Only living units on the owner's team qualify.
        if(!unit.IsDead && unit.team == this.Owner.team)
        {
            return true;
        }

        return false;
    }

}
