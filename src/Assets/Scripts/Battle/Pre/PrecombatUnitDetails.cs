using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is a container that holds all the information needed
/// for the battle participants.
/// </summary>
public class PrecombatUnitDetails : MonoBehaviour
{
	// The unit that is generated in the PrecombatUnitDetails container.
	public BaseUnit ownedUnit;
	
	public GameObject stats;
	public Image unitPortrait;
	public Text unitHealth;
	public Text unitDamage;
	public Text unitAttack;
	public Text unitDefense;
	public Text unitSpeed;

	// Start is called before the first frame update
	void Start()
	{
		// Refreshes once so a unit assigned in the inspector, or none, is shown on the first
		// frame.
		UpdateUnitDetails();
	}

	/// <summary>
	/// Passing null hides the portrait and the stats block.
	/// </summary>
	public void SetOwnedUnit(BaseUnit unit)
	{
		ownedUnit = unit;
		UpdateUnitDetails();
	}

	public void UpdateUnitDetails()
	{
		// If the panel had a unit generated, we display the unit.
		if (ownedUnit != null)
		{
			unitPortrait.sprite = ownedUnit.UnitPortrait;
			unitPortrait.gameObject.SetActive(true);

			// Enemies show their default stats, and party units show their current values.
			if (ownedUnit.team == Team.Enemy)
			{
				unitHealth.text = ownedUnit.defaultHP.ToString();
				unitDamage.text = ownedUnit.defaultDamage.ToString();
				unitAttack.text = ownedUnit.defaultAttack.ToString();
				unitDefense.text = ownedUnit.defaultDefense.ToString();
				unitSpeed.text = ownedUnit.defaultSpeed.ToString();
			}
			else
			{
				unitHealth.text = ownedUnit.HP.ToString();
				unitDamage.text = ownedUnit.Damage.ToString();
				unitAttack.text = ownedUnit.Attack.ToString();
				unitDefense.text = ownedUnit.Defense.ToString();
				unitSpeed.text = ownedUnit.Speed.ToString();
			}
			
			stats.SetActive(true);
		}
		// If there is no unit, the panel is still displayed, but empty. 
		else
		{
			unitPortrait.gameObject.SetActive(false);
			stats.SetActive(false);
		}
	}
}
