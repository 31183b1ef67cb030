/*
 * Base for usable items: the use methods do nothing and any unit is accepted unless a subclass
 * overrides them.
 */
using UnityEngine;

public class Consumable : BaseItem 
{
    public bool canBeUsedInBattle = true;

    public virtual void UseItemInInventory()
    {

    }

    public virtual void UseItemInBattle(BaseUnit unit)
    {

    }

    public virtual bool CanBeUsedOnUnit(BaseUnit unit)
    {
        return true;
    }
}
