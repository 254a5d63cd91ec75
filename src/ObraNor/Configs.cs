using UnityEngine;

namespace ObraNor
{
    /// <summary>
    /// Wheel settings, set in the scene: spin price, light and slice sprites, one prize per slice,
    /// and the spin's speed, duration and easing.
    /// </summary>
    public class Configs : MonoBehaviour
    {
        public int spinTurnCost;
        // Light sprites: 0 off, 1 on.
        public Sprite[] dotSp;
        // Slice backgrounds; LuckyWheel cycles 0..3, so at least four.
        public Sprite[] chunkSp;
        // One per slice, in slice order.
        public Prize[] prizes;
        public float speedMultiplier;
        public float duration;
        public AnimationCurve animationCurve;

        private static Configs _instance;

        public static Configs Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<Configs>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The number as plain digits (1500 shows "1500"), the same as the count-up's final
        /// targetValue.ToString(), so the coin text does not change form when the count-up ends.
        /// </summary>
        public static string GetValueFormated(int value)
        {
            return value.ToString();
        }
    }

    [System.Serializable]
    public class Prize
    {
        public int rewardQuantity;
        public Sprite rewardSprite;
        public RewardType rewardType;
    }
}
