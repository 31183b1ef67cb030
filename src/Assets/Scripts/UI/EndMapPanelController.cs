using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is the panel that pops up when the map is completed.
/// It shows the ending of the event.
/// </summary>
public class EndMapPanelController : MonoBehaviour
{
	public static EndMapPanelController instance;

	public Text title;
	
	// If this flag is set to true, then the EndMap panel is popping up on the screen.
	public bool isShowing;
	
	public Image loseImage;
	public Image winImage;
	
	public AudioSource winMapSource;
	public AudioSource loseMapSource;

	void Awake()
	{
		instance = this;
	}

	// Start is called before the first frame update
	void Start()
	{
		// Always hidden at start, whatever isShowing is set to.
		gameObject.SetActive(false);
	}

	public void OpenPanel()
	{
		// Needs the shared flag clear. PostcombatPanelController clears it before calling this.
		if (!isShowing && !StaticsKeeper.SomethingIsShowing)
		{
			isShowing = true;
			StaticsKeeper.SomethingIsShowing = true;
			transform.localPosition = Vector3.zero;
			gameObject.SetActive(true);

			if (Event.hasWon)
			{
				title.text = "Won";
				loseImage.enabled = false;
				winImage.enabled = true;
				// Keys are one-based: boardNum 0 stores "Level1Won" = 1.
				PlayerPrefs.SetInt("Level" + (Board.Instance.boardNum + 1) + "Won", 1);
				
				if (SoundController.soundEnabled)
				{
					winMapSource.Play();
				}
				
			}
			else
			{
				if (SoundController.soundEnabled)
				{
					loseMapSource.Play();
				}
				title.text = "Lost";
				loseImage.enabled = true;
				winImage.enabled = false;
			}
		}
	}

	public void ClosePanel()
	{
		if (isShowing && StaticsKeeper.SomethingIsShowing)
		{
			if (winMapSource.isPlaying)
			{
				winMapSource.Stop();
			}

			if (loseMapSource.isPlaying)
			{
				loseMapSource.Stop();
			}
			
			isShowing = false;
			// Destroy takes effect at the end of the frame, so Board.Instance.boardNum can still
			// be read on the next line.
			StaticsKeeper.SomethingIsShowing = false;

			// Destroy the current board.
			Destroy(Board.Instance.gameObject);

			// Destroy all the serialized info related to the level.
			SerializationInfoManager.Instance.SaveDefaultBoardInfo(Board.Instance.boardNum);

			// Once the panel is closed we return back to the main panel.
			MainMenuManager.instance.IsInMainMenu = true;
			transform.localPosition = new Vector3(5000, 0, 0);
			gameObject.SetActive(false);
		}
	}
}
