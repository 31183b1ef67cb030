/*
 * Keeps the static music switch, stored in PlayerPrefs under MusicState. Start and
 * SwitchMusicState both go through SetMusicState, which saves the value, starts or stops the map
 * music and swaps the button sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicController : MonoBehaviour
{
	public static MusicController instance;

	public Sprite musicOn;
	public Sprite musicOff;
	public Image musicImage;

    public static bool musicEnabled = true;

	void Awake()
	{
		instance = this;


		int savedData = PlayerPrefs.GetInt("MusicState", -1);
		// Only a stored 0 turns music off; a missing key reads as -1 and keeps music on.
		if (savedData == 0)
		{
			musicEnabled = false;
		}
		else
		{
			musicEnabled = true;
		}
	}

	void Start()
	{
		SetMusicState(musicEnabled);
	}

	/// <summary>
	/// Toggles the map music and switches the music button image accordingly.
	/// </summary>
	public void SwitchMusicState()
	{
		SetMusicState(!musicEnabled);
	}
	
	public void SetMusicState(bool state)
	{
		musicEnabled = state;
	
		PlayerPrefs.SetInt("MusicState", musicEnabled ? 1 : 0);

		if (musicEnabled)
		{
			MainMenuManager.instance.PlayMapMusic();
			musicImage.sprite = musicOn;
		}
		else
		{
			MainMenuManager.instance.StopMapMusic();
			musicImage.sprite = musicOff;
		}
	}
}
