/*
 * Drives the trap panel, where the player can try a skill check, trigger the trap or retreat. Show
 * claims the shared SomethingIsShowing flag and hides cardsController. It sets up the disarm
 * button from the Acrobatics level for a Normal trap, or from ArcaneLore for any other type.
 * TryDisarm hands the check to cardsController.SetupCards, while TriggerTrap and Retreat mark the
 * outcome on the TrapEvent and end it. type and trapEvent need to be set before Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrapPanelController : MonoBehaviour {

    //STATISTICS
    public static TrapPanelController instance;

    public CardsController cardsController;

    /// <summary>
    /// Must hold a TrapEvent, because TriggerTrap and Retreat cast it with as and write retreat.
    /// </summary>
    public Event trapEvent;

    public Text descriptionMessage;
    public Button disarmButton;
    public Button retreatButton;

    public Text disarmText;
    public Image disarmImage;
    public Text disarmSkillText;

    public TrapType type;

    //PRIVATE
    protected bool showing = false;
    protected string disarmInfo;

    /// <summary>
    /// Show appends trapEvent.difficultyRating, so a rating of 3 makes the last line read
    /// "Difficulty: 3".
    /// </summary>
    protected string descriptionNormalString = "You found a trap.\nWhat to do?\nDifficulty: ";
    protected string descriptionMagicalString = "You found a magic trap.\nWhat to do?\nDifficulty: ";
    protected string disarmMagicalString = "Disarm - Arcane Lore\nSkill Level: ";
    protected string disarmNormalString = "Disarm - Acrobatics\nSkill Level: ";

    void Awake () {
        instance = this;
    }

    void Start() {
        gameObject.SetActive(false);
    }

    public void Show() {
        if (!showing && !StaticsKeeper.SomethingIsShowing) {

            cardsController.gameObject.SetActive(false);

            StaticsKeeper.SomethingIsShowing = true;

            showing = true;

            if (type == TrapType.Normal) {
                descriptionMessage.text = descriptionNormalString + trapEvent.difficultyRating;
                //DISARM BUTTON INIT

                int skill = SkillsManager.instance.HasSkill(SkillName.Acrobatics);
                

                // A level of 0 disables the button and drops it and its label to half alpha; any
                // other level restores full opacity.
                if (skill == 0) {
                    disarmButton.interactable = false;
                    disarmButton.image.color = new Color(1, 1, 1, 0.5f);
                    disarmText.color = new Color(1, 1, 1, 0.5f);
                } else {
                    disarmButton.interactable = true;
                    disarmButton.image.color = new Color(1, 1, 1, 1);
                    disarmText.color = new Color(1, 1, 1, 1);
                }
                disarmText.text = "Dodge";
                disarmImage.sprite = EventsVisualsContainer.instance.acrobaticsVisual;
                disarmSkillText.text = skill.ToString();
            }
            else {
                descriptionMessage.text = descriptionMagicalString + trapEvent.difficultyRating;
                //DISARM BUTTON INIT

                int skill = SkillsManager.instance.HasSkill(SkillName.ArcaneLore);


                if (skill == 0) {
                    disarmButton.interactable = false;
                    disarmButton.image.color = new Color(1, 1, 1, 0.5f);
                    disarmText.color = new Color(1, 1, 1, 0.5f);
                }
                else {
                    disarmButton.interactable = true;
                    disarmButton.image.color = new Color(1, 1, 1, 1);
                    disarmText.color = new Color(1, 1, 1, 1);
                }
                disarmText.text = "Dispel";
                disarmImage.sprite = EventsVisualsContainer.instance.arcaneVisual;
                disarmSkillText.text = skill.ToString();
            }
            

            // ClosePanel parks the panel at local x 5000; Show brings it back to the origin.
            transform.localPosition = Vector3.zero;

            // TryDisarm hides this button row, so Show has to reactivate it.
            disarmButton.transform.parent.gameObject.SetActive(true);


            gameObject.SetActive(true);
        }
    }
    public void ClosePanel() {
        // Closes only while both this panel and the shared flag are showing; closing does not end
        // trapEvent.
        if (showing && StaticsKeeper.SomethingIsShowing) {
            StaticsKeeper.SomethingIsShowing = false;
            showing = false;

            transform.localPosition = new Vector3(5000, 0, 0);

            gameObject.SetActive(false);
        }
    }

    public void TryDisarm() {
        // Hiding the button row keeps the player from choosing again once the check starts.
        disarmButton.transform.parent.gameObject.SetActive(false);
        if (type == TrapType.Normal) {
            cardsController.SetupCards(SkillName.Acrobatics);
        }
        else {
            cardsController.SetupCards(SkillName.ArcaneLore);
        }
    }

    public void TriggerTrap() {

        // hasWon and retreat are set before EndEvent so they are already in place when it runs;
        // TriggerTrap and Retreat differ only in the retreat value.
        Event.hasWon = false;
        (trapEvent as TrapEvent).retreat = false;
        trapEvent.EndEvent();
    }
    public void Retreat() {

        (trapEvent as TrapEvent).retreat = true;
        Event.hasWon = false;
        trapEvent.EndEvent();
    }

}
