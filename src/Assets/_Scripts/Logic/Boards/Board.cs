/*
 * Holds the single board in the scene, builds a row and column lookup of its child tiles, and
 * restores the saved run state when the scene starts. Awake registers the instance and loads or
 * creates the BoardInfo snapshot for this boardNum. Start then fills the tile array, builds the
 * background and fog, and copies turn, action points, lockpicks, party, inventory and hero bonus
 * skills from that snapshot into the controllers.
 */
using UnityEngine;
using DG.Tweening;

public class Board : MonoBehaviour {
    protected static Board instance;

    public static Board Instance {
        get { return instance; }
        set { instance = value; }
    }

    public int boardNum;
    public int numRows;
    public int numColumns;
    public BoardTile[,] boardTiles;
    public Transform minBounds;
    public Transform maxBounds;
    public int numTurns = 100;
    private void Awake()
    {
        // A second Board finds an instance already set and returns here, so the existing board and
        // snapshot stay in place.
        if (instance != null) return;
        // Must be set before loading the snapshot, because SetCurrentBoard indexes by
        // Board.Instance.boardNum and the BoardInfo constructor sizes its tile arrays from
        // Board.Instance.
        instance = this;

        BoardInfo.SetCurrentBoard(); 
        if (BoardInfo.currentBoard == null)
        {
            BoardInfo.currentBoard = new BoardInfo();
            BoardInfo.currentBoard.UpdateBoardStatus();
        }
    }


    private void Start()
    {
       
        FillArrayBoardTiles();
        MapBackgroundTile.instance.CreateBackground(numRows, numColumns);
        FogOfWar.Instance.StartFogCoroutine();
        if (!(StaticsKeeper.activeEvent is TavernEvent))
        {
            PlayerBattleParty.Instance.UpdatePartyFromSave();
        }
        Inventory.instance.UpdateEquipmentsFromSave();
        Inventory.instance.UpdateInventoryItemsFromSave();
        

        // A value of -1 in the snapshot means nothing was saved, so the controller keeps its own
        // value; a saved turn of 0 or less restarts at turn 1.
        if (BoardInfo.currentBoard.lockpicks > -1)
        {
            InventoyPanelController.lockpicks = BoardInfo.currentBoard.lockpicks;
        }
        if(BoardInfo.currentBoard.currentTurn > 0)
        {
            TurnController.instance.CurrentTurn = BoardInfo.currentBoard.currentTurn;
        }
        else
        {
            TurnController.instance.CurrentTurn = 1;
        }
        if(BoardInfo.currentBoard.currentActionPoints > -1)
        {
            PlayerController.instance.ActionPoints = BoardInfo.currentBoard.currentActionPoints;
        }
        // bonusSkill has 6 entries, so this loop expects at most six heroes.
        for(int i = 0;i < PlayerBattleParty.Instance.heroes.Count;i++)
        {
            BaseUnit hero = PlayerBattleParty.Instance.heroes[i];
            hero.BonusSkill = BoardInfo.currentBoard.bonusSkill[i];
        }

        

    }
    public void SetLayerOrderBasedOnHeight()
    {
        Transform boardObj =  this.transform;
        foreach (Transform tileTransform in boardObj)
        {
            SpriteRenderer tileSpriteRenderer = tileTransform.gameObject.GetComponentInChildren<SpriteRenderer>();
            // Uses the truncated, negated y, so y 3.7 gives -3 and tiles higher on screen draw
            // behind lower ones.
            tileSpriteRenderer.sortingOrder = -(int)tileTransform.position.y;
        }
    }
    public static bool CanReachTile(BoardTile start,BoardTile destination,int actionPoints = 100)
    {
        // Returns true when start has any neighbor slot, the destination's canMoveOn is set and
        // actionPoints cover its actionPointsCost; an empty neighbors array gives false.
        for (int i = 0;i < start.neighbors.Length;++i)
        {
            if (start.HasAccessToTile(destination) && actionPoints >= destination.actionPointsCost) return true;
        }
        return false;
    }
    public BoardTile[,] GetBoardTiles()
    {
        return boardTiles;
    }
    public Transform GetBoardObject()
    {
        return this.gameObject.transform;
    }
    private void FillArrayBoardTiles()
    {
        if (boardTiles == null)
        {
            // The array is a fixed 50 by 25, indexed [row, col], so each child tile needs row
            // below 50 and col below 25. Children without a BoardTile are skipped, and an array
            // that is already assigned is left as it is.
            boardTiles = new BoardTile[50, 25];
            foreach (Transform tile in this.transform)
            {
                BoardTile boardTile = tile.GetComponent<BoardTile>();
                if(boardTile != null)
                {
                    boardTiles[boardTile.row, boardTile.col] = boardTile;
                } 
            }
        }
    }
   
}
