/*
 * Map event kinds and trap kinds, each list closed by a Count entry.
 */
using UnityEngine;

public enum EventType
{
    Chest,
    Trap,
    Loot,
    BattleEncounter,
    Tavern,
    EndGame,
    Count
}

public enum TrapType
{
    Normal,
    Magical,
    Count
}
