using System;
using UnityEngine;

public class Event : MonoBehaviour
{
    public GameObject[] eventVisualPrefabs;

    public string eventName;

    /// <summary>
    /// The difficulty rating is the level of the encountered board tile and it represents the count of the monsters in encounter.
    /// Each monster has strenght. Sum strenght of the monsters in encounter should be less or equal to difficulty rating.
    /// </summary>
    public int difficultyRating;

    /// <summary>
    /// Board tile contains the reference to the event.
    /// </summary>
    public BoardTile ownerTile;
    // The visual of the event.
    public GameObject eventVisual;

    // Property HasBeenResolved representes status if event has been resolved.
    protected bool hasBeenResolved;
    /// <summary>
    /// This event is invoked when global event starts.
    /// </summary>
    public static event Action<Event> OnGlobalEventStarted;
    /// <summary>
    /// This event is invoked when global event finishes.
    /// </summary>
    public static event Action<Event> OnGlobalEventFinished;

    /// <summary>
    /// This is shared by all events and reset at the start of each event.
    /// </summary>
    public static bool hasWon = false;

    /// <summary>
    /// Setting true clears the tile's event and marks it checked. It then runs CheckForLeftovers
    /// before RemoveEventFromBoard, because leftovers need ownerTile and the panels before the
    /// event is destroyed. Every true assignment repeats this.
    /// </summary>
    public bool HasBeenResolved
    {
        get
        {
            return hasBeenResolved;
        }

        set
        {
            hasBeenResolved = value;

            if (this.hasBeenResolved)
            {
                this.ownerTile.hasEvent = false;
                this.ownerTile.wasChecked = true;

                CheckForLeftovers();
                RemoveEventFromBoard();
                
            }
        }
    }

    /// <summary>
    /// This event is invoked when some event start.
    /// </summary>
    public event Action<Event> OnEventStarted;
    /// <summary>
    /// This event is invoked when some event finishes.
    /// </summary>
    public event Action<Event> OnEventFinished;

    /// <summary>
    /// This function is called when player steps on event on the board.
    /// </summary>

    public virtual void StartEvent()
    {
        hasWon = false;
        StaticsKeeper.activeEvent = this;
        RaiseOnGlobalEventStarted(); 
        RaiseOnEventStarted();
    }

   
    public virtual void EndEvent()
    {
        // This function is called after the some event finishes

        // For every event first funcion called must be resolve event.
        ResolveEvent();

        RaiseOnEventFinished();
        RaiseOnGlobalEventFinished();

        StaticsKeeper.activeEvent = null;

        // The turn ends when no action points remain or no move is possible.
        if (PlayerController.instance.ActionPoints == 0 || !PlayerController.instance.HasWhereToMove())
        {
            TurnController.instance.EndTurn();
        }
    }

   
    // This function sets the visual for the event on event ont the board.
    public virtual void SetEventOnBoard()
    {

    }

    /// <summary>
    /// This function checks if the chest still has loot after the encounter
    /// </summary>
    public virtual void CheckForLeftovers()
    {

    }

    public virtual void RemoveEventFromBoard()
    {
        // Destroy visual event and destroy event, we don't need it anymore.
        if (eventVisual != null)
        {
            // Unity defers both destructions to the end of the frame, so the code after this call
            // still runs. This component is removed only when a visual exists.
            Destroy(eventVisual);
            Destroy(this);
        }
    }

    // This function is called by DoBattle method of FadeScreen script.
    // Resolve event has to check if player has win the battle to update the tile status and remove event from board.
    public virtual void ResolveEvent()
    {
        if (hasWon)
        {
            HasBeenResolved = true;
        }
        else
        {
            // The saved tile coordinates are used when no last tile is set; -1 means nothing was
            // saved.
            if (PlayerController.instance.lastBoardTile == null && BoardInfo.currentBoard.lastTileRow!=-1 && BoardInfo.currentBoard.lastTileCol!=-1)
            {
                PlayerController.instance.lastBoardTile = Board.Instance.boardTiles[BoardInfo.currentBoard.lastTileRow, BoardInfo.currentBoard.lastTileCol];
            }
            PlayerController.instance.MoveToTile(PlayerController.instance.lastBoardTile,true);
        }
      
    }


    /// <summary>
    /// This function is called to raise event OnGlobalEventStarted.
    /// </summary>
    public void RaiseOnGlobalEventStarted()
    {
        // The delegate is null when nothing has subscribed.
        if (OnGlobalEventStarted != null)
        {
            OnGlobalEventStarted(this);
        }
    }

    /// <summary>
    /// This function is called to raise event OnGlobalFinished.
    /// </summary>
    public void RaiseOnGlobalEventFinished()
    {
        if (OnGlobalEventFinished != null)
        {
            OnGlobalEventFinished(this);
        }
    }

    public void RaiseOnEventStarted()
    {
        if (OnEventStarted != null)
        {
            OnEventStarted(this);
        }
    }

    public void RaiseOnEventFinished()
    {
        if (OnEventFinished != null)
        {
            OnEventFinished(this);
        }
    }
}
