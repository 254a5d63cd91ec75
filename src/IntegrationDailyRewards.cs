using UnityEngine;
using LanleRex;

public class IntegrationDailyRewards : MonoBehaviour
{
    /// <summary>
    /// Subscribing on enable and unsubscribing on disable means the handler only runs while this
    /// object is active.
    /// </summary>
    void OnEnable()
    {
        //this method will be called when prize is claimed
        DailyRewardsCore<DailyRewards>.instance.onClaimPrize += OnClaimPrizeDailyRewards;
    }

    void OnDisable()
    {
        //unsubscribe method OnClaimPrizeDailyRewards
        DailyRewardsCore<DailyRewards>.instance.onClaimPrize -= OnClaimPrizeDailyRewards;
    }

    //method will be called when daily reward is claimed
    public void OnClaimPrizeDailyRewards(int day)
    {
        // Every claim adds its amount to one saved total, whatever the unit. A missing key starts
        // at 0.
        Reward reward = DailyRewardsCore<DailyRewards>.instance.GetReward(day);

        //print currency rewarded
        print(reward.unit);
        //print amount of currency rewarded
        print(reward.reward);
        
        //Get the reward key
        int temp = PlayerPrefs.GetInt("MY_REWARD_KEY", 0);
        //Add the reward
        temp = temp + reward.reward;
        //Set the reward key
        PlayerPrefs.SetInt("MY_REWARD_KEY", temp);
        //Save the player data
        PlayerPrefs.Save();
    }

}
