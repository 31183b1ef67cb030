/*
 * Board event for a fight. It shows the first enemy as a static figure on its tile, opens the
 * precombat panel when triggered, and loads the enemy team and switches to the battle screen once
 * the encounter starts. On ending it returns to the map and clears the enemy team.
 * CheckForLeftovers turns unclaimed battle rewards into a loot event on the same tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleEncounterEvent:Event
{
    public List<BaseUnit> enemyUnits;
    public List<UnitPosition> enemyUnitsPositions;

    public override void SetEventOnBoard()
    {
        // With no enemies, no visual is created.
        if (enemyUnits.Count > 0)
        {
            eventVisualPrefabs = new GameObject[1];
            eventVisualPrefabs[0] = enemyUnits[0].gameObject;
            eventVisual = GameObject.Instantiate(eventVisualPrefabs[0]);
            // Removing BaseUnit and Collider leaves a display copy with no unit logic or collider.
            GameObject.Destroy(eventVisual.GetComponent<BaseUnit>());
            GameObject.Destroy(eventVisual.GetComponent<Collider>());
            Transform tf = eventVisual.transform;
            tf.parent = ownerTile.transform;
            // The enemy prefab needs a child named Model, which is turned 180 degrees about Y.
            tf.Find("Model").Rotate(0, 180, 0);
            tf.localPosition = new Vector3(0f, 0f, 0f);
            SpriteRenderer spRend = eventVisual.GetComponentInChildren<SpriteRenderer>();
            spRend.sortingLayerName = "Rocks";
            spRend.sortingOrder = -(int)(eventVisual.transform.position.y);
        }
        
    }
    public override void StartEvent()
    {
        base.StartEvent();
        StaticsKeeper.battleEvent = true;
        PrecombatPanelController.instance.battleEvent = this;
        PrecombatPanelController.instance.ShowPanel();
    }
    public void StartBattleEncounter()
    {
        for(int i = 0;i < enemyUnits.Count;++i)
        {
            // enemyUnitsPositions must have an entry for each enemy; the two lists are matched by
            // index.
            BattleLogicController.Instance.teams[(int)Team.Enemy].AddNewUnit(enemyUnits[i].gameObject, enemyUnitsPositions[i], true);
        }
        MapMovement.Instance.GoToBattleScreen();
    }
    public override void EndEvent()
    {
        StaticsKeeper.battleEvent = false;
        // When leaving from the battle screen it returns to the map and removes the spawned
        // enemies; base.EndEvent runs last.
        if (!MapMovement.Instance.IsOnMapScreen)
        {
            MapMovement.Instance.GoToMapScreen();
            BattleLogicController.Instance.teams[(int)Team.Enemy].RemoveAllUnits();
        }
        base.EndEvent();
    }

    public override void CheckForLeftovers()
    {
        bool hasLeftovers = false;
        Rewards rewards = PostcombatPanelController.instance.rewards;
        for (int i = 0; i < rewards.rewardItems.Count; ++i)
        {
            if (rewards.rewardItems[i].rewardItem != null)
            {
                hasLeftovers = true;
                break;
            }
        }
        if (hasLeftovers)
        {
            // The tile becomes a Loot event only if at least one reward item is still unclaimed.
            ownerTile.eventType = EventType.Loot;
            List<BaseItem> leftovers = new List<BaseItem>();
            for (int i = 0; i < rewards.rewardItems.Count; ++i)
            {
                if (rewards.rewardItems[i].rewardItem != null)
                {
                    for(int j = 0;j < ownerTile.itemRewards.Count;++j)
                    {
                        // Each reward is matched by itemName to the first equal entry in
                        // itemRewards, so two unclaimed rewards with the same name both add that
                        // first entry. The reward instance itself is destroyed.
                        if(ownerTile.itemRewards[j].itemName == rewards.rewardItems[i].rewardItem.itemName)
                        {
                            leftovers.Add(ownerTile.itemRewards[j]);
                            GameObject.Destroy(rewards.rewardItems[i].rewardItem.gameObject);
                            break;
                        }
                    }
                }
            }
            ownerTile.itemRewards = leftovers;
            ownerTile.numRewards = ownerTile.itemRewards.Count;
            ownerTile.randomRewards = false;
            // wasChecked must be false, or SetEventOnTile returns without adding the LootEvent.
            ownerTile.wasChecked = false;
            ownerTile.SetEventOnTile();

        }
    }
}
