/*
 * Bat adds nothing of its own; all its behavior comes from Spellcaster.
 */
using UnityEngine;

public class Bat : Spellcaster { }
