using System.Collections.Generic;
using UnityEngine;

namespace LanleRex
{
    /// <summary>
    /// Base of the daily rewards: the list of rewards, one a day, and the claim event.
    /// </summary>
    public class DailyRewardsCore<T> : MonoBehaviour where T : DailyRewardsCore<T>
    {
        public delegate void OnClaimPrize(int day);
        public OnClaimPrize onClaimPrize;

        public List<Reward> rewards = new List<Reward>();

        private static T _instance;

        /// <summary>
        /// Found lazily, so IntegrationDailyRewards.OnEnable gets it before this object's Awake.
        /// </summary>
        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Day 1 is rewards[0].
        /// </summary>
        public Reward GetReward(int day)
        {
            return rewards[day - 1];
        }
    }
}
