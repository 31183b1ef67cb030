/*
 * Moves the camera between fixed main-menu and battle positions and the board, and keeps the flag
 * other scripts read to tell whether the map is shown. One instance registers itself in Awake and
 * is reached through Instance. Going to the map centres on the player and clamps into the board's
 * bounds. Going to battle swaps the music and starts the battle.
 */
using DG.Tweening;
using UnityEngine;

public enum MoveDirection
{
    TopLeft,
    TopRight,
    BottomRight,
    BottomLeft,
    Count
}

/// <summary>
/// The camera. It moves between the main menu, the board and the battle screen.
/// </summary>
public class MapMovement : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a later instance overwrites it.
    /// </summary>
    protected static MapMovement instance;

    public GameObject[] mapUIButtons;

    // The screens' positions, set by the scene.
    public Transform mainScreen;
    public Transform battleScreen;

    /// <summary>
    /// Starts false, and only GoToMapScreen sets it true.
    /// </summary>
    protected bool isOnMapScreen;

    public static MapMovement Instance
    {
        get
        {
            return instance;
        }
    }

    public bool IsOnMapScreen
    {
        get
        {
            return isOnMapScreen;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public void CenterOnPlayer()
    {
        Vector3 playerPosition = PlayerController.instance.transform.position;
        // Only x and y follow the player; the camera keeps its own z.
        transform.position = new Vector3(playerPosition.x, playerPosition.y, transform.position.z);
        RepositionWithinBounds();
    }

    public void RepositionWithinBounds()
    {
        // With no Board, the position is left unclamped.
        if (Board.Instance == null)
        {
            return;
        }

        Vector3 minBounds = Board.Instance.minBounds.position;
        Vector3 maxBounds = Board.Instance.maxBounds.position;
        Vector3 position = transform.position;
        // Clamps x and y into the box between the board's two bound markers.
        position.x = Mathf.Clamp(position.x, minBounds.x, maxBounds.x);
        position.y = Mathf.Clamp(position.y, minBounds.y, maxBounds.y);
        transform.position = position;
    }

    public void StartScreenShake()
    {
        transform.DOShakePosition(0.5f, new Vector3(20, 20, 0));
    }

    public void GoToMainScreen()
    {
        isOnMapScreen = false;
        transform.position = mainScreen.position;
    }

    public void GoToMapScreen()
    {
        isOnMapScreen = true;
        CenterOnPlayer();
        BattleLogicController.Instance.StopBattleMusic();
        MainMenuManager.instance.PlayMapMusic();
    }

    public void GoToBattleScreen()
    {
        // The flag is cleared and the music switched before StartBattle runs, so code run by
        // StartBattle reads IsOnMapScreen as false.
        isOnMapScreen = false;
        transform.position = battleScreen.position;
        MainMenuManager.instance.StopMapMusic();
        BattleLogicController.Instance.PlayBattleMusic();
        BattleLogicController.Instance.StartBattle();
    }
}
