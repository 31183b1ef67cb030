/*
 * Lion adds nothing of its own; all its behavior comes from Melee.
 */
using UnityEngine;

public class Lion : Melee { }
