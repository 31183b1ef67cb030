using UnityEngine;
using UnityEngine.UI;

public enum BattleState
{
    Passive,
    TargetSelection,
    WaitingForPlayerInput,
    WaitingForOnGoingAction,
    Count
}
