/*
 * Guild roster button: Start links it to the owned hero with the same runtime type as its template
 * unit. The IsInParty setter then blanks the portrait while that hero is in the party and restores
 * it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A script that holds all the available units in the guild.
/// </summary>
public class PartySelectionUnits : MonoBehaviour 
{
	public BaseUnit unit;
	public Image portrait;
	public BaseUnit ownedUnit;
	public Sprite emptyPortrait;
	public bool selected;

	protected bool isInParty;

	public bool IsInParty
	{
		get { return isInParty; }

		set
		{
			isInParty = value;
			if (isInParty)
			{
				portrait.sprite = emptyPortrait;
			}
			else
			{
				if (ownedUnit != null)
				{
					portrait.sprite = ownedUnit.UnitPortrait;
				}
				else
				{
					portrait.sprite = emptyPortrait;
				}
				
			}
		}
	}

	public void Start()
	{
		PlayerBattleParty battleParty = PlayerBattleParty.Instance;

		for (int i = 0; i < battleParty.heroes.Count; i++)
		{
			// The comparison uses the exact runtime type, so a subclass of the template's type
			// does not match.
			if (battleParty.heroes[i].GetType() == unit.GetType())
			{
				ownedUnit = battleParty.heroes[i];
				break;
			}
		}
		CheckIsInParty();
	}

	public void CheckIsInParty()
	{
		PlayerBattleParty battleParty = PlayerBattleParty.Instance;

		for (int i = 0; i < battleParty.partyUnits.Count; i++)
		{
			// This compares references; if no hero matched in Start, ownedUnit is null and any
			// empty party entry counts as a match.
			if (battleParty.partyUnits[i] == ownedUnit)
			{
				IsInParty = true;
				return;
			}
		}

		IsInParty = false;
	}

	public void ButtonClicked()
	{
		if (selected)
		{
			selected = false;
		}
		else
		{
			selected = true;
		}

		TavernPanelController.instance.ClickedUnit(this);
	}

	public void RemoveUnit()
	{
		IsInParty = true;
	}

	public void AddUnit()
	{
		IsInParty = false;
	}
}
