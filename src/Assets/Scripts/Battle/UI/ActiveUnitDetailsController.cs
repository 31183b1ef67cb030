/*
 * Shows the damage, attack and defense of the battle's active unit, refreshing each time
 * BattleLogicController raises OnGlobalNewActiveUnit.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A script that holds the ActiveUnitDetails state when in battle.
/// </summary>
public class ActiveUnitDetailsController : MonoBehaviour
{
    public static ActiveUnitDetailsController instance;
    
    public Text damageText;
    public Text attackText;
    public Text defenseText;

    void Awake()
    {
        instance = this;
    }
    
    void Start()
    {
        BattleLogicController.OnGlobalNewActiveUnit += HandleOnGlobalNewActiveUnit;
    }

    public void HandleOnGlobalNewActiveUnit()
    {
        // With no active unit, the texts keep the previous unit's values.
        if (BattleLogicController.Instance.activeUnit != null)
        {
            damageText.text = BattleLogicController.Instance.activeUnit.Damage.ToString();
            attackText.text = BattleLogicController.Instance.activeUnit.Attack.ToString();
            defenseText.text = BattleLogicController.Instance.activeUnit.Defense.ToString();
        }
    }

    void OnDestroy()
    {
        // The event is static, so without this unsubscribe it would keep calling this destroyed
        // component.
        BattleLogicController.OnGlobalNewActiveUnit -= HandleOnGlobalNewActiveUnit;
    }
}
