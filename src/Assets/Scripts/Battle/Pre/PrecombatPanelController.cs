/*
 * Pre-battle panel: ShowPanel claims the shared StaticsKeeper.SomethingIsShowing flag, moves the
 * panel on screen and fills the hero and enemy detail slots. StartBattle or Retreat then ends with
 * ClosePanel, which frees the flag and parks the panel 5000 units off to the side.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script is called before the combat is started.
/// </summary>
public class PrecombatPanelController : MonoBehaviour
{
	public static PrecombatPanelController instance;

	public PrecombatUnitDetails[] heroes;
	public PrecombatUnitDetails[] enemies;

	public bool isShowing;

	public BattleEncounterEvent battleEvent;

	public bool updatingUnits;

	void Awake()
	{
		instance = this;
	}

	// Start is called before the first frame update
	void Start()
	{
		if (!isShowing)
		{
			gameObject.SetActive(false);
		}
	}

	public void ShowPanel()
	{
		if (!isShowing && !StaticsKeeper.SomethingIsShowing)
		{
			isShowing = true;
			StaticsKeeper.SomethingIsShowing = true;
			transform.localPosition = Vector3.zero;
			gameObject.SetActive(true);
			UpdateUnits();
		}
	}

	public void UpdateUnits()
	{
		updatingUnits = true;

		// Every slot is cleared first so that positions no longer occupied show as empty; the loop
		// count comes from heroes.Length for both arrays.
		for (int i = 0; i < heroes.Length; i++)
		{
			heroes[i].SetOwnedUnit(null);
            enemies[i].SetOwnedUnit(null);
		}

		for (int i = 0; i < PlayerBattleParty.Instance.partyUnits.Count; i++)
		{
			BaseUnit unit = PlayerBattleParty.Instance.partyUnits[i];
			if (unit != null)
			{
				// Slots are indexed by the unit's position enum value, so each array must be
				// ordered by UnitPosition.
				heroes[(int) unit.unitPosition].SetOwnedUnit(unit);
			}
		}

		for (int i = 0; i < battleEvent.enemyUnits.Count; i++)
		{
			enemies[(int)battleEvent.enemyUnitsPositions[i]].SetOwnedUnit(null);
			BaseUnit unit = battleEvent.enemyUnits[i];
			if (unit != null)
			{
				enemies[(int) battleEvent.enemyUnitsPositions[i]].SetOwnedUnit(unit);
			}
		}

		updatingUnits = false;
	}

	public void ClosePanel()
	{
		if (isShowing)
		{
			isShowing = false;
			StaticsKeeper.SomethingIsShowing = false;
			transform.localPosition = new Vector3(5000, 0, 0);
			gameObject.SetActive(false);
		}
	}

	public void StartBattle()
	{
		battleEvent.StartBattleEncounter();
		ClosePanel();
	}

	public void Retreat()
	{
		// Retreat does nothing while UpdateUnits is still filling the slots.
		if (updatingUnits)
		{
			return;
		}

		battleEvent.EndEvent();
		ClosePanel();
	}
}
