/*
 * Adds skillGain to the BonusSkill of the unit selected in the inventory panel when it shares the
 * owner's team, then clears the panel's consumable slot and destroys the tome. In battle the
 * inherited method does nothing.
 */
using UnityEngine;

public class KnowledgeTome : Consumable {

    public int skillGain = 1;

    public override void UseItemInInventory()
    {
        BaseUnit unit = InventoyPanelController.instance.unit;
        
        if(CanBeUsedOnUnit(unit))
        {
            SFXController.instance.HealingSound();
            unit.BonusSkill += skillGain;
            
            InventoyPanelController.instance.consumableSlot.activeItem = null;
            InventoyPanelController.instance.consumableSlot.hasActiveItem = false;
            InventoyPanelController.instance.UpdateStatisticsForCurrentUnit();
            
            Destroy(this.gameObject);
        }
    }

    public override bool CanBeUsedOnUnit(BaseUnit unit)
    {
        // Only the team is checked, so dead units are accepted as well.
        if(unit.team == this.Owner.team)
        {
            return true;
        }
        
        return false;
    }
}
