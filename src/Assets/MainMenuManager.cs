/*
 * Controls level selection in the main menu and the switch between menu and board. Level buttons
 * unlock from PlayerPrefs flags; a level with a save pops out continue and restart buttons, and
 * loading instantiates the level prefab as the board. Setting IsInMainMenu to true resets the run:
 * inventory emptied, heroes healed, party and tavern refilled, lockpicks back to 10. Either value
 * toggles the map buttons and the menu-only GUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake.
    /// </summary>
    public static MainMenuManager instance;
    public GameObject[] levels;
    public Button[] continueButtons;
    public Button[] restartButtons;
    public int levelNumbers;
    /// <summary>
    /// Index of the level whose continue and restart buttons are open, or -1 for none;
    /// TryLoadBoardLevel hides the previous pair first, so only one pair is open.
    /// </summary>
    public int activeButtonsIndex = -1;

    public GameObject[] mainMenuSpecificGUI;
    public Button[] levelButtons;

    /// <summary>
    /// Setting true performs the whole reset and sends the camera to the main screen; setting false
    /// only swaps the visible UI.
    /// </summary>
    public bool IsInMainMenu
    {
        get
        {
            return isInMainMenu;
        }
        set
        {
            isInMainMenu = value;

            if (isInMainMenu)
            {
                UpdateLevelButtonsStatus();
                Inventory.instance.CleanAll();
                for (int i = 0; i < PlayerBattleParty.Instance.heroes.Count; i++)
                {
                    // Skill bonuses are zeroed and health restored on every hero, not just those
                    // in the party.
                    PlayerBattleParty.Instance.heroes[i].BonusSkill = 0;
                    PlayerBattleParty.Instance.heroes[i].SetToFullHealth();
                }

                for (int i = 0; i < PlayerBattleParty.Instance.partyUnits.Count; i++)
                {
                    PlayerBattleParty.Instance.RemoveFromParty(PlayerBattleParty.Instance.partyUnits[i]);
                }

                // Tavern party slots are emptied, then every tavern unit is added back.
                for (int i = 0; i < TavernPanelController.instance.partyUnits.Length; i++)
                {
                    TavernPanelController.instance.partyUnits[i].partyUnit = null;
                }

                for (int i = 0; i < TavernPanelController.instance.units.Length; i++)
                {
                    TavernPanelController.instance.units[i].AddUnit();
                }
                //Give 10 lockpicks to give a try
                InventoyPanelController.lockpicks = 10;

                MapMovement.Instance.GoToMainScreen();
            }

            // Runs for both values: map buttons show only outside the menu, menu-only GUI only
            // inside.
            foreach (GameObject obj in MapMovement.Instance.mapUIButtons)
            {
                obj.SetActive(!isInMainMenu);
            }

            for (int i = 0; i < mainMenuSpecificGUI.Length; i++)
            {
                mainMenuSpecificGUI[i].SetActive(isInMainMenu);
            }
        }
    }


    public bool isInMainMenu;
    public AudioSource mapMusicSource;

    void Awake()
    {
        // Waits for every second vertical blank, e.g. 30 fps on a 60 Hz display, matching the
        // target of 30.
        QualitySettings.vSyncCount = 2;
        Application.targetFrameRate = 30;

        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        UpdateLevelButtonsStatus();
        PlayMapMusic();
    }

    public void PlayMapMusic()
    {
        if(MusicController.musicEnabled)
        {
            mapMusicSource.loop = true;
            mapMusicSource.Play();
        }
    }

    public void StopMapMusic()
    {
        mapMusicSource.Stop();
    }

    private void UpdateLevelButtonsStatus()
    {
        // Starts at 1, so the first button is left as it is; button i unlocks when key
        // "Level{i}Won" is 1, e.g. Level1Won unlocks the second button.
        for (int i = 1; i < levelButtons.Length; i++)
        {
            if (PlayerPrefs.GetInt("Level" + i + "Won", 0) == 1)
            {
                levelButtons[i].interactable = true;
            }
            else
            {
                levelButtons[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// A level with a save offers continue or restart instead of loading straight away.
    /// </summary>
    public void TryLoadBoardLevel(int index)
    {
        if (SerializationInfoManager.Instance.boardInfo[index].hasSave)
        {
            HideActiveButtons();
            StartCoroutine(ShowButtons(index));
        }
        else
        {
            LoadBoardLevel(index);
        }
    }

    /// <summary>
    /// The pair tweens out from the level button's position and from zero scale over 0.2 s, and
    /// becomes clickable only after that wait; the level button stays disabled meanwhile.
    /// </summary>
    public IEnumerator ShowButtons(int index)
    {
        activeButtonsIndex = index;
        levelButtons[index].interactable = false;

        continueButtons[index].gameObject.SetActive(true);
        restartButtons[index].gameObject.SetActive(true);

        continueButtons[index].transform.DOMove(levelButtons[index].transform.position, 0.2f).From();
        restartButtons[index].transform.DOMove(levelButtons[index].transform.position, 0.2f).From();

        continueButtons[index].transform.DOScale(Vector3.zero, 0.2f).From();
        restartButtons[index].transform.DOScale(Vector3.zero, 0.2f).From();

        yield return new WaitForSeconds(0.2f);

        continueButtons[index].interactable = true;
        restartButtons[index].interactable = true;
    }

    public void HideActiveButtons()
    {
        if(activeButtonsIndex != -1)
        {
            levelButtons[activeButtonsIndex].interactable = true;

            continueButtons[activeButtonsIndex].gameObject.SetActive(false);
            continueButtons[activeButtonsIndex].interactable = false;

            restartButtons[activeButtonsIndex].gameObject.SetActive(false);
            restartButtons[activeButtonsIndex].interactable = false;


            activeButtonsIndex = -1;
        }
    }
    /// <summary>
    /// Overwrites the saved board with defaults before loading, so the level starts fresh.
    /// </summary>
    public void RestartBoardLvel(int index)
    {
        SerializationInfoManager.Instance.SaveDefaultBoardInfo(index);
        LoadBoardLevel(index);
        HideActiveButtons();
    }

    public void ContinueBoardLevel(int index)
    {
        LoadBoardLevel(index);
        HideActiveButtons();
    }
    public void LoadBoardLevel(int index)
    {
        // Indices at or beyond levelNumbers are ignored.
        if (index < levelNumbers)
        {
            #region MAIN SERIALIZATION
            GameObject go = Instantiate(levels[index]);
            // The instance is named BoardMap.
            go.name = "BoardMap";
            IsInMainMenu = false;
            PlayerController.instance.ResetActionPoints();
            #endregion

            MapMovement.Instance.GoToMapScreen();
        }
    }

    public void GoToMainMenu()
    {
        // Board state is saved before the board is destroyed; the IsInMainMenu setter then resets
        // the run.
        SerializationInfoManager.Instance.SaveBoardInfo();
        Destroy(Board.Instance.gameObject);
        IsInMainMenu = true;
    }

    public void UnloadBoardLevel()
    {
        // The null check lets this run when no board is loaded.
        if(Board.Instance != null)
            Destroy(Board.Instance.gameObject);
    }
}
