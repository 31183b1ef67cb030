/*
 * Holds one side's units in fixed position slots and runs that side's part of a turn. When the
 * battle controller hands over the active unit, a player unit waits for a target in a coroutine,
 * an enemy unit picks one through AutoSelectTarget, and a unit with no target ends its turn at
 * once by nudging OnGoingActions. The static isWaitingForTargetSelection flag is shared with the
 * consumable slot and the battle controller's state guard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeamLogicController : MonoBehaviour
{

    public Team team;
    public BaseUnit activeUnit;
    public BaseUnit targetSelected;

    /// <summary>
    /// Indexed by UnitPosition; positions uses the same indices for the slot transforms.
    /// </summary>
    public List<BaseUnit> units = new List<BaseUnit>(4);

    public List<Transform> positions = new List<Transform>(4);

    public static bool isWaitingForTargetSelection = false;

    private void Awake() {
        // One null per UnitPosition so slots can be read and assigned by index; removals null
        // entries rather than shrinking the list.
        for (int i = 0; i < (int)UnitPosition.Count; i++){
            units.Add(null);
        }
    }

    public void GiveControlToUnit(BaseUnit unit){
        if(!units.Contains(unit)){
            Debug.LogError("What?");
        }

        activeUnit = BattleLogicController.Instance.activeUnit;
        // Marked as having acted before anything else, so the unit is not chosen again this turn
        // even when it has no target.
        activeUnit.attackedThisTurn = true;
        if (unit.team == Team.Player){
            
            if(activeUnit.HasPossibleTarget()){
                targetSelected = null;
                activeUnit.StartCoroutine(activeUnit.DoActiveAnimation());
               StartCoroutine(WaitForTargetSelection());
                
            }else {
                

                // +1 then -1 runs the zero-count path at once: the win/lose check and otherwise
                // selection of the next unit, all before this method returns.
                BattleLogicController.Instance.OnGoingActions+=1;
                BattleLogicController.Instance.OnGoingActions-=1;

                 
            }
        } else {
            if(activeUnit.HasPossibleTarget()){
                // Expands the chosen target into every unit the attack affects; nothing happens if
                // that list is empty.
                List<BaseUnit> allTargets = activeUnit.TryAndGetAllTargets(AutoSelectTarget());
                if(allTargets.Count>0){
                    activeUnit.StartAttackAction(allTargets);
                }
            }else {
                

                BattleLogicController.Instance.OnGoingActions+=1;
                BattleLogicController.Instance.OnGoingActions-=1;

            }
        }
    }

    public BaseUnit AutoSelectTarget(){
        
        TeamLogicController targetTeam = null;
        // A healer looks at the Enemy team, which for the enemy controller calling this is its own
        // side.
        if(!activeUnit.isHealer)
            targetTeam = BattleLogicController.Instance.teams[(int)Team.Player]; 
        else
            targetTeam = BattleLogicController.Instance.teams[(int)Team.Enemy];
        
        BaseUnit bestTarget = null;
        for(int i = 0; i < targetTeam.units.Count; i++){
            BaseUnit targetUnit = targetTeam.units[i];
            if(targetUnit == null || targetUnit.IsDead || !(activeUnit.CanAttackUnit(targetUnit)))
                continue;

            if(bestTarget == null) 
                bestTarget = targetUnit;

            else {
                
                // Expected damage is the unit's Damage when HitSuccess passes, else 1.
                int bestTargetDamage = BaseUnit.HitSuccess(activeUnit.Attack, bestTarget.Defense) ? activeUnit.Damage : 1;
                int targetUnitDamage = BaseUnit.HitSuccess(activeUnit.Attack, targetUnit.Defense) ? activeUnit.Damage : 1;
                
                // Prefers the target needing fewer hits, but only while the current best would
                // survive one hit. Example: best HP 10 against damage 4 gives 2, a candidate with
                // HP 5 gives 1, and 10 - 4 > 0, so the candidate wins; a best with HP 3 would be
                // kept.
                if((bestTarget.HP / bestTargetDamage) > (targetUnit.HP / targetUnitDamage) && bestTarget.HP - bestTargetDamage > 0){
                    bestTarget = targetUnit;
                }
            }
        }

        return bestTarget;

    }

    public IEnumerator WaitForTargetSelection(){
        BattleLogicController.Instance.BattleLogicState = BattleState.WaitingForPlayerInput;
        isWaitingForTargetSelection = true;
        // Stops waiting when a target is set, when a used consumable clears the flag, or when the
        // map screen is showing.
        while(targetSelected == null && isWaitingForTargetSelection && !MapMovement.Instance.IsOnMapScreen){
            yield return null;
        }
        // A used item already ended the turn, so no attack is made; usedItem is reset either way.
        if(!BattleLogicController.Instance.usedItem && !MapMovement.Instance.IsOnMapScreen){
            List<BaseUnit> targets = activeUnit.TryAndGetAllTargets(targetSelected);
            if(targets.Count>0){
                activeUnit.StartAttackAction(targets);
            }
            isWaitingForTargetSelection = false;
        }
        BattleLogicController.Instance.usedItem = false;
        
    }

    public BaseUnit AddNewUnit(GameObject unitPrefab, UnitPosition unitPosition, bool instantiate = true){
        int currentUnit = (int)unitPosition;

        // An occupied slot is destroyed only when instantiating; with instantiate false the given
        // object is placed as it is.
        if(units[currentUnit] != null && instantiate)
            Destroy(units[currentUnit].gameObject);
            
        
        GameObject newChar = null;
        
        if(instantiate){
            newChar = Instantiate(unitPrefab);
        }else {
            newChar = unitPrefab;
        }
        
        BaseUnit unit = newChar.GetComponent<BaseUnit>();
        units[currentUnit] = unit;
        unit.transform.parent = positions[currentUnit];
        unit.transform.localPosition = new Vector3(0,0,-5);
        unit.unitPosition = unitPosition;
        unit.team = team;
        unit.teamController = this;

        return unit;
        
    }

    public void RemoveUnit(BaseUnit unit) {
        int currentUnit = (int)unit.unitPosition;

        if(units[currentUnit] != null) 
        {   
            Destroy(units[currentUnit].gameObject);
        }

        units[currentUnit] = null;
    }

    public void RemoveAllUnits() {
        for(int currentUnit = 0; currentUnit < units.Count; currentUnit++)
        {   
            if(units[currentUnit] != null){
                Destroy(units[currentUnit].gameObject);
            }
            
            units[currentUnit] = null;
        }
    }

    /// <summary>
    /// Each Has check looks at the two slots of one row or column and counts only present, living
    /// units.
    /// </summary>
    public bool HasUnitsFront(){
        if((units[(int)UnitPosition.FrontTop] != null && !units[(int)UnitPosition.FrontTop].IsDead) || (units[(int)UnitPosition.FrontBottom] != null && !units[(int)UnitPosition.FrontBottom].IsDead))
            return true;
        return false;
    }

    public bool HasUnitsBack(){
        if((units[(int)UnitPosition.BackBottom] != null && !units[(int)UnitPosition.BackBottom].IsDead) || (units[(int)UnitPosition.BackTop] != null && !units[(int)UnitPosition.BackTop].IsDead))
            return true;
        return false;
    }

    public bool HasUnitsTop(){
        if((units[(int)UnitPosition.FrontTop] != null && !units[(int)UnitPosition.FrontTop].IsDead) || (units[(int)UnitPosition.BackTop] != null && !units[(int)UnitPosition.BackTop].IsDead))
            return true;
        return false;
    }

    public bool HasUnitsBottom(){
        if((units[(int)UnitPosition.BackBottom] != null && !units[(int)UnitPosition.BackBottom].IsDead) || (units[(int)UnitPosition.FrontBottom] != null && !units[(int)UnitPosition.FrontBottom].IsDead))
            return true;
        return false;
    }
}
