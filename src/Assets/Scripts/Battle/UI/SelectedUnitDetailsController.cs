/*
 * Panel for the unit the player selected in battle: it is hidden in Awake, shown and filled with
 * the unit's stats and portrait by SelectNewUnit, and hidden again by DeselectUnit.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A script that holds the SelectedUnitDetails state when in battle.
/// </summary>
public class SelectedUnitDetailsController : MonoBehaviour
{
    public static SelectedUnitDetailsController instance;

    public Text damageText;
    public Text attackText;
    public Text defenseText;

    public Image unitVisual;

    void Awake()
    {
        instance = this;

        gameObject.SetActive(false);
    }

    public void SelectNewUnit(BaseUnit unit)
    {
        // A null unit leaves the panel as it was, shown or hidden.
        if (unit != null)
        {
            gameObject.SetActive(true);
            damageText.text = unit.Damage.ToString();
            attackText.text = unit.Attack.ToString();
            defenseText.text = unit.Defense.ToString();
            unitVisual.sprite = unit.UnitPortrait;
        }
    }

    public void DeselectUnit()
    {
        gameObject.SetActive(false);
    }
}
