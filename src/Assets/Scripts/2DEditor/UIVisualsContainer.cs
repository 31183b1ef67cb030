/*
 * Holds shared UI sprites, reached through the static instance that Awake sets.
 */
using UnityEngine;

public class UIVisualsContainer : MonoBehaviour
{
    public static UIVisualsContainer instance;

    public Sprite ripVisual;

    public Sprite acrobaticsVisual;
    public Sprite arcaneVisual;

    void Awake()
    {
        instance = this;
    }

}
