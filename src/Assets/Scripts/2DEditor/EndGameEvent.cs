using UnityEngine;

/// <summary>
/// End Game Event contains the functionality for end game event.
/// </summary>
public class EndGameEvent : Event
{
    public EndGameEvent()
    {

    }

   // This function sets the visual for the event.
    public override void SetEventOnBoard()
    {
        if (eventVisualPrefabs.Length > 0)
        {
            eventVisual = Instantiate(eventVisualPrefabs[0]);
            Transform eventTr = eventVisual.transform;
            eventTr.parent = ownerTile.transform;
            // SetLocalPosition
            eventTr.localPosition = Vector3.zero;
            // SetSortingLayer
            SpriteRenderer[] eventSprRenderer = eventVisual.GetComponentsInChildren<SpriteRenderer>();

            // Every child renderer is sorted here, not just the first one as in the other events.
            for (int i = 0; i < eventSprRenderer.Length; i++)
            {
                eventSprRenderer[i].sortingLayerName = "Rocks";
                eventSprRenderer[i].sortingOrder = -(int)eventVisual.transform.position.y;
            }
        }
    }

    /// <summary>
    /// This function is called when player steps on event on the board.
    /// </summary>
    public override void StartEvent()
    {
        base.StartEvent();
        StaticsKeeper.endEvent = true;
        // This must come after base.StartEvent, which resets hasWon to false.
        Event.hasWon = true;

        // The event ends at once. base.EndEvent then calls ResolveEvent, which opens the end map
        // panel.
        EndEvent();
    }

    /// <summary>
    /// This function ends the event. It resets the StaticsKeeper.endEvent to false.
    /// </summary>
    public override void EndEvent()
    {
        StaticsKeeper.endEvent = false;
        base.EndEvent();
    }

    /// <summary>
    /// This function opens the end map panel.
    /// </summary>
    public override void ResolveEvent()
    {
        EndMapPanelController.instance.OpenPanel();
    }
  
}
