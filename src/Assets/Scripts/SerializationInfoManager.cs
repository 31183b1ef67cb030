using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// The SerializationInfoManager class is the main object that 
/// keeps track of the save data during the application life time.
/// The class is extracting/loading and deserializing/saving the save data
/// from a binary file that has a .gd extension.
/// It is used as a Singleton so there is coinsistency in the code.
/// <see cref="BoardInfo"/>
/// </summary>
[System.Serializable]
public class SerializationInfoManager : MonoBehaviour
{
	/// <summary>
	/// So far there are 3 different levels.
	/// </summary>
	protected const int numLevels = 3;
	protected static SerializationInfoManager instance;

	/// <summary>
	/// List of BoardInfo that holds the save data for
	/// each of the three levels.
	/// </summary>
	public List<BoardInfo> boardInfo;
	public bool[,] eventsResolved;

	/// <summary>
	/// Created on first use. AddComponent runs Awake immediately, which sets instance before the
	/// getter returns.
	/// </summary>
	public static SerializationInfoManager Instance
	{
		get
		{
			if (instance == null)
			{
				new GameObject(typeof(SerializationInfoManager).Name, typeof(SerializationInfoManager));
			}

			return instance;
		}
	}


	// Use this for initialization
	void Awake()
	{
		// A second component never replaces the singleton or its data.
		if (instance != null)
		{

			return;
		}

		// instance must be set before loading, because SerializationController reads Instance.
		// Without it, the getter would create yet another manager.
		instance = this;
		boardInfo = new List<BoardInfo>();

		// One default BoardInfo per level, three in all. A saved file replaces the whole list.
		for (int i = 0; i < numLevels; i++)
		{
			boardInfo.Add(new BoardInfo());
		}
		
		LoadBoardInfo();
	}
	
	void Start()
	{
		// The board is saved at both the start and the end of every event.
		Event.OnGlobalEventStarted += HandleOnGlobalEventStarted;
		Event.OnGlobalEventFinished += HandleOnGlobalEventFinished;
	}
	
	void HandleOnGlobalEventStarted(Event obj)
	{
		SaveBoardInfo();
	}
	
	void HandleOnGlobalEventFinished(Event obj)
	{
		SaveBoardInfo();
	}

	/// <summary>
	/// This method is saving the current board info.
	/// </summary>
	public void SaveBoardInfo()
	{
		// Equipment is synchronised before the snapshot so it is part of the save. boardNum
		// indexes the list and must be between 0 and 2.
		InventoyPanelController.instance.SynchronizeEquipment();
		// Stores BoardInfo.currentBoard itself, not a copy made here.
		boardInfo[Board.Instance.boardNum] = BoardInfo.currentBoard;
		boardInfo[Board.Instance.boardNum].UpdateBoardStatus();
		SerializationController.SaveBoardInfo();
	}

	/// <summary>
	/// This method is saving the default save data. If the player
	/// manages to beat the level, the data is reseted so the clear data is not
	/// persisting over the run.
	/// </summary>
	/// <param name="index">Index of the List<BoardInfo> in the SavedatManager.</param>
	public void SaveDefaultBoardInfo(int index)
	{
		// The level's slot is reset to a fresh BoardInfo and the file is rewritten at once.
		boardInfo[index] = new BoardInfo();
		SerializationController.SaveBoardInfo();
	}

	/// <summary>
	/// This method is loading the save data from the binary file.
	/// </summary>
	public void LoadBoardInfo()
	{
		SerializationController.LoadBoardInfo();
	}
	
	public void OnDestroy()
	{
		Event.OnGlobalEventStarted -= HandleOnGlobalEventStarted;
		Event.OnGlobalEventFinished -= HandleOnGlobalEventFinished;
	}
}
