/*
 * Subclass of BaseItem for armor that adds no members.
 */
using UnityEngine;

public class Armor : BaseItem 
{
}
