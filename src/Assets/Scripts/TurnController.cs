/*
 * Counts map turns and broadcasts them. EndTurn does nothing while the player is moving; otherwise
 * it raises OnTurnEnded and calls StartNewTurn. Unless StaticsKeeper reports something showing,
 * StartNewTurn advances the counter, refills the player's action points and raises
 * OnNewTurnStarted.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnController : MonoBehaviour
{
    public Text turnText;
	public static TurnController instance;
	protected int currentTurn = 1;

	public int CurrentTurn
	{
		get{
			return currentTurn;
		}
		set
		{
			currentTurn = value;
            turnText.text = currentTurn + " / " + Board.Instance.numTurns;

            // Reaching exactly numTurns clears Event.hasWon and opens the end panel; with numTurns
            // 20, the change from turn 19 to 20 triggers it.
            if (currentTurn == Board.Instance.numTurns)
            {
                Event.hasWon = false;
                EndMapPanelController.instance.OpenPanel();
            }
		}
	}

	public static event System.Action OnNewTurnStarted;

	public void RaiseOnNewTurnStarted()
	{
		if(OnNewTurnStarted!=null)
		{
			OnNewTurnStarted();
		}
	}

    public static event System.Action OnTurnEnded;

	public void RaiseOnTurnEnded()
	{
		if(OnTurnEnded!=null)
		{
			OnTurnEnded();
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

	public void StartNewTurn()
	{
        if (!StaticsKeeper.SomethingIsShowing)
        {
            CurrentTurn++;

            PlayerController.instance.ResetActionPoints();


            RaiseOnNewTurnStarted();
        }
	}



	public void EndTurn()
	{
        if (!PlayerController.instance.IsMoving)
        {
            RaiseOnTurnEnded();


            StartNewTurn();
        }
	}
}
