/*
 * At the start of each map turn, heals every living party unit by the Healing skill value of the
 * first living party member whose skill is Healing. HasSkill scans the party in order and returns
 * that member's Skill, or 0 if no member qualifies.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillsManager : MonoBehaviour
{
	public static SkillsManager instance;
	
	void Awake()
	{
		instance = this;
	}
	
	void Start ()
	{
		TurnController.OnNewTurnStarted += HandleOnNewTurnStarted;
	}

	void HandleOnNewTurnStarted ()
	{
		//check healing
		int skillValue = HasSkill(SkillName.Healing);
		if(skillValue > 0)
		{
			for(int i = 0; i < PlayerBattleParty.Instance.partyUnits.Count; i++)
			{
				BaseUnit unit = PlayerBattleParty.Instance.partyUnits[i];
				
				if(unit!=null && !unit.IsDead)
				{
					unit.HP += skillValue;
				}
			}
		}
	}
	
	public int HasSkill(SkillName skill)
	{
		List<BaseUnit> partyUnits = PlayerBattleParty.Instance.partyUnits;
		
		for(int i = 0; i < partyUnits.Count; i++)
		{
			if(partyUnits[i]!=null && partyUnits[i].skillName == skill && !partyUnits[i].IsDead)
			{
				// Only the first match counts, even if several members have the same skill.
				return partyUnits[i].Skill;
			}
		}
		
		return 0;
	}
	
	void OnDestroy()
	{
		TurnController.OnNewTurnStarted -= HandleOnNewTurnStarted;
	}
}
