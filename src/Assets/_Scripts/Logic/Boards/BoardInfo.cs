/*
 * Serializable snapshot of one board's run state: per-tile event flags, player and tavern
 * positions, party units, inventory and equipment item indexes, turn, action points and lockpicks.
 * Board.Awake selects the current snapshot through SetCurrentBoard. BoardTile.Start reads tile and
 * player fields from it, and Board.Start restores the controllers from it. UpdateBoardStatus
 * refills it from the live board and controllers and sets hasSave. The per-tile arrays are flat
 * and indexed by row * numColumns + col.
 */
using UnityEngine;
using System;
using DG.Tweening;
[Serializable]
public class BoardInfo
{
    /// <summary>
    /// Shared by Board and BoardTile. SetCurrentBoard points it at the object stored in
    /// SerializationInfoManager, so writes through it change that stored entry.
    /// </summary>
    public static BoardInfo currentBoard;
    public bool[] tileEventChecked;
    public bool[] tileRevealed;
    public EventType[] tileEventType;
    public int[] partyUnitIndex;
    public int[] partyUnitDamageTaken;
    public int[] weaponsInInventory;
    public int[] armorsInInventory;
    public int[] consumablesInInventory;

    public int[] weaponsEquiped;
    public int[] armorsEquiped;
    public int[] consumablesEquiped;

    public int[] bonusSkill;

    /// <summary>
    /// A value of -1 marks a position or value that was never saved; BoardTile.Start and
    /// Board.Start test for it.
    /// </summary>
    public int playerTileCol = -1;
    public int playerTileRow = -1;
    public int lastTileCol = -1;
    public int lastTileRow= -1;
    public int lastTavernTileRow = -1;
    public int lastTavernTileCol = -1;

    public int currentTurn;
    public int currentActionPoints =-1;
    public int lockpicks =-1;

    public UnitPosition[] partyUnitPosition;

    public bool hasSave;

    public BoardInfo()
    {
        Board board = Board.Instance;
        if (board != null)
        {
            // These stay null when no Board is registered yet; BoardTile.Start replaces a snapshot
            // whose tile arrays are null.
            tileEventChecked = new bool[board.numRows * board.numColumns];
            tileRevealed = new bool[board.numRows * board.numColumns];
            tileEventType = new EventType[board.numRows * board.numColumns];
            //default to no events 
            for (int i = 0; i < tileEventType.Length; ++i)
            {
                // EventType.Count means no saved event; BoardTile.Start keeps a tile's inspector
                // event type for such entries.
                tileEventType[i] = EventType.Count;
            }
        }

        playerTileCol = -1;
        playerTileRow= -1;
        // Fixed sizes: 6 heroes, 4 party slots and 20 inventory slots. UpdateBoardStatus writes by
        // hero, party slot and inventory slot index, so those counts must fit these lengths.
        bonusSkill = new int[6];
        partyUnitIndex = new int[4];
        partyUnitPosition = new UnitPosition[4];
        partyUnitDamageTaken = new int[4];
        weaponsInInventory = new int[20];
        armorsInInventory = new int[20];
        consumablesInInventory =new int[20];
        weaponsEquiped = new int[6];
        armorsEquiped = new int[6];
        consumablesEquiped = new int[6];

        hasSave = false;
    }
   
   
    public static void SetCurrentBoard()
    {
        // Falls back to a fresh snapshot when no entry is stored for this boardNum.
        currentBoard = SerializationInfoManager.Instance.boardInfo[Board.Instance.boardNum];
        if(currentBoard == null)
        {
            currentBoard = new BoardInfo();
        }
    }
    public void UpdateBoardStatus()
    {
        Board board = Board.Instance;
        if(board !=null)
        {
            for (int row = 0; row < board.numRows; row++)
            {
                for (int col = 0; col < board.numColumns; col++)
                {
                    if (board.boardTiles[row, col] != null)
                    {
                        // Uninitialized tiles are skipped, so their entries keep the values saved
                        // earlier. With numColumns 10, for example, the tile at row 2, col 3 is
                        // stored at index 23.
                        if(board.boardTiles[row,col].initialized)
                        {
                            tileEventChecked[row * board.numColumns + col] = board.boardTiles[row, col].wasChecked;

                            tileRevealed[row * board.numColumns + col] = board.boardTiles[row, col].wasRevealed;
                            tileEventType[row * board.numColumns + col] = board.boardTiles[row, col] .eventType; 
                        }
                    }
                }
            }
        }
        // Needs a current player tile. The last and tavern tiles are overwritten only when they
        // are set; otherwise they keep their earlier values.
        playerTileRow = PlayerController.instance.currentBoardTile.row;
        playerTileCol = PlayerController.instance.currentBoardTile.col;

        if(PlayerController.instance.lastBoardTile != null)
        {
            lastTileRow = PlayerController.instance.lastBoardTile.row;
            lastTileCol = PlayerController.instance.lastBoardTile.col;
        }
        if(PlayerController.instance.lastTavernTile != null)
        {
            lastTavernTileRow = PlayerController.instance.lastTavernTile.row;
            lastTavernTileCol = PlayerController.instance.lastTavernTile.col;
        }
        

        for (int i = 0;i < partyUnitIndex.Length;++i)
        {
            // An empty party slot is stored as index 0, UnitPosition.Count and damage -1.
            if(PlayerBattleParty.Instance.partyUnits[i] == null)
            {
                partyUnitIndex[i] = 0;
                partyUnitPosition[i] = UnitPosition.Count;
                partyUnitDamageTaken[i] = -1;
            }
            else
            {
                BaseUnit unitInParty = PlayerBattleParty.Instance.partyUnits[i];
                partyUnitIndex[i] = unitInParty.unitIndex;
                partyUnitPosition[i] = unitInParty.unitPosition;
                // Stored as damage taken rather than current HP: defaultHP 20 + BonusHP 5 - HP 18
                // gives 7.
                partyUnitDamageTaken[i] = unitInParty.defaultHP+unitInParty.BonusHP - unitInParty.HP;
            }

        }
        for (int i = 0; i < Inventory.instance.invetorySlots.Length; ++i)
        {
            InventorySlot invSlot = Inventory.instance.invetorySlots[i];
            // Each slot first writes 0 into all three arrays, then writes the item index only into
            // the array for its type, so any slot has at most one nonzero entry.
            weaponsInInventory[i] = 0;
            armorsInInventory[i] = 0;
            consumablesInInventory[i] = 0;
            if (invSlot.hasItem)
            {
                if(invSlot.ownedItem is Weapon)
                {
                    weaponsInInventory[i] = invSlot.ownedItem.itemIndex;
                }
                else if(invSlot.ownedItem is Armor)
                {
                    armorsInInventory[i] = invSlot.ownedItem.itemIndex;
                }
                else if(invSlot.ownedItem is Consumable)
                {
                    consumablesInInventory[i] = invSlot.ownedItem.itemIndex;
                }
            }
        }
        for (int i = 0;i < PlayerBattleParty.Instance.heroes.Count;i++)
        {
            BaseUnit hero = PlayerBattleParty.Instance.heroes[i];
            // Each equipment entry stays 0 when the hero has nothing in that slot.
            armorsEquiped[i] = 0;
            weaponsEquiped[i] = 0;
            consumablesEquiped[i] = 0;
            bonusSkill[i] = hero.BonusSkill;
            if(hero.hasArmor)
            {
                armorsEquiped[i] = hero.armorSlot.itemIndex;
            }
            if(hero.hasWeapon)
            {
                weaponsEquiped[i] = hero.weaponSlot.itemIndex;
            }
            if(hero.HasConsumable)
            {
                consumablesEquiped[i] = hero.consumableSlot.itemIndex;
            }
        }

        // Turn, action points and lockpicks are copied last, then hasSave marks the snapshot as
        // filled from live state.
        currentTurn = TurnController.instance.CurrentTurn;
        currentActionPoints = PlayerController.instance.ActionPoints;
        lockpicks = InventoyPanelController.lockpicks;
        hasSave = true;
    }
    
   


}
