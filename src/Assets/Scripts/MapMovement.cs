using UnityEngine;

public enum MoveDirection
{
    TopLeft,
    TopRight,
    BottomRight,
    BottomLeft,
    Count
}
