/*
 * A board tile that restores its saved state, places the player and attaches its event component
 * when the scene starts. Start reads the tile's flat entries from BoardInfo.currentBoard and
 * decides whether the player stands here. It forces the tavern and end-game types on start and end
 * tiles, then SetEventOnTile adds the matching Event component with visuals from
 * EventsVisualsContainer. Mouse clicks forward to PlayerController.MoveToTile, and neighbors holds
 * the four adjacent tiles used by the movement checks.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class BoardTile : MonoBehaviour {
    public bool canMoveOn = true;
    public int actionPointsCost = 2;
    public bool isStartPoint;
    public bool isEndPoint;
    public bool hasUnit;
    public bool hasPlayer;
    public bool hasEvent;
    public bool hasTavern;
    public bool wasRevealed;
    public bool initialized;
    public int row;
    public int col;
    public Event boardEvent;
    /// <summary>
    /// The slots are ordered 0 top-left, 1 top-right, 2 bottom-right and 3 bottom-left, as the
    /// properties below read them.
    /// </summary>
    public BoardTile[] neighbors = new BoardTile[4];

    public int trapDifficulty;
    public int chestDifficulty;

    public TrapType trapType;
    /// <summary>
    /// EventType.Count means the tile has no event.
    /// </summary>
    public EventType eventType = EventType.Count;
    public bool wasChecked;
    public bool canCheck;


    //pathfinding
    public BoardTile parrentTile;
    public int GScore;
    public int HScore;
    public List<BaseUnit> enemyUnits;
    public List<UnitPosition> enemyUnitsPosition;
    public List<BaseItem> itemRewards;
    public bool randomRewards;
    public int numRewards;
    public Sprite combatBackground;

    /// <summary>
    /// These stay null until this tile's Start copies them, so the Set*EventOnTile helpers need
    /// Start to have run on the tile they are given.
    /// </summary>
    protected GameObject[] normalTrapVisuals;
    protected GameObject[] magicalTrapVisuals;
    protected GameObject[] chestVisuals;
    protected GameObject[] lootVisuals;
    protected GameObject[] tavernVisuals;
    protected GameObject[] endGameVisuals;

    public BoardTile TopLeft { get { return neighbors[0]; } }
    public BoardTile TopRight { get { return neighbors[1]; } }
    public BoardTile BottomRight { get { return neighbors[2]; } }
    public BoardTile BottomLeft { get { return neighbors[3]; } }
    private void Start()
    {
        chestVisuals = EventsVisualsContainer.instance.chestVisuals;
        normalTrapVisuals = EventsVisualsContainer.instance.normalTrapsVisuals;
        magicalTrapVisuals = EventsVisualsContainer.instance.magicalTrapsVisuals;
        lootVisuals = EventsVisualsContainer.instance.lootVisuals;
        tavernVisuals = EventsVisualsContainer.instance.tavernVisuals;
        endGameVisuals = EventsVisualsContainer.instance.endGameVisuals;
        // A snapshot built before the Board registered has null tile arrays. It is replaced whole,
        // which also drops any saved player position.
        if (BoardInfo.currentBoard.tileEventChecked == null || BoardInfo.currentBoard.tileRevealed == null)
        {
           
            BoardInfo.currentBoard = new BoardInfo();
        }
        // The flat index row * numColumns + col is checked only against the array length; with
        // numColumns 10, row 2, col 3 reads index 23.
        if (row * Board.Instance.numColumns + col < BoardInfo.currentBoard.tileEventChecked.Length)
        {
            wasChecked = BoardInfo.currentBoard.tileEventChecked[row * Board.Instance.numColumns + col];
        }
        if (row * Board.Instance.numColumns + col < BoardInfo.currentBoard.tileRevealed.Length)
        {
            wasRevealed = BoardInfo.currentBoard.tileRevealed[row * Board.Instance.numColumns + col];
        }
        if (row * Board.Instance.numColumns + col < BoardInfo.currentBoard.tileEventType.Length)
        {
            // A saved Count leaves the inspector-set event type in place.
            if(BoardInfo.currentBoard.tileEventType[row * Board.Instance.numColumns + col] != EventType.Count)
            eventType = BoardInfo.currentBoard.tileEventType[row * Board.Instance.numColumns + col];
        }
        initialized = true;
        //put player on start only if not from save file 
        bool playerTilesNotSet = false;
        // If either saved coordinate is -1 there is no saved position, so the player goes to the
        // start tile. Otherwise only the tile that matches both saved coordinates takes the
        // player.
        if (BoardInfo.currentBoard.playerTileCol == -1 || BoardInfo.currentBoard.playerTileRow == -1)
        {
            playerTilesNotSet = true;
        }
        if (isStartPoint && playerTilesNotSet)
        {

            // The z offset of -10 keeps the player in front of the tile.
            PlayerController.instance.transform.position = this.transform.position + new Vector3(0f, 0, -10f);
            hasPlayer = true;
            PlayerController.instance.currentBoardTile = this;
            MapMovement.Instance.CenterOnPlayer();
        }
        //put player back based to save file
        else if (BoardInfo.currentBoard.playerTileCol == col && BoardInfo.currentBoard.playerTileRow == row)
        {
            PlayerController.instance.transform.position = this.transform.position + new Vector3(0f, 0, -10f);
            hasPlayer = true;
            PlayerController.instance.currentBoardTile = this;
            MapMovement.Instance.CenterOnPlayer();
        }

        // Start tiles always become taverns. A saved Tavern type on a tile without hasTavern is
        // cleared, and end tiles become EndGame whatever was saved.
        if (isStartPoint)
        {
            eventType = EventType.Tavern;
            hasTavern = true;
        }
        if(hasTavern)
        {
            eventType = EventType.Tavern;
            hasTavern = true;
            
        }
        else if(eventType == EventType.Tavern)
        {
            eventType = EventType.Count;
        }
        if (isEndPoint)
        {
            eventType = EventType.EndGame;
        }


        // Must come after the event type adjustments above, because it builds the component from
        // the final eventType.
        SetEventOnTile();


        // Opens the event at once when the player starts the scene on a tile that still has one.
        if (hasEvent && hasPlayer)
        {
            boardEvent.StartEvent();
        }
        SpriteRenderer spriteRend = this.GetComponentInChildren<SpriteRenderer>();
        spriteRend.sortingOrder = -(int)this.transform.position.y;
    }
    public void SetEventOnTile()
    {
        // A checked tile gets no event component.
        if (wasChecked) return;
        if (eventType == EventType.Chest)
        {
            SetChestEventOnTile(this);
        }
        else if (eventType == EventType.Trap)
        {
            SetTrapEventOnTile(this);
        }
        else if (eventType == EventType.Loot)
        {
            SetLootEventOnTile(this);
        }
        else if (eventType == EventType.BattleEncounter)
        {
            SetBattleEncounterEventOnTile(this);
        }
        else if(eventType == EventType.Tavern)
        {
            SetTavernEventOnTile(this);
        }
        else if(eventType == EventType.EndGame)
        {
            SetEndEventOnTile(this);
        }
    }

    /// <summary>
    /// Attaches the event with no difficulty check; the tavern helper below works the same way.
    /// </summary>
    public void SetEndEventOnTile(BoardTile boardTile)
    {
        boardTile.hasEvent = true;
        boardTile.wasChecked = false;

        EndGameEvent endGameEvent = boardTile.gameObject.AddComponent<EndGameEvent>();
        endGameEvent.eventVisualPrefabs = boardTile.endGameVisuals;
        endGameEvent.ownerTile = boardTile;
        boardTile.boardEvent = endGameEvent;
        endGameEvent.SetEventOnBoard();
    }
    public void SetTavernEventOnTile(BoardTile boardTile)
    {
        boardTile.hasEvent = true;
        boardTile.wasChecked = false;

        TavernEvent tavernEvent = boardTile.gameObject.AddComponent<TavernEvent>();
        tavernEvent.eventVisualPrefabs = boardTile.tavernVisuals;
        tavernEvent.ownerTile = boardTile;
        boardTile.boardEvent = tavernEvent;
        tavernEvent.SetEventOnBoard();
    }
    
    /// <summary>
    /// Creates the event only when chestDifficulty is above 0; otherwise the tile stays without an
    /// event.
    /// </summary>
    public static void SetChestEventOnTile(BoardTile boardTile)
    {
        if (boardTile.chestDifficulty > 0)
        {
            boardTile.hasEvent = true;
            boardTile.wasChecked = false;

            ChestEvent chestEvent = boardTile.gameObject.AddComponent<ChestEvent>();
            chestEvent.eventVisualPrefabs = boardTile.chestVisuals;
            chestEvent.ownerTile = boardTile;
            boardTile.boardEvent = chestEvent;
            chestEvent.SetEventOnBoard();



        }
    }
    public static void SetTrapEventOnTile(BoardTile boardTile)
    {
        if (boardTile.trapDifficulty > 0)
        {
            boardTile.hasEvent = true;
            boardTile.wasChecked = false;

            TrapEvent trapEvent = boardTile.gameObject.AddComponent<TrapEvent>();
            // Any trap type other than Normal uses the magical visuals.
            if (boardTile.trapType == TrapType.Normal)
            {
                trapEvent.eventVisualPrefabs = boardTile.normalTrapVisuals;
            }
            else
            {
                trapEvent.eventVisualPrefabs = boardTile.magicalTrapVisuals;
            }
            trapEvent.ownerTile = boardTile;
            trapEvent.trapType = boardTile.trapType;
            boardTile.boardEvent = trapEvent;
            trapEvent.SetEventOnBoard();
        }
    }
    /// <summary>
    /// Loot has no condition, so a Loot tile always gets the event.
    /// </summary>
    public static void SetLootEventOnTile(BoardTile boardTile)
    {
        {
            boardTile.hasEvent = true;
            boardTile.wasChecked = false;

            LootEvent lootEvent = boardTile.gameObject.AddComponent<LootEvent>();
            lootEvent.eventVisualPrefabs = boardTile.lootVisuals;
            lootEvent.ownerTile = boardTile;
            boardTile.boardEvent = lootEvent;
            lootEvent.SetEventOnBoard();
        }
    }
    public static void SetBattleEncounterEventOnTile(BoardTile boardTile)
    {
        boardTile.hasEvent = true;
        boardTile.wasChecked = false;

        BattleEncounterEvent battleEncounterEvent = boardTile.gameObject.AddComponent<BattleEncounterEvent>();
        // The encounter receives the tile's own list objects rather than copies.
        battleEncounterEvent.enemyUnits = boardTile.enemyUnits;
        battleEncounterEvent.enemyUnitsPositions = boardTile.enemyUnitsPosition;
        battleEncounterEvent.ownerTile = boardTile;
        boardTile.boardEvent = battleEncounterEvent;
        battleEncounterEvent.SetEventOnBoard();
    }

    private void OnMouseDown()
    {
        // Moves only when the map screen is shown, no panel is showing and the player can move.
        if (MapMovement.Instance.IsOnMapScreen && !StaticsKeeper.SomethingIsShowing && PlayerController.instance.CanMove)
        {
            PlayerController.instance.MoveToTile(this);
        }
    }

    public bool HasAccessToTile(BoardTile tile)
    {
        // Looks only at the target's canMoveOn; this tile and adjacency play no part in the
        // result.
        if (tile.canMoveOn) return true;
        return false;
       
    }
    public bool IsNeighborWith(BoardTile tile)
    {
        for (int i = 0; i < neighbors.Length; ++i)
        {
            // Compares references across the four slots, so a null argument matches any empty
            // slot.
            if (neighbors[i] == tile) return true;
        }
        return false;
    }
}
