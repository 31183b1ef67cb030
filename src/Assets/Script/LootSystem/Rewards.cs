/*
 * Picks rewards from possibleRewards and puts instantiated copies into the rewardItems slots, so
 * callers set possibleRewards, random and numRewards first. RemoveItems destroys whatever the
 * slots still hold, and EndRewarding ends StaticsKeeper's active event.
 */
using System.Collections.Generic;
using UnityEngine;

public class Rewards : MonoBehaviour
{
    public List<BaseItem> possibleRewards;

    public bool random;

    public int numRewards=3;

    public List<RewardItemSlot> rewardItems;

    public List<BaseItem> GetRewards()
    {
        List<BaseItem> rewards = new List<BaseItem>();

        // numrewards represents the number o rewards that are supposed to pick.
        int count = numRewards;

        for (int i = 0; i <possibleRewards.Count ; i++)
        {
            // When the candidates left are no more than the rewards still owed, random is turned
            // off and every remaining item is taken. For example, with 5 candidates and none
            // picked yet, i=2 gives 5-2<=3. The field stays false after this method returns.
            if (possibleRewards.Count-i<=count)
            {
                random = false;
            }

            if (random)
            {
                int randNum = Random.Range(0, 2);
                if (randNum == 0)
                {
                    rewards.Add(possibleRewards[i]);

                    // We have one reward. Decrease counter. 
                    count--;
                }
            }
            else
            {
                rewards.Add(possibleRewards[i]);
                count--;
            }
        }

        return rewards;
    }

    public void SetRewards()
    {
        if (numRewards > 0)
        {
            List<BaseItem> rewards = GetRewards();

            // GetRewards can return more than numRewards, so both bounds cap the loop.
            for (int i = 0; i < numRewards && i < rewards.Count; i++)
            {
                BaseItem item = Instantiate(rewards[i]);
                rewardItems[i].SetItem(item);
            }
        }
    }

    public void RemoveItems()
    {
        for (int i = 0; i < rewardItems.Count; i++)
        {
            if (rewardItems[i].rewardItem != null)
            {
                Destroy(rewardItems[i].rewardItem.gameObject);
                rewardItems[i].rewardItem = null;
            }
        }
    }

    public void EndRewarding()
    {
        StaticsKeeper.activeEvent.EndEvent();
    }
}
