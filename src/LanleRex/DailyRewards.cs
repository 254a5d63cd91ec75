using System;
using UnityEngine;

namespace LanleRex
{
    /// <summary>
    /// One claim a calendar day; each claim moves on to the next day's reward, back to day 1 after
    /// the last.
    /// </summary>
    public class DailyRewards : DailyRewardsCore<DailyRewards>
    {
        // The last claimed day, 0 before the first claim.
        public const string DAY_KEY = "DailyRewardsDay";
        // The date of the last claim as yyyyMMdd.
        public const string LAST_CLAIM_KEY = "DailyRewardsLastClaim";

        /// <summary>
        /// The claim button's handler.
        /// </summary>
        public void ClaimPrize()
        {
            DateTime now = DateTime.Now;
            int today = now.Year * 10000 + now.Month * 100 + now.Day;
            if (PlayerPrefs.GetInt(LAST_CLAIM_KEY, 0) == today)
            {
                Debug.Log("Next reward is not ready yet");
                return;
            }
            int day = PlayerPrefs.GetInt(DAY_KEY, 0) + 1;
            if (day > rewards.Count)
            {
                day = 1;
            }
            PlayerPrefs.SetInt(DAY_KEY, day);
            PlayerPrefs.SetInt(LAST_CLAIM_KEY, today);
            PlayerPrefs.Save();
            if (onClaimPrize != null)
            {
                onClaimPrize(day);
            }
        }
    }
}
