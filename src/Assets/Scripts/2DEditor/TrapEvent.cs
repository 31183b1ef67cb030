using UnityEngine;

/// <summary>
/// Trap Event contains the functionality for trap event.
/// </summary>
public class TrapEvent : Event
{
    public TrapType trapType = TrapType.Count;
    public bool retreat;

    public TrapEvent()
    {

    }

   // This function sets the visual for the event.
    public override void SetEventOnBoard()
    {
      if (eventVisualPrefabs.Length > 0)
        {
            // trapDifficulty is 1-based here and must lie between 1 and the prefab count.
            difficultyRating = ownerTile.trapDifficulty;
            if (trapType == TrapType.Normal)
            {
                eventVisual = Instantiate(eventVisualPrefabs[difficultyRating - 1]);
            }
            else
            {
                eventVisual = Instantiate(eventVisualPrefabs[difficultyRating - 1]);
            }
          
            Transform eventTr = eventVisual.transform;
            eventTr.parent = ownerTile.transform;
            // SetLocalPosition
            eventTr.localPosition = new Vector3(0, 0, 0);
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
        StaticsKeeper.trapEvent = true;
        // The flag is reset every time the trap is entered.
        retreat = false;
      
        StartTrapEncounter();
    }

    /// <summary>
    /// This function shows the trap panel for this trap event.
    /// </summary>
    public void StartTrapEncounter()
    {
        TrapPanelController trapPanel = TrapPanelController.instance;

        trapPanel.trapEvent = this;
        trapPanel.type = trapType;
        trapPanel.Show();
     
    }

    /// <summary>
    /// This function checks if player has won or has lost.
    /// </summary>
    public override void ResolveEvent()
    {
   
        // A win resolves the trap. A retreat moves the player back and leaves the trap in place.
        // Any other outcome damages the party and then resolves the trap.
        if (hasWon)
        {
            if (trapType == TrapType.Magical)
            {
                SFXController.instance.DispelTrapSound();
            }
            else
            {
                SFXController.instance.DodgeTrapSound();
            }
            HasBeenResolved = true;
        }
        else if (retreat)
        {
            // The saved tile coordinates are used when no last tile is set; -1 means nothing was
            // saved.
            if (PlayerController.instance.lastBoardTile == null && BoardInfo.currentBoard.lastTileRow!=-1 && BoardInfo.currentBoard.lastTileCol!=-1)
            {
                PlayerController.instance.lastBoardTile = Board.Instance.boardTiles[BoardInfo.currentBoard.lastTileRow, BoardInfo.currentBoard.lastTileCol];
            }
            PlayerController.instance.MoveToTile(PlayerController.instance.lastBoardTile,true);
        }
        else
        {
            if (trapType == TrapType.Normal)
            {
                SFXController.instance.NormalTrapSound();
            }
            else
            {
                SFXController.instance.MagicTrapSound();
            }

            for (int z = 0; z < PlayerBattleParty.Instance.partyUnits.Count; z++)
            {
                BaseUnit unit = PlayerBattleParty.Instance.partyUnits[z];
                // Null slots and dead units are skipped. Each living unit loses difficultyRating
                // HP, so difficulty 2 costs each hero 2 HP.
                if (unit != null&&!unit.IsDead)
                {
                    unit.HP -= difficultyRating;
                }
            }
            MapMovement.Instance.StartScreenShake();
            // The trap is removed after springing even though the player failed.
            HasBeenResolved = true;
        }      
    }

    /// <summary>
    /// This function ends the event. It resets the StaticsKeeper.TrapEvent to false.
    /// </summary>
    public override void EndEvent()
    {
        TrapPanelController.instance.ClosePanel();
        StaticsKeeper.trapEvent = false;
        base.EndEvent();
    }

  
}
