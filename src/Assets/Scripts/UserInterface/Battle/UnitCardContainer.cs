/*
 * Shows ownedUnit's portrait and HP on a card, or deactivates the card when ownedUnit is null; the
 * values refresh only when UpdateState is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitCardContainer : MonoBehaviour {
    public BaseUnit ownedUnit;
    public Image portrait;
    public Text healthLabel;

    public void UpdateState() {

        if (ownedUnit != null) {
            gameObject.SetActive(true);
            portrait.sprite = ownedUnit.UnitPortrait;
            healthLabel.text = ownedUnit.HP.ToString();
        }
        else {
            gameObject.SetActive(false);
        }
    }
}
