/*
 * Subclass of BaseItem for weapons that adds no members.
 */
using UnityEngine;

public class Weapon : BaseItem
{

}
