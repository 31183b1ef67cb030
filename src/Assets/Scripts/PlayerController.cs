/*
 * Moves the player's token over the board map and tracks its action points. MoveToTile checks that
 * the target is revealed and walkable, gets a path from Pathfind, checks its cost with
 * Board.CanReachTile and starts MoveTo_ArrayTile. That coroutine tweens tile by tile, spends each
 * tile's cost, updates the fog and starts tile events. The search keeps its result in each tile's
 * parrentTile link, so those links are cleared before every search. Setting ActionPoints refreshes
 * the text and ends the turn when no move is affordable and no event is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Static flag checked before each step of a walk; when it is set, the walk stops there and the
    /// flag is cleared.
    /// </summary>
    public static bool stopMoving;
	public BoardTile currentBoardTile;	
	public BoardTile lastBoardTile;
	public BoardTile lastTavernTile;
	public Text actionPointsText;
	protected List<BoardTile> openBoardTiles;
	protected List<BoardTile> closedBoardTiles;
	protected List<BoardTile> pathList;
	public int bonusActionPoints;

	protected bool isMoving;
	public static PlayerController instance = null;
	protected int currentActionPoints;
	protected bool canMove = true;
	protected int defaultActionPoints = 10;
	[System.NonSerialized]
	public int costForSearch = 10;

	public int ActionPoints
	{
		get{
			return currentActionPoints;
		}
		set{
			// Clamped at zero: assigning -3 stores 0, which then triggers the end-of-turn check
			// below.
			currentActionPoints = Mathf.Max(0, value);

			actionPointsText.text = currentActionPoints.ToString();

            // The turn also ends when points remain but no neighbouring tile is cheap enough; a
            // set StaticsKeeper.activeEvent prevents this.
            if (currentActionPoints == 0 || !HasWhereToMove())
            {
                if (StaticsKeeper.activeEvent == null)
                {
                    TurnController.instance.EndTurn();
                }
            }
		}
	}

	public bool IsMoving
	{
		get{
			return isMoving;
		}
		set{
			isMoving = value;
		}
	}

	public bool CanMove
	{
		get{
			return canMove;
		}
		set{
			canMove = value;
		}
	}

	void Awake()
	{
        if (instance != null)
        {
            return;
        }

		instance = this;
	}

	public bool HasWhereToMove()
	{
		// With no current tile yet, moving is treated as possible, so the turn does not end.
		if(currentBoardTile == null)
		{
			return true;
		}

		for(int i = 0; i < currentBoardTile.neighbors.Length; i++)
		{
			if(currentBoardTile.neighbors[i].actionPointsCost <= ActionPoints)
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Euclidean distance truncated to an int: from (0,0) to (3,4) gives 5, and to (1,1) gives 1.
	/// </summary>
	private int Distance2D(int x1, int y1, int x2, int y2){
		int x = x2 - x1;
		int y = y2 - y1;
		
		return (int)(System.Math.Sqrt (x * x + y * y));
		
	}	
	
	private int GetDistanceToTargetTile(BoardTile thisTile, BoardTile targetTile){
		int fromX = getTileCoords(thisTile)[0];
		int fromY = getTileCoords(thisTile)[1];		
		int toX = getTileCoords(targetTile)[0];
		int toY = getTileCoords(targetTile)[1];
		int hScore = Distance2D(fromX, fromY, toX, toY);

		return hScore;
	}	
	private void colorBoardTile(BoardTile targetTile, float c1, float c2, float c3)
	{
		SpriteRenderer spriteRend = targetTile.GetComponentInChildren<SpriteRenderer>();
		spriteRend.color = new Color(c1, c2, c3, 0.35f);
	}
	
	/// <summary>
	/// Greedy search from the current tile. It clears every parrentTile, runs
	/// RecursiveSearchForPath to link tiles back toward the start, then follows those links from
	/// the target. It returns null when IsTargetReachable rejects the target, and an empty list
	/// when the target never got a parent.
	/// </summary>
	public List<BoardTile> Pathfind(BoardTile targetTile)
	{
        ResetAllBoardTileParrents();
		BoardTile thisTile = currentBoardTile;
		
		openBoardTiles = new List<BoardTile>();
		closedBoardTiles = new List<BoardTile>();
		pathList = new List<BoardTile>();
		pathList.Clear();
		int estimatedScoreEnd = GetDistanceToTargetTile(thisTile, targetTile);

		
		List<BoardTile> boardTileArray = null;
		
		if(IsTargetReachable(targetTile))
		{
			RecursiveSearchForPath(thisTile, targetTile, estimatedScoreEnd, thisTile);
		
			boardTileArray = ReturnPath(targetTile);

			openBoardTiles.Clear();
			closedBoardTiles.Clear();
		}
		
		return boardTileArray; 
	}

    public void ResetAllBoardTileParrents()
    {
        Transform board = GameObject.Find("BoardMap").gameObject.transform;
        
        foreach(Transform child in board)
        {
            BoardTile tile = child.gameObject.GetComponent<BoardTile>();
            
            if(tile != null)
            {
                tile.parrentTile = null;
            }
        }
    }
		
	/// <summary>
	/// The list runs from the target back toward the start. The target comes first, and the tile
	/// without a parent, normally the start, is left out.
	/// </summary>
	public List<BoardTile> ReturnPath(BoardTile targetTile)
	{

		List<BoardTile> list = new List<BoardTile>();
		list.Clear();
		AddParrentToList(targetTile, list);
		
		return list;
	}

	public void AddParrentToList(BoardTile targetTile, List<BoardTile> list)
	{
		if(targetTile.parrentTile!=null){
			list.Add(targetTile);

			AddParrentToList(targetTile.parrentTile, list);

		}
	}
	
	/// <summary>
	/// Pathfind passes the target tile here; it counts as reachable unless four or more of its
	/// neighbours are blocked, so 3 blocked passes and 4 fails.
	/// </summary>
	public bool IsTargetReachable(BoardTile thisTile)
	{
		int numBlocked = 0;
		
		for(int i = 0; i < thisTile.neighbors.Length; i++)
		{
			if(thisTile.neighbors[i].canMoveOn == false)
			{
				numBlocked++;
			}
		}

		if(numBlocked < 4)
		{
			return true;
		}
       
		return false;
	}
	
	/// <summary>
	/// Each call expands the current tile and moves on to the best open tile. It stops when that
	/// tile's name matches the target's or when no open tile remains. Pathfind ignores the returned
	/// tile and reads the parrentTile links instead.
	/// </summary>
	public BoardTile RecursiveSearchForPath(BoardTile thisTile, BoardTile targetTile, int estimatedScoreEnd, BoardTile startTile)
	{	
		openBoardTiles.Add(thisTile);
		
		BoardTile closestTile = GetClosestNeighboorToTarget(thisTile, targetTile, estimatedScoreEnd, startTile);

		if(closestTile != null)
		{
			if(closestTile.name == targetTile.name)
			{
				return closestTile;
			}
		}
		else{
			return thisTile;
		}

		return RecursiveSearchForPath(closestTile, targetTile, estimatedScoreEnd, startTile);
	}
	
	public BoardTile GetClosestNeighboorToTarget(BoardTile thisTile, BoardTile targetTile, int estimatedScoreEnd, BoardTile startTile)
	{
		BoardTile retVal = null;
		
		for(int i = 0; i < thisTile.neighbors.Length; i++)
		{

			BoardTile neighboor = thisTile.neighbors[i];
		
			if(neighboor != null)
			{
					// Any walkable neighbour that is not closed gets this tile as its parent,
					// replacing a parent set by an earlier expansion.
					if(neighboor.canMoveOn == true && !closedBoardTiles.Contains(neighboor))
					{
						neighboor.parrentTile = thisTile;
						openBoardTiles.Add(neighboor);					
					}			
			}
		}

        openBoardTiles.Remove(thisTile);
        closedBoardTiles.Add(thisTile);

		// Picks the open tile with the lowest sum of distance to the target and distance to the
		// start. On a tie the first one found is kept, and only sums below 11000 can be chosen.
		int minScore = 11000;
		
		// From a tile at (2,2) with start (0,0) and target (4,4), a neighbour at (3,2) scores 2
		// plus 3, which is 5.
		foreach(BoardTile tile in openBoardTiles)
		{
			int hScore = GetDistanceToTargetTile(tile, targetTile);
			int fScore = GetDistanceToTargetTile(tile, startTile);
			if(hScore + fScore < minScore)
			{
				retVal = tile;
				minScore = hScore+fScore;
			}
		}
		
		
		openBoardTiles.Remove(retVal);
		closedBoardTiles.Add(retVal);
		
		return retVal;
	}
	
	
	private void resetCheckedStatus()
	{	
	}
	
	private int[] getTileCoords(BoardTile targetTile)
	{
		int[] retVal = new int[2];
		retVal[0] = targetTile.row;
		retVal[1] = targetTile.col;
		
		return retVal;
	}
	
	/// <summary>
	/// Does nothing for a null target, the current tile, an unrevealed tile, or while a walk is
	/// running. With free set, the reach check uses 100 points and the walk spends nothing.
	/// </summary>
	public void MoveToTile(BoardTile targetTile, bool free = false)
	{
		if(targetTile == null || instance.isMoving)
		{		
			return;
		}
		
		if(targetTile == currentBoardTile)
		{
			return;
		}
		
		if(targetTile.wasRevealed == true)
		{
			List<BoardTile> boardArray;
			
			if(targetTile.canMoveOn)
			{
				boardArray = Pathfind(targetTile);
			}
			else{
				boardArray = null;
			}
			
			if(IsMoving)
			{
				return;
			}
			
			int ap = ActionPoints;
			
			if(free)
			{
				ap = 100;
			}


			if(boardArray!=null)
            {
				if(boardArray.Count() > 0)
				{
					// Because the path lists the target first, CanReachTile receives the target
					// end, then the first-step end, then the available points.
					if(Board.CanReachTile (boardArray.ElementAt(0), boardArray.ElementAt(boardArray.Count()-1), ap))
					{
						StartCoroutine(MoveTo_ArrayTile(boardArray, free));
					} 
					else if (ActionPoints- targetTile.actionPointsCost < 0) {
						TurnController.instance.EndTurn();
						Debug.LogWarning("action points cost" + targetTile.actionPointsCost + " action points " + ActionPoints);
						MoveToTile(targetTile, false);
					}
				}	
			}
		}
	}
	
	public bool CheckForEvent()
	{
		if(currentBoardTile.hasEvent)
		{
			return true;
		}
		
		return false;
	}
	
		public void UpdateFog()
	{
		FogOfWar.Instance.UpdateFogOfWar();
	}

	/// <summary>
	/// Walks the path from the first step to the target, because Pathfind lists it target first.
	/// Before each step it stops if the tile just reached has an event, if stopMoving is set, or if
	/// the next tile costs more than the points left.
	/// </summary>
	public IEnumerator MoveTo_ArrayTile(List<BoardTile> path, bool free = false)
	{
		int iterator = 0;

		foreach(BoardTile targetTile in path.AsEnumerable().Reverse())
		{

			// Because iterator is 0 before the first step, the event check is skipped, so a walk
			// can start from a tile that has an event.
			if(currentBoardTile.hasEvent && iterator != 0)
			{
				stopMoving = false;
				targetTile.hasPlayer = true;
				
				IsMoving = false;
				yield break;
			}
			else if(stopMoving || (ActionPoints - targetTile.actionPointsCost < 0 && !free))
			{
				stopMoving = false;
				targetTile.hasPlayer = true;
				
				IsMoving = false;
				yield break;
			}
			
			IsMoving = true;
			
            SFXController.instance.FootStepsSound();

            MapMovement.Instance.CenterOnPlayer();
			transform.DOMove(targetTile.transform.position + new Vector3(0, 0, -10), 0.4f);			
			Vector3 newMapPosition = new Vector3(targetTile.transform.position.x, targetTile.transform.position.y, MapMovement.Instance.transform.position.z);
			MapMovement.Instance.transform.DOMove(newMapPosition, 0.4f).OnUpdate(() =>{
				MapMovement.Instance.RepositionWithinBounds();
			});
			
			
			
			iterator++;
			
			yield return new WaitForSeconds(0.4f);
			
			lastBoardTile = currentBoardTile;
			currentBoardTile = targetTile;
			targetTile.hasPlayer = true;
			IsMoving = false;
            UpdateFog();
			
			if(CheckForEvent())
			{
				currentBoardTile.boardEvent.OnEventStarted += HandleOnEventStarted;
				currentBoardTile.boardEvent.StartEvent();
			}
			
			if(!free)
			{
				// Spending through the property can end the turn in the middle of a walk, once
				// points reach zero or no neighbour is affordable.
				ActionPoints -= targetTile.actionPointsCost;
			}
		}

        if (currentActionPoints == 0 || !HasWhereToMove())
        {
            if (StaticsKeeper.activeEvent == null)
            {
                TurnController.instance.EndTurn();
            }
        }

        ResetAllBoardTileParrents();
	}

	public void MoveToInstantly(BoardTile targetTile, bool free = true)
	{
		StartCoroutine(MoveToInstantlyAnim(targetTile, free));
	}

	/// <summary>
	/// Moves to a tile in one 0.5-second tween without pathfinding. Any cost is spent before the
	/// wait, and unlike the step walk, it clears hasPlayer on the tile left behind.
	/// </summary>
	public IEnumerator MoveToInstantlyAnim(BoardTile targetTile, bool free = true)
	{
		IsMoving = true;
		
		MapMovement.Instance.CenterOnPlayer();
		transform.DOMove(targetTile.transform.position + new Vector3(0,0,-10), 0.5f);			
		Vector3 newMapPosition = new Vector3(targetTile.transform.position.x, targetTile.transform.position.y, MapMovement.Instance.transform.position.z);
		MapMovement.Instance.transform.DOMove(newMapPosition, 0.5f);				
		
		if(!free)
		{
			ActionPoints -= targetTile.actionPointsCost;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		lastBoardTile = currentBoardTile;
		currentBoardTile = targetTile;
		lastBoardTile.hasPlayer = false;
		targetTile.hasPlayer = true;
		
		IsMoving = false;
				
		if(CheckForEvent())
		{
			currentBoardTile.boardEvent.OnEventStarted += HandleOnEventStarted;
			currentBoardTile.boardEvent.StartEvent();
		}
	}
	
	private void HandleOnEventFinished(Event boardEvent)
	{
		CanMove = true;
		
		currentBoardTile.boardEvent.OnEventFinished += HandleOnEventFinished;
	}
	
	private void HandleOnEventStarted(Event boardEvent)
	{
		CanMove = false;
		
		currentBoardTile.boardEvent.OnEventFinished += HandleOnEventFinished;
		
		currentBoardTile.boardEvent.OnEventStarted -= HandleOnEventStarted;
	}
	
	
	/// <summary>
	/// With the default 10 and bonusActionPoints 2, the player starts a turn with 12 points, and
	/// the setter may end the turn at once if no neighbour costs 12 or less.
	/// </summary>
	public void ResetActionPoints()
	{
		ActionPoints = defaultActionPoints + bonusActionPoints;
	}

	void OnDestroy()
	{
		if(currentBoardTile != null && currentBoardTile.boardEvent != null)
		{
			currentBoardTile.boardEvent.OnEventStarted -= HandleOnEventStarted;
			currentBoardTile.boardEvent.OnEventFinished -= HandleOnEventFinished;
		}
	}
}
