using UnityEngine;

public class EventsVisualsContainer : MonoBehaviour
{
    public static EventsVisualsContainer instance;
    public GameObject[] chestVisuals;
    public GameObject[] normalTrapsVisuals;
    public GameObject[] magicalTrapsVisuals;
    public GameObject[] lootVisuals;
    public GameObject[] tavernVisuals;
    public GameObject[] endGameVisuals;
    public Sprite acrobaticsVisual;
    public Sprite arcaneVisual;
    public GameObject transparentPanel;

    /// <summary>
    /// The last instance to wake becomes the shared one.
    /// </summary>
    void Awake()
    {
        instance = this;
    }


    void Start()
    {
        // These static events are unsubscribed in OnDestroy so they do not call into a destroyed
        // object.
        StaticsKeeper.OnSomethingIsShowing += HandleOnSomethingIsShowing;
        StaticsKeeper.OnSomethingIsNotShowing += HandleOnSomethingIsNotShowing;
    }

    // This function is invoked when UI element is on the screen.
    private void HandleOnSomethingIsShowing()
    {
        // The panel stays active while any UI element reports that it is showing.
        transparentPanel.SetActive(true);
    }
    
    // This function is invoked when UI element is not on the screen.
    private void HandleOnSomethingIsNotShowing()
    {
        transparentPanel.SetActive(false);
    }

    void OnDestroy()
    {
        StaticsKeeper.OnSomethingIsShowing -= HandleOnSomethingIsShowing;
        StaticsKeeper.OnSomethingIsNotShowing -= HandleOnSomethingIsNotShowing;

    }
}
