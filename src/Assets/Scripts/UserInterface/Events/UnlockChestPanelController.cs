/*
 * Drives the chest panel, where the player can pick the lock, smash it or walk away. Start caches
 * each label's editor text as a prefix, and every Show rebuilds the labels from those prefixes
 * with the difficulty, skill levels and lockpick count appended. Lockpick and smash attempts hide
 * the button row and hand the check to cardsController.SetupCards.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockChestPanelController : MonoBehaviour {

    //STATISTICS
    public static UnlockChestPanelController instance;

    public CardsController cardsController;

    public Event chestEvent;

    public Text descriptionMessage;
    public Button lockpickButton;
    public Button smashButton;
    public Button retreatButton;

    public Text lockpickTitleText;
    public Text smashText;
    public Text lockpickNumText;

    public Rewards rewards;

    //PRIVATE
    protected bool showing = false;

    protected string descriptionString;
    protected string lockpickInfo;
    protected string lockpickNumInfo;
    protected string smashInfo;

    void Awake () {
        instance = this;
    }

    void Start() {
        // These are cached before the panel is first hidden. Show appends to these copies rather
        // than to the live text, so values don't pile up: a Smash level of 2 always reads as the
        // cached prefix followed by 2.
        descriptionString = descriptionMessage.text;
        lockpickInfo = lockpickTitleText.text;
        lockpickNumInfo = lockpickNumText.text;
        smashInfo = smashText.text;

        gameObject.SetActive(false);
    }

    public void Show() {
        if (!showing && !StaticsKeeper.SomethingIsShowing) {

            cardsController.gameObject.SetActive(false);

            StaticsKeeper.SomethingIsShowing = true;

            showing = true;
            descriptionMessage.text = descriptionString + chestEvent.difficultyRating;
            //SMASH BUTTON INIT

            int skill = SkillsManager.instance.HasSkill(SkillName.Smash);
            

            // A zero Smash level disables the button and halves its alpha.
            if (skill == 0) {
                smashButton.interactable = false;
                smashButton.image.color = new Color(1, 1, 1, 0.5f);
                smashText.color = new Color(1, 1, 1, 0.5f);
            }
            else {
                smashButton.interactable = true;
                smashButton.image.color = new Color(1, 1, 1, 1);
                smashText.color = new Color(1, 1, 1, 1);
            }
            smashText.text = smashInfo + skill;

            //LOCKPICK BUTTON INIT

            skill = SkillsManager.instance.HasSkill(SkillName.Lockpicking);
            

            // Lockpicking needs both a nonzero skill level and a nonzero lockpick count; either
            // one at 0 disables the button.
            if (skill == 0 || InventoyPanelController.lockpicks == 0) {
                lockpickButton.interactable = false;
                lockpickButton.image.color = new Color(1, 1, 1, 0.5f);
                lockpickTitleText.color = new Color(1, 1, 1, 0.5f);
                lockpickNumText.color = new Color(1, 1, 1, 0.5f);
            }
            else {
                lockpickButton.interactable = true;
                lockpickButton.image.color = new Color(1, 1, 1, 1);
                lockpickTitleText.color = new Color(1, 1, 1, 1);
                lockpickNumText.color = new Color(1, 1, 1, 1);
            }
            // skill now holds the Lockpicking level, not the Smash level.
            lockpickTitleText.text = lockpickInfo + skill;

            lockpickNumText.text = lockpickNumInfo + InventoyPanelController.lockpicks;

            transform.localPosition = Vector3.zero;

            lockpickButton.transform.parent.gameObject.SetActive(true);

            gameObject.SetActive(true);
        }
    }
    public void ClosePanel() {
        if (showing && StaticsKeeper.SomethingIsShowing) {
            StaticsKeeper.SomethingIsShowing = false;
            showing = false;

            transform.localPosition = new Vector3(5000, 0, 0);

            // Closing also hides the rewards object.
            rewards.gameObject.SetActive(false);

            gameObject.SetActive(false);
        }
    }

    public void TryLockpicking() {
        lockpickButton.transform.parent.gameObject.SetActive(false);
        // The lockpick is spent here as soon as the attempt starts, before the cards are set up.
        InventoyPanelController.lockpicks--;

        cardsController.SetupCards(SkillName.Lockpicking);
    }
    public void TrySmashing() {
        // Hides the same row as TryLockpicking, found through lockpickButton's parent, but spends
        // no lockpick.
        lockpickButton.transform.parent.gameObject.SetActive(false);

        cardsController.SetupCards(SkillName.Smash);
    }

    public void Retreat() {
        // Only ends the event; the panel is not closed here, and showing stays true.
        chestEvent.EndEvent();
    }

}
