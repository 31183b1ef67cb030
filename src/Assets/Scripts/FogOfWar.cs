/*
 * Darkens the board and lifts the fog around the player. SetupFog, started through
 * StartFogCoroutine, runs a frame later: first CreateFogTiles grays every unrevealed tile, hides
 * its event visual and caches the tile grid, then UpdateFogOfWar shades tiles by distance from the
 * player's tile and reveals the close ones. UpdateFogOfWar touches no tiles until that grid is
 * cached. The Spotting skill value widens every radius by the same amount, and revealed tiles stay
 * lit on later updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FogOfWar : MonoBehaviour
{
    public GameObject PlayerObject;
    protected Board boardTileObject;
    protected BoardTile[,] listOfTiles;
    protected float[] LightArray;
    protected static FogOfWar instance;
    public static event Action OnUpdateFogOfWar;
    public static event Action OnCreateFogTiles;

    public static FogOfWar Instance{
        get{   
            return instance;
        }
        set{
            instance = value;
        }
    }


    private void Awake() 
    {
        // Keeps the first instance; later ones return without taking over.
        if(instance != null){
            return;
        }
        
        instance = this;
    }

    public void StartFogCoroutine() 
    {
        StartCoroutine(SetupFog());
    }

    private void RaiseOnCreateFogTiles() 
    {
        if(OnCreateFogTiles != null){
            OnCreateFogTiles();
        }
    }

    public IEnumerator SetupFog() 
    {
        // Yields one frame before touching the board.
        yield return null;
        CreateFogTiles();
        FogOfWar.Instance.UpdateFogOfWar();
    }

    private void CreateFogTiles() 
    {
        // The returned skill value is the number of fully lit distance steps placed ahead of the
        // fading ones.
        int vision = SkillsManager.instance.HasSkill(SkillName.Spotting);
        boardTileObject = Board.Instance;
        LightArray = new float[vision+7];
        int lightArrayNum = 0;
        
        for(int i = 0 ; i < vision; i++)
        {
            LightArray[i] = 1;
        }
        lightArrayNum = vision;

        LightArray[lightArrayNum] = 0.9f;
        LightArray[lightArrayNum+1] = 0.8f;
        LightArray[lightArrayNum+2] = 0.7f;
        LightArray[lightArrayNum+3] = 0.6f;
        LightArray[lightArrayNum+4] = 0.4f;
        LightArray[lightArrayNum+5] = 0.3f;
        LightArray[lightArrayNum+6] = 0.2f;
        LightArray[lightArrayNum+6] = 0.1f;

        foreach(Transform transPlane in Board.Instance.GetBoardObject())
        {
            SpriteRenderer plane = transPlane.GetComponentInChildren<SpriteRenderer>();
            if(plane != null && plane.sprite != null){
                BoardTile currentTile = transPlane.GetComponentInChildren<BoardTile>();
                // Tiles revealed earlier keep their color and event visual.
                if(currentTile != null && currentTile.wasRevealed){
                    continue;
                }
                if(currentTile != null && currentTile.hasEvent && !currentTile.wasRevealed){
                    // Matches on the event type's name; any other name leaves the visual as it is.
                    switch(currentTile.eventType.ToString()) {

                        case "Trap":
                        TrapEvent trapE = currentTile.GetComponent<TrapEvent>();
                        trapE.eventVisual.gameObject.SetActive(false);
                        break;
                        
                        case "Chest":
                        ChestEvent chestE = currentTile.GetComponent<ChestEvent>();
                        chestE.eventVisual.gameObject.SetActive(false);
                        break;
                            
                        case "BattleEncounter" :
                        BattleEncounterEvent bEncounterEvent = currentTile.GetComponent<BattleEncounterEvent>();
                        bEncounterEvent.eventVisual.gameObject.SetActive(false);
                        break;
                            
                        case "Loot" :
                        LootEvent bLoot = currentTile.GetComponent<LootEvent>();
                        bLoot.eventVisual.gameObject.SetActive(false);
                        break;

                        case "Tavern" :
                        TavernEvent tavern = currentTile.GetComponent<TavernEvent>();
                        tavern.eventVisual.gameObject.SetActive(false);
                        break;

                        case "EndGame" :
                        EndGameEvent endGame = currentTile.GetComponent<EndGameEvent>();
                        endGame.eventVisual.gameObject.SetActive(false);
                        break;

                    }
                }
                SpriteRenderer tileChild = transPlane.gameObject.GetComponentInChildren<SpriteRenderer>();
                if(tileChild != null){
                    // Unrevealed tiles start dark gray.
                    tileChild.color = new Color (0.2f,0.2f,0.2f, 1f);
                }
                
            }
        }
        
        // Cached grid read by UpdateFogOfWar.
        listOfTiles = boardTileObject.GetBoardTiles();
    }

    public void RaiseOnUpdateFogOfWar() 
    {
        if(OnUpdateFogOfWar != null){
            OnUpdateFogOfWar();
        }
    }

    public void UpdateFogOfWar() 
    {
        int vision = SkillsManager.instance.HasSkill(SkillName.Spotting);
        // Rebuilt on each call so a changed Spotting value takes effect. Example: vision 2 gives
        // [1, 1, 0.9, 0.8, 0.7, 0.6, 0.4, 0.3, 0.2].
        LightArray = new float[vision+7];
        int lightArrayNum = 0;
        for(int i = 0 ; i < vision; i++)
        {
            LightArray[i] = 1;
        }

        lightArrayNum = vision;
        LightArray[lightArrayNum] = 0.9f;
        LightArray[lightArrayNum+1] = 0.8f;
        LightArray[lightArrayNum+2] = 0.7f;
        LightArray[lightArrayNum+3] = 0.6f;
        LightArray[lightArrayNum+4] = 0.4f;
        LightArray[lightArrayNum+5] = 0.3f;
        LightArray[lightArrayNum+6] = 0.2f;

        BoardTile currentTile = PlayerController.instance.currentBoardTile;
        // No player tile yet means nothing to shade.
        if(currentTile == null){
            return;
        }
        int currentRow = GetTileCoords(currentTile)[0];
        int currentCol = GetTileCoords(currentTile)[1];

        
        // Scans a square of offsets from -7-vision to 6+vision around the player; the bounds check
        // below keeps indices inside a 50 by 25 grid and skips all work while listOfTiles is null.
        for (int i = -7-vision; i < 7+vision; i++)
        {
            for (int j = -7-vision; j < 7+vision; j++)
            {
                if( currentRow -i >= 0 && currentCol - j >= 0 
                    && currentRow - i < 50  && currentCol - j<25 
                    && listOfTiles != null)
                {
                    BoardTile tileCompare = listOfTiles[(currentRow - i),(currentCol - j)];
                    int rowTile = GetTileCoords(tileCompare)[0];
                    int colTile = GetTileCoords(tileCompare)[1];
                    // Distance is truncated, so inside the branch below it is at most 6+vision and
                    // always indexes LightArray.
                    int distance = Distance2D(currentRow, currentCol, rowTile, colTile);

                    Transform childTile = listOfTiles[currentRow-i, currentCol-j].transform;

                    
                    if(distance < 7+vision)
                    {
                        
                        SpriteRenderer tileChild = childTile.GetComponentInChildren<SpriteRenderer>();
                        if(tileChild.sprite != null)
                        {
                            // The color is chosen before wasRevealed is set below, so a newly
                            // revealed tile shows its distance shade on this call and full white
                            // on later calls.
                            if(childTile.GetComponent<BoardTile>().wasRevealed == false){
                                // The same value in red, green and blue gives a gray level from
                                // LightArray.
                                tileChild.color = new Color (LightArray[distance],LightArray[distance],LightArray[distance], 1f);
                            } else {
                                tileChild.color = new Color (1f,1f,1f, 1f);
                            }
                        }
                        
                        // Only the nearer part of the lit area is revealed. Example with vision 0:
                        // offset (3, 4) gives distance 5, shaded 0.3 but not revealed, since 5 is
                        // not below 5.
                        if(distance< 5+vision){
                            BoardTile tileEvent = childTile.GetComponentInChildren<BoardTile>();
                            
                            if(tileEvent != null && tileEvent.hasEvent){

                                switch(tileEvent.eventType.ToString()) {

                                    case "Trap":
                                    TrapEvent trapEvent = tileEvent.GetComponent<TrapEvent>();
                                    trapEvent.eventVisual.gameObject.SetActive(true);
                                    break;
                                    
                                    case "Chest":
                                    ChestEvent chestE = tileEvent.GetComponent<ChestEvent>();
                                    chestE.eventVisual.gameObject.SetActive(true);
                                    break;
                                        
                                    case "BattleEncounter" :
                                    BattleEncounterEvent bEncounterEvent = tileEvent.GetComponent<BattleEncounterEvent>();
                                    bEncounterEvent.eventVisual.gameObject.SetActive(true);
                                    break;
                                        
                                    case "Loot" :
                                    LootEvent bLoot = tileEvent.GetComponent<LootEvent>();
                                    bLoot.eventVisual.gameObject.SetActive(true);
                                    break;
                                    
                                    case "Tavern" :
                                    TavernEvent tavern = tileEvent.GetComponent<TavernEvent>();
                                    tavern.eventVisual.gameObject.SetActive(true);
                                    break;

                                    case "EndGame" :
                                    EndGameEvent endGame = tileEvent.GetComponent<EndGameEvent>();
                                    endGame.eventVisual.gameObject.SetActive(true);
                                    break;

                                }
                            }
                            childTile.GetComponent<BoardTile>().wasRevealed = true;
                        }        
                        
                    } 
                }
            }
        }
    }

    protected int[] GetTileCoords(BoardTile targetTile){
        int[] coords = new int[2];
        coords[0] = targetTile.row;
        coords[1] = targetTile.col;
        return coords;
    }

    /// <summary>
    /// Euclidean distance cut down to an int; offsets (1, 1) give 1.
    /// </summary>
    protected int Distance2D(int x1, int y1, int x2, int y2){
        int xDif = x2 - x1;
        int yDif = y2 - y1;
        return (int)System.Math.Sqrt(xDif*xDif + yDif*yDif);
    }
}
