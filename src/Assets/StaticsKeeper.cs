/*
 * Global flags shared across scenes, chiefly whether an overlay is showing; setting
 * SomethingIsShowing raises one of two events chosen by the new value, even when the value did not
 * change.
 */
using UnityEngine;

public class StaticsKeeper
{
    public static bool somethingIsShowing = false;
    public static bool trapEvent;
    public static bool chestEvent;
    public static bool lootEvent;
    public static bool battleEvent;
    public static bool tavernEvent;
    public static bool endEvent;

    public static event System.Action OnSomethingIsShowing;
    public static event System.Action OnSomethingIsNotShowing;
    /// <summary>
    /// Assignments through this property, unlike the public field, notify subscribers.
    /// </summary>
    public static bool SomethingIsShowing
    {
        get
        {
            return somethingIsShowing;
        }
        set
        {
            somethingIsShowing = value;
            if (somethingIsShowing)
            {
                if (OnSomethingIsShowing != null)
                {
                    OnSomethingIsShowing();
                }
            }
            else
            {
                if (OnSomethingIsNotShowing != null)
                {
                    OnSomethingIsNotShowing();
                }
            }
        }
    }

    public static Event activeEvent;


}
