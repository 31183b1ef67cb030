/*
 * Adds attack, damage and defense bonuses to a unit. When the next battle encounter finishes, it
 * subtracts the same amounts and destroys itself. BuffUnit must be called after the fields are
 * set, because it reads them and subscribes to the global finish event.
 */
using UnityEngine;

public class StatsBuffController : MonoBehaviour
{
    public BaseUnit affectedUnit;

    public int bonusDamage;
    public int bonusAttack;
    public int bonusDefense;

    public void BuffUnit()
    {
        affectedUnit.BonusAttack += bonusAttack;
        affectedUnit.BonusDamage += bonusDamage;
        affectedUnit.BonusDefense += bonusDefense;

        Event.OnGlobalEventFinished += HandleOnGlobalEventFinished;
    }

    void HandleOnGlobalEventFinished(Event battle)
    {
        // Other global events are ignored, so the buff stays in place through non-battle events.
        if(battle is BattleEncounterEvent)
        {
            Event.OnGlobalEventFinished -= HandleOnGlobalEventFinished;

            affectedUnit.BonusAttack -= bonusAttack;
            affectedUnit.BonusDamage -= bonusDamage;
            affectedUnit.BonusDefense -= bonusDefense;

            Destroy(this.gameObject);
        }
    }

    void OnDestroy()
    {
        Event.OnGlobalEventFinished -= HandleOnGlobalEventFinished;
    }
}
