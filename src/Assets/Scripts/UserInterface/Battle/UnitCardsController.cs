/*
 * Keeps the battle cards in step with the party. Start subscribes to the global event-finished
 * signal and OnDestroy unsubscribes; each refresh copies partyUnits slot i onto card i.
 */
using UnityEngine;

public class UnitCardsController : MonoBehaviour {

    public static UnitCardsController instance;
    public UnitCardContainer[] unitCards;

    void Awake() {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        Event.OnGlobalEventFinished += HandleOnGlobalEventFinished;
        UpdateCards();
    }

    private void HandleOnGlobalEventFinished(Event obj) {
        UpdateCards();
    }

    public  void UpdateCards() {
        for (int i = 0; i < unitCards.Length; i++) {
            // partyUnits must hold at least as many slots as there are cards; a null slot hides
            // its card.
            BaseUnit unit = PlayerBattleParty.Instance.partyUnits[i];
            unitCards[i].ownedUnit = unit;
            unitCards[i].UpdateState();
        }
    }
    private void OnDestroy() {
        Event.OnGlobalEventFinished -= HandleOnGlobalEventFinished;
    }
}
