/*
 * Item that holds a lockpick count, starting at one.
 */
using UnityEngine;

public class Lockpick : BaseItem {
    public int numLockpikcs = 1;
}
