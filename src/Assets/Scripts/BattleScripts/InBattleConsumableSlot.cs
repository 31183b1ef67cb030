/*
 * Drives the in-battle consumable button for the active player unit. UpdateConsumable shows the
 * icon of a usable item, a click toggles selection and starts a pulsing animation, and
 * UseConsumable applies the item to a chosen unit, then ends the pending target wait and advances
 * the battle the same way a finished action does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InBattleConsumableSlot : MonoBehaviour 
{
    
    public static InBattleConsumableSlot instance;
    public Consumable currentConsumable = null;
    public Image consumableImage;

    public bool selected = false;

    public void ClickedConsumable(){
        // Cleared first, which also stops a running SelectAnim; selecting again refills it from
        // the active unit.
        currentConsumable = null;
        if(selected){
            selected = false;
        }else {
            SelectConsumable();
        }
    }
    
    
    private void Awake() 
    {
        instance = this;
    }

    


    public void UseConsumable(BaseUnit unit) 
    {
        StartCoroutine(UseConsumableAnim(unit));
    }

    public IEnumerator UseConsumableAnim(BaseUnit unit){
        
    
        // Owner is read before the item is used and unequipped.
        BaseUnit ownerUnit = currentConsumable.Owner;
        currentConsumable.UseItemInBattle(unit);
        ownerUnit.UnequipConsumable();
        // Waits a frame at a time until currentConsumable is set to null, as ClickedConsumable
        // does.
        while(currentConsumable != null) {
            yield return null;
        }

        UpdateConsumable();
        InventoyPanelController.instance.consumableSlot.SetActiveItem(null);
        // Ending the wait and setting usedItem before WaitForTargetSelection resumes makes it skip
        // its attack; the +1/-1 then moves the state off WaitingForPlayerInput and, at zero, runs
        // the win/lose check or picks the next unit.
        TeamLogicController.isWaitingForTargetSelection = false;
        BattleLogicController.Instance.activeUnit.attackedThisTurn = true;
        BattleLogicController.Instance.usedItem = true;
        BattleLogicController.Instance.OnGoingActions++;
        BattleLogicController.Instance.OnGoingActions--;
    }

    public void UpdateConsumable()
    {
        // Resetting selected also ends any running SelectAnim loop.
        selected = false;
        if(BattleLogicController.Instance.activeUnit != null && BattleLogicController.Instance.activeUnit.team == Team.Player && BattleLogicController.Instance.activeUnit.HasConsumable && BattleLogicController.Instance.activeUnit.consumableSlot.canBeUsedInBattle){
            BaseUnit unit = BattleLogicController.Instance.activeUnit;
            consumableImage.enabled = true;
            consumableImage.sprite = unit.consumableSlot.visual.sprite;
        } else {
            consumableImage.enabled = false;
        }
    }

    public void SelectConsumable(){
        selected = true;
        currentConsumable = BattleLogicController.Instance.activeUnit.consumableSlot;
        StartCoroutine(SelectAnim());
    }

    public IEnumerator SelectAnim(){
        Vector3 defaultScale = consumableImage.transform.localScale;
        Vector3 targetScale = defaultScale + new Vector3(0.1f, 0.1f, 0.1f);
        while(selected && currentConsumable != null){
            // From() tweens from the enlarged scale back to the current one, giving one pulse
            // every half second.
            consumableImage.transform.DOScale(targetScale, 0.5f).From();
            yield return new WaitForSeconds(0.5f);
        }
        // Restores the scale captured at the start in case a pulse was cut short.
        consumableImage.transform.localScale = defaultScale;

    }

    


}
