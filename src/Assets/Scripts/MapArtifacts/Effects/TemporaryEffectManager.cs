/*
 * Keeps separate lists of battle and map temporary effects and decrements turnsLeft on battle
 * turns and on map turns. It subscribes to the two turn events in Start and unsubscribes in
 * OnDestroy. AddBattleEffect instantiates the effect prefab, adds its component to the battle list
 * and copies the given bonuses into it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TemporaryEffectManager : MonoBehaviour 
{
    public static TemporaryEffectManager instance;
    public GameObject tempEffectPrefab;
	protected List<TemporaryEffect> activeBattleEffects;
	protected List<TemporaryEffect> activeMapEffects;
	
	void Awake()
	{
		instance = this;
		activeBattleEffects = new List<TemporaryEffect>();
		activeMapEffects  = new List<TemporaryEffect>();
	}
	
	void Start ()
	{
		BattleLogicController.OnGlobalNewBattleTurn += HandleOnGlobalNewBattleTurn;
		TurnController.OnNewTurnStarted += HandleOnNewTurnStarted;
	}

    void HandleOnNewTurnStarted ()
    {
		if(activeMapEffects.Count > 0)
		{
			for(int i = 0; i < activeMapEffects.Count; i++)
			{
				if(activeMapEffects[i].IsMapEffect)
				{
					// Only entries whose IsMapEffect flag is set count down; a counter that starts
					// at 3 reaches 0 on the third new map turn.
					activeMapEffects[i].turnsLeft--;
					if(activeMapEffects[i].turnsLeft == 0)
					{
					}
				}
			}
		}
    }
	
	void HandleOnGlobalNewBattleTurn ()
	{
		if(activeBattleEffects.Count > 0)
		{
			for(int i = 0; i < activeBattleEffects.Count; i++)
			{
				if(activeBattleEffects[i].IsBattleEffect)
				{
					activeBattleEffects[i].turnsLeft--;
					if(activeBattleEffects[i].turnsLeft == 0)
					{
					}
				}
			}
		}
	}
	
	public void AddBattleEffect(int bonusHP, int bonusDamage, 
				int bonusAttack, int bonusDefense, int bonusSpeed, int duration)
	{
		GameObject go = Instantiate(tempEffectPrefab);
		TemporaryEffect tempEffect = go.GetComponent<TemporaryEffect>();
		// IsBattleEffect and turnsLeft keep the prefab's values, and the battle countdown handler
		// only touches entries whose flag is set.
		activeBattleEffects.Add(tempEffect);
		tempEffect.bonusHP = bonusHP;
		tempEffect.bonusDamage = bonusDamage;
		tempEffect.bonusAttack = bonusAttack;
		tempEffect.bonusDefense = bonusDefense;
		tempEffect.bonusSpeed = bonusSpeed;
	}
	
	public void RemoveEffect(TemporaryEffect tempEffect)
	{
	}
	
	void OnDestroy()
	{
		BattleLogicController.OnGlobalNewBattleTurn -= HandleOnGlobalNewBattleTurn;
		TurnController.OnNewTurnStarted -= HandleOnNewTurnStarted;
	}
}
