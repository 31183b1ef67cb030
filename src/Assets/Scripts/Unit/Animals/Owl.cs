/*
 * Owl adds nothing of its own; all its behavior comes from Spellcaster.
 */
using UnityEngine;

public class Owl : Spellcaster { }
