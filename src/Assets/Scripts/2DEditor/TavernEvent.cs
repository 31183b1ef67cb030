using UnityEngine;

/// <summary>
/// Tavern Event contains the functionality for tavern event.
/// </summary>
public class TavernEvent : Event
{
    public TavernEvent()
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
            SpriteRenderer eventSprRenderer = eventVisual.GetComponentInChildren<SpriteRenderer>();
            eventSprRenderer.sortingLayerName = "Rocks";
            eventSprRenderer.sortingOrder = -(int)eventTr.position.y;
        }
    
    }

    /// <summary>
    /// This function is called when player steps on event on the board.
    /// </summary>
    public override void StartEvent()
    {
        base.StartEvent();
        StaticsKeeper.tavernEvent = true;

        TavernPanelController tavernPanel = TavernPanelController.instance;

        // The tavern tile is recorded on the player controller.
        PlayerController.instance.lastTavernTile = ownerTile;

        tavernPanel.tavernEvent = this;

        // Every party unit is healed to full on entering, before the panel opens.
        if (PlayerBattleParty.Instance != null)
        {
            for (int i = 0; i < PlayerBattleParty.Instance.partyUnits.Count; i++)
            {
                if (PlayerBattleParty.Instance.partyUnits[i] != null)
                {
                    PlayerBattleParty.Instance.partyUnits[i].SetToFullHealth();
                }
            }
        }

        tavernPanel.OpenPanel();

    }

    /// <summary>
    /// This function ends the event. It resets the StaticsKeeper.tavernEvent to false.
    /// </summary>
    public override void EndEvent()
    {
        // The panel is closed and the flag cleared before base.EndEvent runs ResolveEvent and its
        // listeners.
        TavernPanelController.instance.ClosePanel();
        StaticsKeeper.tavernEvent = false;
        base.EndEvent();
    }
    
    /// <summary>
    /// This function is called by DoBattle method of FadeScreen script.
    /// </summary>
    public override void ResolveEvent()
    {
       
    }
  
}
