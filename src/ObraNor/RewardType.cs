/*
 * Kinds of wheel prize; Prize.rewardType holds one, here only Coin.
 */
namespace ObraNor
{
    public enum RewardType
    {
        Coin
    }
}
