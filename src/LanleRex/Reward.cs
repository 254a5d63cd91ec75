using System;
using UnityEngine;

namespace LanleRex {
    /* Reward class
	 * This class holds the details of a Daily Reward
	 */
    [System.Serializable]
	public class Reward {
		public string unit;         //Name of the reward currency
        /// <summary>
        /// Added as-is to the saved total in IntegrationDailyRewards.
        /// </summary>
        public int reward;          //Amount of reward currency
		public Sprite sprite;       //Sprite image of currency
	}
}
