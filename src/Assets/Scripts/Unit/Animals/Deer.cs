/*
 * Deer adds nothing of its own; all its behavior comes from Archer.
 */
using UnityEngine;

public class Deer : Archer { }
