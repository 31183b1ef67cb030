using UnityEngine;

public enum Team
{
    Player1,
    Player2,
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
