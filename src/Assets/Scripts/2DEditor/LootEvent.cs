/*
 * Runs a loot tile event: StartEvent loads the tile's reward settings into the loot panel and
 * fills its slots at once. Resolving always succeeds, and through the HasBeenResolved setter any
 * unclaimed items are written back to the tile, which is set up again as a loot event holding only
 * them. StaticsKeeper.lootEvent is true from start until EndEvent.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loot Event contains the functionality for loot event.
/// </summary>
public class LootEvent : Event
{
    public LootEvent()
    {

    }

   // This function sets the visual for the event.
    public override void SetEventOnBoard()
    {
        if (eventVisualPrefabs.Length > 0)
        {          
            // Loot uses only the first prefab, and no difficulty is read.
            eventVisual = Instantiate(eventVisualPrefabs[0]);
            Transform eventTr = eventVisual.transform;
            eventTr.parent = ownerTile.transform;
            // SetLocalPosition
            eventTr.localPosition = Vector3.zero;
            // SetSortingLayer
            SpriteRenderer eventSprRenderer = eventVisual.GetComponentInChildren<SpriteRenderer>();
            eventSprRenderer.sortingLayerName = "Rocks";
            eventSprRenderer.sortingOrder = -(int)eventVisual.transform.position.y;
        }
    }

    /// <summary>
    /// This function is called when player steps on event on the board.
    /// </summary>
    public override void StartEvent()
    {
        base.StartEvent();
        StaticsKeeper.lootEvent = true;

        LootPanelController lootPanel = LootPanelController.instance;
        lootPanel.lootEvent = this;
      
        lootPanel.rewards.possibleRewards = ownerTile.itemRewards;

        lootPanel.rewards.random = ownerTile.randomRewards;

        lootPanel.rewards.numRewards = ownerTile.numRewards;
        lootPanel.Show();

        // Slots are filled right away, with no open step in between.
        ShowRewards();
    }

    public void ShowRewards()
    {
        Rewards rewards = LootPanelController.instance.rewards;
        rewards.gameObject.SetActive(true);
        rewards.SetRewards();
 
    }

    /// <summary>
    /// This function ends the event. It resets the StaticsKeeper.lootEvent to false.
    /// </summary>
    public override void EndEvent()
    {
        StaticsKeeper.lootEvent = false;
        base.EndEvent();
    }
    /// <summary>
    /// Follows the same steps as the chest version: any slot still holding an item means the loot
    /// was not all taken.
    /// </summary>
    public override void CheckForLeftovers()
    {
        bool hasItems = false;
        Rewards rewardPanel = LootPanelController.instance.rewards;

        for (int i = 0; i < rewardPanel.rewardItems.Count; i++)
        {
            if (rewardPanel.rewardItems[i].rewardItem != null)
            {
                hasItems = true;
                break;
            }
        }

        if (hasItems)
        {
            ownerTile.eventType = EventType.Loot;

            List<BaseItem> leftovers = new List<BaseItem>();

            for (int i = 0; i < rewardPanel.rewardItems.Count; i++)
            {
                if (rewardPanel.rewardItems[i].rewardItem != null)
                {
                    for (int j = 0; j < ownerTile.itemRewards.Count; j++)
                    {
                        // Slot items are copies, so they are matched to the tile's entries by
                        // itemName, and the first entry with the same name wins.
                        if (ownerTile.itemRewards[j].itemName == rewardPanel.rewardItems[i].rewardItem.itemName)
                        {
                            leftovers.Add(ownerTile.itemRewards[j]);
                            Destroy(rewardPanel.rewardItems[i].rewardItem.gameObject);
                            break;
                        }
                    }
                }
            }

            ownerTile.itemRewards = leftovers;
            // Setting numRewards to the count with random off makes the next visit offer every
            // leftover.
            ownerTile.numRewards = ownerTile.itemRewards.Count;
            ownerTile.randomRewards = false;
            // Undoes the wasChecked = true that the HasBeenResolved setter set just before.
            ownerTile.wasChecked = false;
            ownerTile.SetEventOnTile();
        }
    }

    /// <summary>
    /// This function marks the event as resolved so it is removed from the board.
    /// </summary>
    public override void ResolveEvent()
    {
       // Setting this runs CheckForLeftovers and then removes the event from the board.
       HasBeenResolved = true;       
    }
  
}
