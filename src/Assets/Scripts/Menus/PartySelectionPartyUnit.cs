/*
 * Party slot in the tavern screen: Start takes the party unit whose position matches this slot,
 * UpdateVisual draws its portrait or the empty sprite, and clicks are passed to the tavern panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A script that holds the visuals for the unit in the main party.
/// </summary>
public class PartySelectionPartyUnit : MonoBehaviour
{
	public BaseUnit partyUnit;
	public Image portrait;
	public Sprite emptyPortrait;
	public UnitPosition position;
	public bool isInParty;

	public void Start()
	{
		PlayerBattleParty battleParty = PlayerBattleParty.Instance;

		for (int i = 0; i < battleParty.partyUnits.Count; i++)
		{
			BaseUnit unit = battleParty.partyUnits[i];
			if (unit != null)
			{
				// There is no break, so if several units share this position, the last one wins.
				if (unit.unitPosition == position)
				{
					partyUnit = unit;
					portrait.sprite = unit.UnitPortrait;
				}
			}
		}
	}

	public void UpdateVisual()
	{
		if (partyUnit != null)
		{
			portrait.sprite = partyUnit.UnitPortrait;
		}
		else
		{
			portrait.sprite = emptyPortrait;
		}
	}

	public void ButtonClicked()
	{
		TavernPanelController.instance.ClickedPartyUnit(this);
	}
}
