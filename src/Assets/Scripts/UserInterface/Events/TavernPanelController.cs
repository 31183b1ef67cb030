/*
 * Runs the tavern screen where the player builds a party. Units move between pool entries
 * (PartySelectionUnits) and party slots (PartySelectionPartyUnit) through ClickedUnit and
 * ClickedPartyUnit, and the chosen unit's stats appear through SelectUnit. The two selection
 * fields act as a small state machine, and the click handlers never leave both set at once.
 * OpenPanel claims the shared SomethingIsShowing flag and clears the selection. ClosePanel refuses
 * while every slot is empty; otherwise it ends the tavern event, rebuilds PlayerBattleParty from
 * the slots with SetUnits and refreshes the battle cards.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TavernPanelController : MonoBehaviour {

    //STATISTICS
    public static TavernPanelController instance;

    //SELECTED UNIT
    public PartySelectionUnits currentlySelectedUnit;
    /// <summary>
    /// At most one of currentlySelectedUnit and currentlySelectedPartyUnit is non-null, and which
    /// one is set decides the branch each click handler takes.
    /// </summary>
    public PartySelectionPartyUnit currentlySelectedPartyUnit;

    /// <summary>
    /// Pool entries and party slots are matched by the runtime type of their units, not by
    /// reference.
    /// </summary>
    public PartySelectionUnits[] units;
    public PartySelectionPartyUnit[] partyUnits;

    //STATS
    public BaseUnit selectedUnit;

    /// <summary>
    /// Hidden whenever no unit is selected.
    /// </summary>
    public GameObject stats;

    /// <summary>
    /// Indexed by (int)unit.skillName, so it needs an entry for every skill value a unit can carry.
    /// </summary>
    public Sprite[] skillIcons;

    public Image unitPortrait;
    public Image skillImage;
    public Text unitName;
    public Text unitClass;
    public Text unitHP;
    public Text unitDamage;
    public Text unitAttack;
    public Text unitDefense;
    public Text unitSpeed;
    public Text unitSkill;

    //SHARED
    public TavernEvent tavernEvent;

    //PRIVATE
    protected bool isShowing = false;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Start runs only once the object is active; if OpenPanel has already set isShowing, the panel
    /// stays visible.
    /// </summary>
    void Start() {
        if (!isShowing) {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ignored while this panel is open or while another panel holds SomethingIsShowing. Clearing
    /// all three selections makes the stats block hide on open.
    /// </summary>
    public void OpenPanel() {
        if (!isShowing && !StaticsKeeper.SomethingIsShowing) {
            isShowing = true;
            StaticsKeeper.SomethingIsShowing = true;
            // ClosePanel parks the panel at local x 5000, so opening moves it back to the local
            // origin before activating it.
            transform.localPosition = Vector3.zero;
            gameObject.SetActive(true);
            selectedUnit = null;
            currentlySelectedUnit = null;
            currentlySelectedPartyUnit = null;

            for (int i = 0; i < partyUnits.Length; i++) {
                partyUnits[i].UpdateVisual();
            }

            UpdateStatisticsForCurrentUnit();

        }
    }
    public void ClosePanel() {
        if (isShowing) {
            // Closing is refused while every party slot is empty: the method returns with the
            // panel still open and SomethingIsShowing still held.
            bool isEmpty = true;

            for (int i = 0; i < partyUnits.Length; i++) {
                if (partyUnits[i].partyUnit != null) {
                    isEmpty = false;
                    break;
                }
            }
            if (isEmpty) {
                return;
            }

            isShowing = false;
            StaticsKeeper.SomethingIsShowing = false;
            // The event ends first, then SetUnits writes the slots into PlayerBattleParty, and
            // only after that does UpdateCards read partyUnits, so the battle cards show the new
            // line-up.
            tavernEvent.EndEvent();
            transform.localPosition = new Vector3(5000f, 0f, 0f);
            SetUnits();
            UnitCardsController.instance.UpdateCards();
            gameObject.SetActive(false);
        }
    }

    //STATISTICS
    public void UpdateUnitStatistics(BaseUnit unit) {
        // A null unit leaves the panel unchanged. Each stat is colored by the sign of its bonus:
        // positive green, zero white, negative red. For example, a BonusDamage of -2 shows Damage
        // in red.
        if (unit != null) {
            stats.SetActive(true);
            unitName.text = unit.unitName;
            unitClass.text = unit.unitType.ToString();
            unitPortrait.sprite = unit.UnitPortrait;

            unitHP.text = unit.HP.ToString();
            if (unit.BonusHP > 0) {
                unitHP.color = Color.green;
            } else if (unit.BonusHP == 0) {
                unitHP.color = Color.white;
            } else {
                unitHP.color = Color.red;
            }

            unitDamage.text = unit.Damage.ToString();
            if (unit.BonusDamage > 0) {
                unitDamage.color = Color.green;
            } else if (unit.BonusDamage == 0) {
                unitDamage.color = Color.white;
            } else {
                unitDamage.color = Color.red;
            }

            unitAttack.text = unit.Attack.ToString();
            if (unit.BonusAttack > 0) {
                unitAttack.color = Color.green;
            } else if (unit.BonusAttack == 0) {
                unitAttack.color = Color.white;
            } else {
                unitAttack.color = Color.red;
            }

            unitDefense.text = unit.Defense.ToString();
            if (unit.BonusDefense > 0) {
                unitDefense.color = Color.green;
            } else if (unit.BonusDefense == 0) {
                unitDefense.color = Color.white;
            } else {
                unitDefense.color = Color.red;
            }

            unitSpeed.text = unit.Speed.ToString();
            if (unit.BonusSpeed > 0) {
                unitSpeed.color = Color.green;
            } else if (unit.BonusSpeed == 0) {
                unitSpeed.color = Color.white;
            } else {
                unitSpeed.color = Color.red;
            }

            skillImage.sprite = skillIcons[(int)unit.skillName];
            unitSkill.text = unit.Skill.ToString();
            if (unit.BonusSkill > 0) {
                unitSkill.color = Color.green;
            } else if (unit.BonusSkill == 0) {
                unitSkill.color = Color.white;
            } else {
                unitSkill.color = Color.red;
            }
        }
    }

    /// <summary>
    /// Rebuilds PlayerBattleParty from the slots in three passes: RemoveFromParty on the heroes,
    /// then clearing every partyUnits entry, then AddToParty at each slot's position followed by
    /// ChangeLeader, called once per slot in slot order.
    /// </summary>
    public void SetUnits() {

        for (int i = 0; i < PlayerBattleParty.Instance.heroes.Count; i++) {
            PlayerBattleParty.Instance.RemoveFromParty(PlayerBattleParty.Instance.heroes[i]);
        }

        for (int i = 0; i < PlayerBattleParty.Instance.partyUnits.Count; i++) {
            PlayerBattleParty.Instance.partyUnits[i] = null;
        }

        for (int i = 0; i < partyUnits.Length; i++) {
            if (partyUnits[i] != null) {
                PlayerBattleParty.Instance.AddToParty(partyUnits[i].partyUnit, partyUnits[i].position);
                PlayerBattleParty.Instance.ChangeLeader(partyUnits[i].partyUnit);
            }
        }
    }

    //UNIT SELECT
    public void ClickedUnit(PartySelectionUnits unit) {
        //FROM PLAYER NOT SELECTED TO SELECTED
        if (currentlySelectedUnit == null && currentlySelectedPartyUnit == null) {
            // With nothing selected, a pool entry not yet marked IsInParty becomes the selection
            // and starts pulsing; an entry already in the party clears the selection instead.
            if (!unit.IsInParty) {
                currentlySelectedUnit = unit;
                SelectUnit(currentlySelectedUnit.ownedUnit);

                StartCoroutine(SelectionAnimUnit());
            } else {
                currentlySelectedUnit = null;
                SelectUnit(null);
            }
        }
        //BETWEEN SELECTED UNITS
        else if (currentlySelectedUnit != null && currentlySelectedUnit != unit && currentlySelectedPartyUnit == null) {
            // When the selection moves to another pool entry, the old entry's pulse loop ends by
            // itself because currentlySelectedUnit no longer equals it.
            if (!unit.IsInParty) {
                currentlySelectedUnit = unit;
                SelectUnit(currentlySelectedUnit.ownedUnit);

                StartCoroutine(SelectionAnimUnit());
            } else {
                currentlySelectedUnit = null;
                SelectUnit(null);
            }
        }
        //SAME SELECTED UNIT
        else if (currentlySelectedUnit != null && currentlySelectedUnit == unit && currentlySelectedPartyUnit == null) {
            // A second click on the same entry deselects it, and its pulse coroutine then restores
            // its scale.
            currentlySelectedUnit = null;
            SelectUnit(null);
        }
        //Party UNIT SELECTION
        else if (currentlySelectedUnit == null && currentlySelectedPartyUnit != null && unit.unit.GetType() == currentlySelectedPartyUnit.partyUnit.GetType()) {
                //ADD FROM PARTY TO SELECTION
                unit.ownedUnit = currentlySelectedPartyUnit.partyUnit;
                // With a party slot selected, a pool entry whose unit has the same runtime type
                // takes the slot's unit back and the slot empties. An entry of another type does
                // nothing, and the slot stays selected.
                unit.IsInParty = false;
                currentlySelectedPartyUnit.partyUnit = null;
                currentlySelectedPartyUnit.UpdateVisual();
                currentlySelectedPartyUnit = null;
                DeselectUnit();
        }
    }


    //PARTY UNIT SELECT
    public void ClickedPartyUnit(PartySelectionPartyUnit unit) {
        //FROM PARTY NOT SELECTED TO SELECTED
        if (currentlySelectedUnit == null) {
            // An empty slot is ignored; a filled one becomes the selection and pulses.
            if (currentlySelectedPartyUnit == null) {
                if (unit.partyUnit != null) {
                    currentlySelectedPartyUnit = unit;
                    SelectUnit(currentlySelectedPartyUnit.partyUnit);

                    StartCoroutine(SelectionAnimPartyUnit());
                }
            }
            //SWAP Party UNIT SELECTION
            else if (currentlySelectedPartyUnit != null) {
                //TWO DIFFERENT UNITS
                if (currentlySelectedPartyUnit != unit) {
                    // Two different slots swap units; if the clicked slot is empty, this moves the
                    // unit there and leaves the selected slot empty.
                    BaseUnit partyUnit = unit.partyUnit;

                    unit.partyUnit = currentlySelectedPartyUnit.partyUnit;
                    unit.UpdateVisual();

                    currentlySelectedPartyUnit.partyUnit = partyUnit;
                    currentlySelectedPartyUnit.UpdateVisual();
                }
                //SAME UNIT
                else {
                    //SEND BACK TO SELECTION
                    for (int i = 0; i < units.Length; i++) {
                        //ADD IF CLASS IS APPROPRIATE
                        if (unit.partyUnit != null && units[i].ownedUnit.GetType() == unit.partyUnit.GetType()) {
                            // Clicking the selected slot again returns its unit. AddUnit runs on
                            // every pool entry whose unit type matches, then the unit leaves
                            // PlayerBattleParty and the slot empties.
                            units[i].AddUnit();
                        }
                    }

                    PlayerBattleParty.Instance.RemoveFromParty(currentlySelectedPartyUnit.partyUnit);

                    currentlySelectedPartyUnit.partyUnit = null;
                    currentlySelectedPartyUnit.UpdateVisual();
                }

                // Both the swap and the return end with no slot selected and the stats block
                // hidden.
                currentlySelectedPartyUnit = null;
                DeselectUnit();
            }
        }
        //Party UNIT SELECTION
        else if(currentlySelectedPartyUnit == null) {
            // Places a selected pool unit into a slot. If the slot already holds a unit, every
            // pool entry matching that unit's type gets AddUnit first; then the slot takes the new
            // unit and the entry's RemoveUnit runs. If the entry is marked IsInParty, the click
            // does nothing and the selection stays.
            if (!currentlySelectedUnit.IsInParty) {
                //ADD SELECTED UNIT TO PARTY
                for (int i = 0; i < units.Length; i++) {
                    //ADD IF CLASS IS APPROPRIATE
                    if (unit.partyUnit != null && units[i].ownedUnit.GetType() == unit.partyUnit.GetType()) {
                        units[i].AddUnit();
                    }
                }

                unit.partyUnit = currentlySelectedUnit.ownedUnit;
                unit.UpdateVisual();

                currentlySelectedUnit.RemoveUnit();
                currentlySelectedUnit = null;
                DeselectUnit();

                
            }            
        }
    }

    /// <summary>
    /// DeselectUnit runs first, so the stats refresh once with nothing selected and again with the
    /// new unit; passing null simply clears the selection.
    /// </summary>
    public void SelectUnit(BaseUnit unit) {
        DeselectUnit();
        selectedUnit = unit;
        UpdateStatisticsForCurrentUnit();
    }
    public void DeselectUnit() {
        selectedUnit = null;
        UpdateStatisticsForCurrentUnit();
    }

    //SELECT ANIM
    public IEnumerator SelectionAnimUnit() {
        // The entry is captured so the loop stops as soon as the selection moves elsewhere. Every
        // 0.5 s, DOScale(...).From() snaps the entry to its scale plus 0.1 and tweens it back, for
        // example 1 to 1.1 and down to 1 again. The original scale is set again when the loop
        // exits.
        PartySelectionUnits unit = currentlySelectedUnit;
        //DOTWEEN SELECT ANIM

        Vector3 defaultScale = unit.transform.localScale;
        Vector3 scaling = unit.transform.localScale + new Vector3(0.1f, 0.1f, 0.1f);
        while (currentlySelectedUnit != null && currentlySelectedUnit == unit) {
            unit.transform.DOScale(scaling, 0.5f).From();
            yield return new WaitForSeconds(0.5f);
        }
        unit.transform.localScale = defaultScale;
    }

    public IEnumerator SelectionAnimPartyUnit() {
        // Same pulse as SelectionAnimUnit, tracking currentlySelectedPartyUnit instead.
        PartySelectionPartyUnit unit = currentlySelectedPartyUnit;
        //DOTWEEN SELECT ANIM

        Vector3 defaultScale = unit.transform.localScale;
        Vector3 scaling = unit.transform.localScale + new Vector3(0.1f, 0.1f, 0.1f);
        while (currentlySelectedPartyUnit != null && currentlySelectedPartyUnit == unit) {
            unit.transform.DOScale(scaling, 0.5f).From();
            yield return new WaitForSeconds(0.5f);
        }
        unit.transform.localScale = defaultScale;
    }

    /// <summary>
    /// Shows the selected unit's stats, or hides the stats block when selectedUnit is null.
    /// </summary>
    public void UpdateStatisticsForCurrentUnit() {
        if (selectedUnit != null) {
            UpdateUnitStatistics(selectedUnit);
        }
        else {
            stats.SetActive(false);
        }
    }
}
