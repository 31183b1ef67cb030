using System.Collections.Generic;
using UnityEngine;

public class PlayerBattleParty : MonoBehaviour
{
    // Singleton.
    protected static PlayerBattleParty instance;
    
    public List<GameObject> heroesPrefabs;

    public List<BaseUnit> heroes;

    public List<BaseUnit> partyUnits;

    public List<UnitPosition> partyUnitsPositions;

    public BaseUnit leader;

    public SpriteRenderer model;

    public Vector3 offscreenPosition = new Vector3(10000, 100000, 0);

    public bool[] instantiated;
  
    //Singleton.
    public static PlayerBattleParty Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Heroes are instantiated in Awake so the heroes list exists before any Start or load code
    /// reads it.
    /// </summary>
    void Awake()
    {
        instance = this;

        InstantiateHeroes();
    }
    /// <summary>
    /// Method that is used when loading the game. Party is updated according party saved in BoardInfo.
    /// </summary>
    public void UpdatePartyFromSave()
    {
        // partyUnitIndex, partyUnitPosition and partyUnitDamageTaken are parallel arrays indexed
        // by i.
        for (int i = 0; i < BoardInfo.currentBoard.partyUnitIndex.Length; i++)
        {
            for (int j = 0; j < heroes.Count; j++)
            {
                if (heroes[j].unitIndex == BoardInfo.currentBoard.partyUnitIndex[i])
                {
                    AddToParty(heroes[j], BoardInfo.currentBoard.partyUnitPosition[i]);

                    // ChangeLeader runs for each loaded hero, so the leader ends up as the last
                    // one loaded.
                    ChangeLeader(heroes[j]);

                    // -1 means no damage was recorded for that hero.
                    if (BoardInfo.currentBoard.partyUnitDamageTaken[i] != -1)
                    {
                        heroes[j].HP -= BoardInfo.currentBoard.partyUnitDamageTaken[i];
                    }

                    // Update Units in Party.
                    TavernPanelController.instance.partyUnits[(int)BoardInfo.currentBoard.partyUnitPosition[i]].partyUnit = heroes[j];
                    for (int k = 0; k < TavernPanelController.instance.units.Length; k++)
                    {
                        // Tavern entries are matched by runtime type, so a hero already in the
                        // party is removed from the hire list.
                        if (TavernPanelController.instance.units[k].unit.GetType() == heroes[j].GetType())
                        {
                            TavernPanelController.instance.units[k].RemoveUnit();
                        }
                    }

                    for (int z = 0; z < TavernPanelController.instance.partyUnits.Length; z++)
                    {
                        if (TavernPanelController.instance.partyUnits[z].position == BoardInfo.currentBoard.partyUnitPosition[i])
                        {
                            TavernPanelController.instance.partyUnits[z].partyUnit = heroes[j];
                            TavernPanelController.instance.partyUnits[z].UpdateVisual();
                        }
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Method that instantiates all the heroes(Units that are part of Player Party). 
    /// To make instantiation easier, all the heroes are placed on the same posiion(offscreenPosition).
    /// </summary>
    public void InstantiateHeroes()
    {
        // Instantiate List.
        heroes = new List<BaseUnit>();

        // All heroes start at offscreenPosition and are placed by SetUnitInBattle once they join.
        for (int i = 0; i < heroesPrefabs.Count; i++)
        {
            GameObject hero = Instantiate(heroesPrefabs[i]);
            hero.transform.position = offscreenPosition;
            heroes.Add(hero.GetComponent<BaseUnit>());
        }
    }

    /// <summary>
    /// Method to change the leader of the group.
    /// </summary>
    /// <param name="unit"></param>
    public void ChangeLeader(BaseUnit unit)
    {
        if (unit==null)
        {
            return;
        }
        leader = unit;
        // The leader prefab must have a child named "Model" that has a SpriteRenderer.
        model.sprite = leader.transform.Find("Model").GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// Method to add hero to party.
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="unitPosition"></param>
    public void AddToParty(BaseUnit unit, UnitPosition unitPosition)
    {
        if (unit == null)
        {
            return;
        }
        
        // Get wanted position.

        int choosenPosition = 0;
        // There is no break, so the last matching index wins. If nothing matches, slot 0 is used.
        for (int i = 0; i < partyUnitsPositions.Count; i++)
        {
            if (unitPosition == partyUnitsPositions[i])
            {
                choosenPosition = i;
            }
        }

        // If one unit is in position where the new unit should be placed:
        // Remove the old unit from party, add new unit.
        if (partyUnits[choosenPosition] != null)
        {
            // An existing occupant is evicted first so its battle slot and isInParty flag are
            // cleared.
            RemoveFromParty(partyUnits[choosenPosition]);
        }

        // Update the list.
        partyUnits[choosenPosition] = unit;

        partyUnits[choosenPosition].isInParty = true;

        SetUnitInBattle(unit, unitPosition);
    }

    /// <summary>
    /// Method that removes unit from party. Used when we replace one unit with another, and when we remove unit.
    /// </summary>
    /// <param name="unit"></param>
    public void RemoveFromParty(BaseUnit unit)
    {
        if (unit == null)
        {
            return;
        }

        // Get wanted unit.        
        int choosenPosition=0;
        // unit.unitPosition is expected to be one of partyUnitsPositions. If none matches, slot 0
        // is the one examined.
        for (int i = 0; i < partyUnitsPositions.Count; i++)
        {
            if (unit.unitPosition == partyUnitsPositions[i])
            {
                choosenPosition = i;
                break;
            }
        }

        // Remove from list.
        if (partyUnits[choosenPosition] != null )
        {
            partyUnits[choosenPosition].isInParty = false;
            // The removed unit is parked off screen.
            partyUnits[choosenPosition].transform.position = offscreenPosition;
            // The player team's battle slot is indexed by the UnitPosition enum value.
            BattleLogicController.Instance.teams[(int)Team.Player].units[(int)partyUnits[choosenPosition].unitPosition] = null;
            partyUnits[choosenPosition] = null;
        }
    }

    /// <summary>
    /// Position in scene is just for instantiating. They are set on new positions.
    /// </summary>
    public void SetUnitInBattle(BaseUnit unit, UnitPosition unitPosition)
    {
        BattleLogicController.Instance.teams[(int)Team.Player].AddNewUnit(unit.gameObject, unitPosition, false);
    }
}
