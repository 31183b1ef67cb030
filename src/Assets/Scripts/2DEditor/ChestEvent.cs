/*
 * Runs a chest tile event: SetEventOnBoard places a visual picked by the tile's chest difficulty,
 * StartEvent loads the tile's reward settings into the unlock-chest panel, and ShowRewards fills
 * its slots. StaticsKeeper.chestEvent stays true from start until EndEvent, which closes the panel
 * and then lets the base ending call ResolveEvent. Once the event is resolved, unclaimed items are
 * written back onto the tile as loot.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestEvent : Event
{
    public bool chestSmashed;
    public string message = "You have opened a chest and obtained a ";

    public ChestEvent()
    {
    }

    /// <summary>
    /// The function sets tbe visual of chest event on board.
    /// </summary>
    public override void SetEventOnBoard()
    {
        if (eventVisualPrefabs.Length > 0)
        {
            difficultyRating = ownerTile.chestDifficulty;
            // Chest difficulty is 1-based: difficulty 1 picks element 0, so it must lie between 1
            // and the prefab count.
            eventVisual = Instantiate(eventVisualPrefabs[difficultyRating-1]);
            Transform eventTr = eventVisual.transform;
            eventTr.parent = ownerTile.transform;

            // SetLocalPosition
            eventTr.localPosition = new Vector3(0,0,0);

            // SetSortingLayer
            SpriteRenderer eventSprRenderer = eventVisual.GetComponentInChildren<SpriteRenderer>();
            eventSprRenderer.sortingLayerName = "Rocks";
            // Negating y makes lower tiles draw in front; y=3.7 gives order -3.
            eventSprRenderer.sortingOrder = -(int)eventTr.position.y;
        }
    }

    /// <summary>
    ///  Function is called when player steps on event on the board. Shows the chest and STATSkeeper.ChestEvent become true.
    /// </summary>
    public override void StartEvent()
    {
        base.StartEvent();
        StaticsKeeper.chestEvent = true;

        chestSmashed = false;     
        UnlockChestPanelController unlockChestPanelController = UnlockChestPanelController.instance;
        unlockChestPanelController.chestEvent = this;
        // The panel gets a reference to the tile's own list, plus the random and count settings
        // that Rewards.GetRewards reads.
        unlockChestPanelController.rewards.possibleRewards = ownerTile.itemRewards;
        unlockChestPanelController.rewards.random = ownerTile.randomRewards;
        unlockChestPanelController.rewards.numRewards = ownerTile.numRewards;
        unlockChestPanelController.Show();
    }

    /// <summary>
    /// Function called after OPEN buton on Unlock Chest Panel is clicked. Object with rewards is set active.
    /// </summary>
    public void ShowRewards()
    {
        Rewards rewards = UnlockChestPanelController.instance.rewards;
        rewards.gameObject.SetActive(true);
        rewards.SetRewards();
    }
    /// <summary>
    /// Function to end the event.
    /// </summary>
    public override void EndEvent()
    {
        UnlockChestPanelController.instance.ClosePanel();
        StaticsKeeper.chestEvent = false;
        base.EndEvent();
    }
    /// <summary>
    /// Runs from the HasBeenResolved setter. Any slot still holding an item means the chest was
    /// left unfinished, so the tile is turned into a loot event holding just those items.
    /// </summary>
    public override void CheckForLeftovers()
    {
        bool hasItems=false;

        Rewards rewardPanel = UnlockChestPanelController.instance.rewards;

        for (int i = 0; i < rewardPanel.rewardItems.Count; i++)
        {
            if (rewardPanel.rewardItems[i].rewardItem!=null)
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
                        // Slots hold instantiated copies, so leftovers are matched to the tile's
                        // entries by itemName, and the first entry with that name is taken each
                        // time.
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
            // With the count equal to the list size and random off, the next GetRewards returns
            // every leftover.
            ownerTile.numRewards = ownerTile.itemRewards.Count;
            ownerTile.randomRewards = false;
            // The HasBeenResolved setter has just set wasChecked to true; this resets it for the
            // new loot event.
            ownerTile.wasChecked = false;
            ownerTile.SetEventOnTile();
        }
    }

    /// <summary>
    /// Function is called by DoBattle method of FadeScreen script.
    /// </summary>
    public override void ResolveEvent()
    {
        // Winning or smashing the chest resolves it; otherwise the base method, with hasWon false,
        // moves the player back to the last tile.
        if (hasWon)
        {
            HasBeenResolved = true;
        }
        else if (chestSmashed)
        {
            HasBeenResolved = true;
        }

        else
        {
            base.ResolveEvent();
        }   
    }
  
}
