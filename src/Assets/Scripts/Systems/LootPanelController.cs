/*
 * Opens and closes a loot rewards panel, reached through a static instance. A shared StaticsKeeper
 * flag lets only one panel show at a time; closing ends the loot event, clears reward items and
 * hides the panel.
 */
using UnityEngine;

public class LootPanelController : MonoBehaviour
{
    public static LootPanelController instance;
    public Rewards rewards;
    public bool showing = false;

    public LootEvent lootEvent;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive (false);
    }


    public void Show ()
    {
        // Does nothing when this panel is already open or another panel holds the shared flag.
        if (!showing && !StaticsKeeper.SomethingIsShowing) {
            StaticsKeeper.SomethingIsShowing = true;
            showing = true;
            transform.localPosition = Vector3.zero;
            rewards.gameObject.SetActive (true);
            gameObject.SetActive (true);
        }
    }

    public void ClosePanel ()
    {
        if (showing && StaticsKeeper.SomethingIsShowing) {
            StaticsKeeper.SomethingIsShowing = false;
            showing = false;
            lootEvent.EndEvent ();
            transform.localPosition = new Vector3 (5000,0,0);
            rewards.RemoveItems ();
            rewards.gameObject.SetActive (false);
            gameObject.SetActive (false);
        }
    }
}
