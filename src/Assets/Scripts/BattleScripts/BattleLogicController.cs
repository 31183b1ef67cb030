/*
 * Runs the turn loop of a battle between team controllers: it builds a speed-ordered list of up to
 * eight units, hands control to the first unit that has not yet acted, and starts a new turn once
 * all have acted. The OnGoingActions counter is the hub: unit animation events raise and lower it,
 * and each time it is set to zero the setter checks for a win or loss and otherwise advances to
 * the next unit. BattleLogicState gates those steps, so callers that must advance without a real
 * animation bump the counter up and back down.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public enum BattleState
{
    Passive,
    TargetSelection,
    WaitingForPlayerInput,
    WaitingForOnGoingAction,
    /// <summary>
    /// Count is not a real state: the BattleLogicState setter has no branch for it, so assigning it
    /// changes nothing.
    /// </summary>
    Count
}

public class BattleLogicController : MonoBehaviour
{

    /// <summary>
    /// Set by the first Awake only; later instances leave it unchanged.
    /// </summary>
    protected static BattleLogicController instance;

    public TeamLogicController[] teams;
    public BaseUnit activeUnit;
    /// <summary>
    /// Set after a consumable is used so the pending target wait skips its attack;
    /// WaitForTargetSelection resets it to false.
    /// </summary>
    public bool usedItem;
    /// <summary>
    /// Turn order, fastest first; as built by SetActiveUnitOrder it is padded with nulls to eight
    /// entries, and it is kept until ExitBattle clears it, so later speed changes do not reorder a
    /// running battle.
    /// </summary>
    public List<BaseUnit> activeUnitsOrder;
    public int battleTurnNumber;

    public static event Action OnGlobalStartBattle;
    public static event Action OnGlobalNewBattleTurn;
    public static event Action OnGlobalNewActiveUnit;

    protected BattleState battleLogicState;
    public BattleState BattleLogicState {
        get {
            return battleLogicState;
        }
        // Routes each value through its SetBattleStateTo method, so a request for TargetSelection
        // can be refused by that method's guard.
        set {
            if(value == BattleState.Passive){
                    SetBattleStateToPassive();
                } else if(value == BattleState.TargetSelection){
                    SetBattleStateToTargetSelection();
                } else if(value == BattleState.WaitingForPlayerInput){
                    SetBattleStateToWaitingForPlayerInput();
                } else if(value == BattleState.WaitingForOnGoingAction){
                    SetBattleStateToWaitingForOnGoingAction();
                }
        }
    }

    protected int onGoingActions;
    public int OnGoingActions {
        get {
            return onGoingActions;
        }
        // Assigning this is what drives the battle forward: a zero ends the battle or selects the
        // next unit, and a nonzero value moves the state to WaitingForOnGoingAction. Example: +1
        // then -1 from WaitingForPlayerInput first switches the state, so the SelectNextActiveUnit
        // reached at zero is not stopped by its early return.
        set {
            onGoingActions = value;

            if(onGoingActions == 0){
                if(BattleLogicState != BattleState.TargetSelection || BattleLogicState != BattleState.WaitingForPlayerInput){
                    

                    if(CheckForWin()){
                        Event.hasWon = true;
                        ExitBattle();
                    } else if(CheckForLose()){
                        // On a loss the default info for the current board number is saved before
                        // leaving.
                        SerializationInfoManager.Instance.SaveDefaultBoardInfo(Board.Instance.boardNum);
                        Event.hasWon = false;
                        ExitBattle();
                    } else {
                        SelectNextActiveUnit();
                    }
                    
                    
                }
            } else if (BattleLogicState != BattleState.WaitingForOnGoingAction){
                BattleLogicState = BattleState.WaitingForOnGoingAction;
            }
        }
    }

    public int activeUnitIndex;
    /// <summary>
    /// Portrait slots filled by UpdateUnitOrderVisuals.
    /// </summary>
    public Image[] unitOrder;

    public AudioSource battleMusicSource;

    public static BattleLogicController Instance
    { 
        get { 
            return instance; 
        }
    }


    void Awake()
    {
        if(instance == null){
            instance = this;
        }
        activeUnitsOrder = new List<BaseUnit>(8);
        
        // Goes through the setter, which stores Passive directly.
        BattleLogicState = BattleState.Passive;
        // Every unit's animation begin and finish events feed the counter; each begin needs a
        // matching finish, or the counter never returns to zero and the battle stops advancing.
        BaseUnit.OnGlobalAttackAnimBegan += AddOnGoingAction;
        BaseUnit.OnGlobalDestroyAnimBegan += AddOnGoingAction;
        BaseUnit.OnGlobalHealAnimBegan += AddOnGoingAction;
        BaseUnit.OnGlobalTakeDamageAnimBegan += AddOnGoingAction;

        BaseUnit.OnGlobalAttackAnimFinished += RemoveOnGoingAction;
        BaseUnit.OnGlobalDestroyAnimFinished += RemoveOnGoingAction;
        BaseUnit.OnGlobalHealAnimFinished += RemoveOnGoingAction;
        BaseUnit.OnGlobalTakeDamageAnimFinished += RemoveOnGoingAction;
    }

    public void PlayBattleMusic()
    {
        if(MusicController.musicEnabled){
            battleMusicSource.loop = true;
            battleMusicSource.Play();
        }
    }

    public void StopBattleMusic()
    {
        battleMusicSource.Stop();
    }

    public void StartBattle() {
        SetActiveUnitOrder();
        // Setting zero runs the win/lose check and, unless the state is WaitingForPlayerInput,
        // selects the first unit from the order just built.
        OnGoingActions = 0;
        ActiveUnitDetailsController.instance.HandleOnGlobalNewActiveUnit();
        RaiseOnStartBattle();
    }

    private void AddOnGoingAction(BaseUnit obj) {
        OnGoingActions = OnGoingActions+1;
    }

    private void RemoveOnGoingAction(BaseUnit obj) {
        OnGoingActions = OnGoingActions-1;
    }

    public void SetBattleStateToPassive(){
        battleLogicState = BattleState.Passive;
    }

    public void SetBattleStateToTargetSelection(){
        if(TeamLogicController.isWaitingForTargetSelection == false && OnGoingActions==0){
            battleLogicState = BattleState.TargetSelection;
        }
    }

    public void SetBattleStateToWaitingForPlayerInput(){
        battleLogicState = BattleState.WaitingForPlayerInput;
    }

    public void SetBattleStateToWaitingForOnGoingAction(){
        battleLogicState = BattleState.WaitingForOnGoingAction;
    }

    public void RaiseOnStartBattle(){
        if(OnGlobalStartBattle != null)
            OnGlobalStartBattle();
    }

    public void RaiseOnGlobalNewBattleTurn(){
        if(OnGlobalNewBattleTurn != null)
            OnGlobalNewBattleTurn();
    }
    
    public void RaiseOnGlobalNewActiveUnit(){
        if(OnGlobalNewActiveUnit != null)
            OnGlobalNewActiveUnit();
    }

    public void SelectNextActiveUnit(){
        
        // Returns early while a player is choosing a target.
        if(BattleLogicState == BattleState.WaitingForPlayerInput){
            return;
        }

        activeUnit = null;
        if(activeUnitsOrder.Count == 0){
            SetActiveUnitOrder();
        }
        // The first entry that is present, alive and has not acted becomes active, so the order
        // list alone decides who moves next.
        for(int i = 0; i<activeUnitsOrder.Count; i++){
            
            if(activeUnitsOrder[i] != null && activeUnitsOrder[i].attackedThisTurn == false && activeUnitsOrder[i].IsDead == false){
                activeUnit = activeUnitsOrder[i];
                activeUnitIndex = i;
                UpdateUnitOrderVisuals();
                RaiseOnGlobalNewActiveUnit();
                break;
            }
        }

        // No unit qualified, so the turn is over; StartNewTurn resets the flags and calls back
        // into this method.
        if(activeUnit == null){
            StartNewTurn();
            return;
        }
        // The Team value doubles as the index into teams, so teams must be laid out in Team order.
        int activeTeam = (int)activeUnit.team;
        teams[activeTeam].GiveControlToUnit(activeUnit);
        
        // GiveControlToUnit may already have set WaitingForPlayerInput; this request is then
        // refused because isWaitingForTargetSelection is true, and it is also refused while
        // OnGoingActions is nonzero.
        BattleLogicState = BattleState.TargetSelection;
        InBattleConsumableSlot.instance.UpdateConsumable();
    }
   
    public void StartNewTurn(){
        battleTurnNumber += 1;
        RaiseOnGlobalNewBattleTurn();
        // Clears attackedThisTurn on every slotted unit of both teams, dead ones included, before
        // choosing again.
        for(int team = 0; team < teams.Length; team++){
            for(int unit = 0; unit < teams[team].units.Count; unit++){
                if(teams[team].units[unit] != null){
                    teams[team].units[unit].attackedThisTurn = false;
                }
                
            }
        } 
        SelectNextActiveUnit();
    }

    public void SetActiveUnitOrder() {
        activeUnitsOrder = new List<BaseUnit>();
        // NextFastestUnit skips units already in the list, so eight calls give distinct units by
        // falling speed and then nulls once candidates run out. Example: five eligible units give
        // those five followed by three nulls.
        for(int i = 0; i < 8; i++) {
            activeUnitsOrder.Add(NextFastestUnit());
        }
    }
    /*
    Portrait:
        if(unit attacked)
            if(unit dead)
                disable
            else
                place at back
        else
            if(unit dead)
                disable
            else
                place at front
        if(unit null)
            disable
    */
    public void UpdateUnitOrderVisuals() {
        // Fills portrait slots in three passes: living units yet to act, then living units that
        // have acted, then one disabled slot per null or dead entry until the slots run out.
        // Example: order [A acted, B, C dead, then nulls] gives slot 0 = B, slot 1 = A, and the
        // remaining slots disabled.
        int alreadyPlaced = 0;
        for(int i = 0;i < activeUnitsOrder.Count; i++)
        {
            // && binds tighter than ||, so this skips any present unit that has acted or is dead;
            // nulls fall through and are not placed in this pass.
            if(activeUnitsOrder[i] != null && activeUnitsOrder[i].attackedThisTurn || (activeUnitsOrder[i] != null && activeUnitsOrder[i].IsDead))
                continue;

            if(activeUnitsOrder[i] != null && !activeUnitsOrder[i].IsDead){
                unitOrder[alreadyPlaced].enabled = true;
                unitOrder[alreadyPlaced].sprite = activeUnitsOrder[i].UnitPortrait;
                alreadyPlaced++;
            }
        }
        
        for(int i = 0; i < activeUnitsOrder.Count; i++)
        {
            if(activeUnitsOrder[i] != null && activeUnitsOrder[i].attackedThisTurn && !activeUnitsOrder[i].IsDead && alreadyPlaced < unitOrder.Length){
                unitOrder[alreadyPlaced].enabled = true;
                unitOrder[alreadyPlaced].sprite = activeUnitsOrder[i].UnitPortrait;
                alreadyPlaced++;
            }
        }
        for(int i = 0; i < activeUnitsOrder.Count; i++)
        {
            if(alreadyPlaced >= unitOrder.Length)
                break;
            if(activeUnitsOrder[i] == null || activeUnitsOrder[i].IsDead)
            {
                unitOrder[alreadyPlaced].enabled = false;
                alreadyPlaced++;
            }
        }
    }

    /// <summary>
    /// True when every enemy slot is empty or dead, which includes a team with no units at all.
    /// </summary>
    public bool CheckForWin(){
        for(int i = 0; i<teams[(int)Team.Enemy].units.Count   ; i++){
            if(teams[(int)Team.Enemy].units[i] != null && !teams[(int)Team.Enemy].units[i].IsDead){
                return false;
            }
        }
        return true;
    }

    public bool CheckForLose(){
        for(int i = 0; i<teams[(int)Team.Player].units.Count   ; i++){
            if(teams[(int)Team.Player].units[i] != null && !teams[(int)Team.Player].units[i].IsDead){
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Linear scan for the fastest eligible unit: present, alive, not yet in activeUnitsOrder, and
    /// for the player team only party members. Equal speeds are settled by a coin flip, since
    /// Random.Range(0, 2) gives 0 or 1. Returns null when nothing is eligible.
    /// </summary>
    public BaseUnit NextFastestUnit() {
        BaseUnit fastestUnit = null;
        for(int team = 0; team < teams.Length; team++){
            for(int unit = 0; unit < teams[team].units.Count; unit++){
                if(teams[team].units[unit] == null || ((teams[team].team == Team.Player) && teams[team].units[unit].isInParty == false) || activeUnitsOrder.Contains(teams[team].units[unit]) || teams[team].units[unit].IsDead)
                    continue;

                // Every candidate scanned has its acted flag cleared, so building the order also
                // resets the turn.
                teams[team].units[unit].attackedThisTurn = false;
                if(fastestUnit == null)
                    fastestUnit = teams[team].units[unit];
                else if(fastestUnit.Speed == teams[team].units[unit].Speed){
                    int winner = UnityEngine.Random.Range(0, 2);
                    if(winner == 1)
                        fastestUnit = teams[team].units[unit];
                }
                else if(fastestUnit.Speed < teams[team].units[unit].Speed){
                    fastestUnit = teams[team].units[unit];
                }

            }      
        }
        return fastestUnit;
    }

    public void Retreat() {
        // Retreat is allowed only while the player is choosing a target.
        if(BattleLogicState != BattleState.WaitingForPlayerInput){
            //Unsuccessful retreat
            return;
        }
        ExitBattle();
    }

    public void ExitBattle(){
        // An emptied order makes SelectNextActiveUnit rebuild it, so nothing from this battle
        // carries over.
        activeUnitsOrder.Clear();
        activeUnit = null;
        teams[(int)Team.Player].activeUnit = null;
        teams[(int)Team.Enemy].activeUnit = null;
        SetBattleStateToPassive();
        SelectedUnitDetailsController.instance.DeselectUnit();

        PostcombatPanelController.instance.ShowPanel();
    }

    /// <summary>
    /// The events are static, so without this they would keep calling into the destroyed
    /// controller.
    /// </summary>
    private void OnDestroy() {
        BaseUnit.OnGlobalAttackAnimBegan -= AddOnGoingAction;
        BaseUnit.OnGlobalDestroyAnimBegan -= AddOnGoingAction;
        BaseUnit.OnGlobalHealAnimBegan -= AddOnGoingAction;
        BaseUnit.OnGlobalTakeDamageAnimBegan -= AddOnGoingAction;

        BaseUnit.OnGlobalAttackAnimFinished -= RemoveOnGoingAction;
        BaseUnit.OnGlobalDestroyAnimFinished -= RemoveOnGoingAction;
        BaseUnit.OnGlobalHealAnimFinished -= RemoveOnGoingAction;
        BaseUnit.OnGlobalTakeDamageAnimFinished -= RemoveOnGoingAction;
    }
}
