using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script handles the PostCombat panel logic.
/// It gets the units that participated in the battle, 
/// and generates the random loot that the player gains
/// if he wins.
/// </summary>
public class PostcombatPanelController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the last instance to wake becomes the one reached through this field.
	/// </summary>
	public static PostcombatPanelController instance;

	public PostcombatSlot[] heroes;
	public PostcombatSlot[] enemies;
	public Rewards rewards;
	public Text title;

	public bool isShowing;

	public BattleEncounterEvent battleEvent;
	
	public AudioSource loseBattle;
	public AudioSource winBattle;

	public Sprite ripVisual;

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

	/// <summary>
	/// This is the main entry point for showing the post-combat panel.
	/// </summary>
	public void ShowPanel()
	{
		// Opens only when no other panel holds the shared StaticsKeeper flag. Both flags are set
		// together here and cleared together in ClosePanel.
		if (!isShowing && !StaticsKeeper.SomethingIsShowing)
		{
			isShowing = true;
			StaticsKeeper.SomethingIsShowing = true;
			transform.localPosition = Vector3.zero;
			// Must be called while a BattleEncounterEvent is the active event, because the lines
			// below read its tile without a null check.
			battleEvent = StaticsKeeper.activeEvent as BattleEncounterEvent;
            // Reward settings are copied from the tile before ShowRewards can use them.
            rewards.possibleRewards = battleEvent.ownerTile.itemRewards;
			rewards.random = battleEvent.ownerTile.randomRewards;
			rewards.numRewards = battleEvent.ownerTile.numRewards;
			gameObject.SetActive(true);
			// Slots are refreshed only after the panel is active, so the ones that need it can be
			// shown or hidden.
			UpdateUnits();

			// Loot is rolled only on a win. A loss shows the units with no rewards.
			if (Event.hasWon)
			{
				if (SoundController.soundEnabled)
				{
					winBattle.Play();
				}
				ShowRewards();
			}
			else
			{
				if (SoundController.soundEnabled)
				{
					loseBattle.Play();
				}
			}
		}
	}

	public void UpdateUnits()
	{
		for (int i = 0; i < heroes.Length; i++)
		{
			heroes[i].SetUnit();
		}

		for (int i = 0; i < enemies.Length; i++)
		{
			enemies[i].SetUnit();
		}
	}

	public void ShowRewards()
	{
		rewards.gameObject.SetActive(true);
		rewards.SetRewards();
	}

	public void ClosePanel()
	{
		if (isShowing)
		{
			isShowing = false;
			// The shared flag must be cleared before EndMapPanelController.OpenPanel below, which
			// refuses to open while it is set.
			StaticsKeeper.SomethingIsShowing = false;
			battleEvent.EndEvent();
			
			// The panel is moved off screen as well as deactivated. ShowPanel moves it back to
			// zero.
			transform.localPosition = new Vector3(5000, 0, 0);
			rewards.gameObject.SetActive(false);
			gameObject.SetActive(false);
			
			if (loseBattle.isPlaying)
			{
				loseBattle.Stop();
			}
			if (winBattle.isPlaying)
			{
				winBattle.Stop();
			}
			
			if (!Event.hasWon)
			{
				// Null entries count as empty slots. An empty party leaves allDead true and ends
				// the map.
				bool allDead = true;
				
				List<BaseUnit> units = PlayerBattleParty.Instance.partyUnits;
				for (int i = 0; i < units.Count; i++)
				{
					if (units[i] != null)
					{
						if (!units[i].IsDead)
						{
							allDead = false;
							break;
						}
					}
				}

				if (allDead)
				{
					EndMapPanelController.instance.OpenPanel();
				}
			}
		}
	}
}
