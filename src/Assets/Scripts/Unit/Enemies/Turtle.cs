/*
 * Turns the Spellcaster attack into healing of allies. CanAttackUnit accepts only living units on
 * Turtle's own team, TryAndGetAllTargets gathers every such unit from the target's team list, and
 * TryAttackUnits adds Damage to each one's HP.
 */
using System.Collections.Generic;
using UnityEngine;

public class Turtle : Spellcaster {

    public override bool CanAttackUnit(BaseUnit unit) {
        if (unit != null && unit.IsDead == false && unit.team == team) {
            return true;
        }
        return false;
    }
    public override void TryAttackUnits(List<BaseUnit> units) {
        for (int i = 0; i < units.Count; i++) {
            // HP goes up by Damage, so a Damage of 5 raises a unit at 12 HP to 17; no cap is
            // applied here.
            units[i].HP += Damage;
        }
    }

    public override List<BaseUnit> TryAndGetAllTargets(BaseUnit target) {
        List<BaseUnit> units = new List<BaseUnit>();
        for (int i = 0; i < target.teamController.units.Count; i++) {
            if (CanAttackUnit(target.teamController.units[i])) {
                units.Add(target.teamController.units[i]);
            }
        }

        return units;
    }
}
