using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


/// <summary>
/// The SerializationController class is used to write and read the save data
/// to a binary file. The file name is currently set to "Board". 
/// The extension of the file is ".gd".
/// <see cref="BoardInfo"/>
/// <seealso cref="SerializationInfoManager"/>
/// </summary>
public class SerializationController
{
	/// <summary>
	/// The save file is Application.persistentDataPath + "/Board.gd".
	/// </summary>
	public const string fileName = "Board";
	public const string fileExtension = ".gd";
	
	
	/// <summary>
	/// This method stores the save data in a binary file.
	/// Binary files have a .gd extension.
	/// </summary>
	public static void SaveBoardInfo()
	{
		SerializationInfoManager infoManager = SerializationInfoManager.Instance;

		// With no manager, nothing is written.
		if (infoManager != null)
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream fileStream = null;
			
			// Any existing file is deleted and recreated, so each save replaces the whole file.
			if(File.Exists(Application.persistentDataPath + "/" + fileName + fileExtension))
			{
				File.Delete(Application.persistentDataPath + "/" + fileName + fileExtension);
			}
			
			fileStream = File.Create(Application.persistentDataPath + "/" + fileName + fileExtension);

			if (fileStream != null)
			{
				// The whole List<BoardInfo> is written. LoadBoardInfo casts the data back to that
				// same type.
				bf.Serialize(fileStream, infoManager.boardInfo);
				fileStream.Close();
			}
		}
	}

	/// <summary>
	/// This method extracts the save data from an existing binary file.
	/// </summary>
	public static void LoadBoardInfo()
	{
		// Logs the folder so the save file can be located.
		Debug.LogWarning(" " + Application.persistentDataPath);
		SerializationInfoManager infoManager = SerializationInfoManager.Instance;
		if (infoManager != null)
		{
			// With no file, boardInfo keeps the defaults created in Awake.
			if (File.Exists(Application.persistentDataPath + "/" + fileName + fileExtension))
			{
				BinaryFormatter bf = new BinaryFormatter();
				FileStream fileStream = File.Open(Application.persistentDataPath + "/" + fileName + fileExtension, FileMode.Open);

				infoManager.boardInfo = (List<BoardInfo>)bf.Deserialize(fileStream);
				fileStream.Close();
			}
		}
	}
}
