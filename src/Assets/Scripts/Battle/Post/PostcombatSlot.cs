/*
 * One post-combat slot: SetUnit finds the unit of this slot's team whose unitPosition equals the
 * slot's position, and UpdateState shows that unit's portrait, the panel's ripVisual sprite when
 * its HP is zero or less, or hides the slot if no unit matched.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// This is the container for the units positions.
/// Generates the respective visuals and fill the panel.
/// </summary>
public class PostcombatSlot : MonoBehaviour
{
	public BaseUnit ownedUnit;
	public UnitPosition position;
	public Image unitPortrait;

	public Team team;

	public void UpdateState()
	{
		if (ownedUnit == null)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);

			if (ownedUnit.HP > 0)
			{
				unitPortrait.sprite = ownedUnit.UnitPortrait;
			}
			else
			{
				unitPortrait.sprite = PostcombatPanelController.instance.ripVisual;
			}
		}
	}

	public void SetUnit()
	{
		List<BaseUnit> units;

		if (team == Team.Player)
		{
			units = PlayerBattleParty.Instance.partyUnits;
		}
		else
		{
			// Enemies come from the battle's team list at the index given by the Team enum value.
			units = BattleLogicController.Instance.teams[(int)Team.Enemy].units;
		}

		bool hasUnit = false;
		for (int i = 0; i < units.Count; i++)
		{
			if (units[i] != null)
			{
				if (units[i].unitPosition == position)
				{
					ownedUnit = units[i];
					hasUnit = true;
					break;
				}
			}
		}

		if (!hasUnit)
		{
			ownedUnit = null;
		}

		UpdateState();
	}
}
