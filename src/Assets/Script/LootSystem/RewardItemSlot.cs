/*
 * Shows one reward item in a slot: SetItem parents and enlarges the item under this slot, and a
 * click gives it to the inventory and empties the slot.
 */
using UnityEngine;

public class RewardItemSlot : MonoBehaviour
{
    public BaseItem rewardItem;

    public void OnButtonClicked()
    {
        if (rewardItem != null)
        {
            Inventory.instance.TakeItem(rewardItem, true);
            rewardItem = null;
        }
    }

    public void SetItem(BaseItem item)
    {
        rewardItem = item;
        rewardItem.transform.parent = this.transform;
        rewardItem.transform.localPosition = new Vector3(0, 0, -50);
        rewardItem.transform.localScale = new Vector3(2, 2, 2);
    }
}
