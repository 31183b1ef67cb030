/*
 * Team and formation-slot enums; Player and Enemy alias Player1 and Player2, so Count is 2.
 */
using UnityEngine;

public enum Team
{
    Player1,
    Player2,
    Player = Player1,
    Enemy = Player2,
    Count
}

public enum UnitPosition
{
    BackTop,
    BackBottom,
    FrontTop,
    FrontBottom,
    Count
}
