/*
 * Holds a unit's temporary stat bonuses, a count of remaining turns, and flags that choose whether
 * it counts down on map turns, on battle turns, or on both.
 */
using UnityEngine;

public class TemporaryEffect : MonoBehaviour 
{
	protected bool isMapEffect;
	protected bool isBattleEffect;
	
	public BaseUnit unitAffected;
	public int turnsLeft;
	public int bonusHP;
	public int bonusAttack;
	public int bonusDefense;
	public int bonusDamage;
	public int bonusSpeed;
	public int bonusSkill;
	public int bonusActionPoints;
	
	
	
	public bool IsMapEffect
	{
		get{
			return isMapEffect;
		}
		
		set{
			isMapEffect = value;
		}
	}
	
	public bool IsBattleEffect
	{
		get{
			return isBattleEffect;
		}
		
		set{
			isBattleEffect = value;
		}
	}
}
