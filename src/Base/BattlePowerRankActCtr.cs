/*
 * Broadcasts the claimed battle power reward target through the global event center.
 */
namespace Base
{
    public class BattlePowerRankActCtr
    {
        public void OnGetBattlePowerReward(int target)
        {
            EventNotificationCenter.GetInstance().Broadcast("battle_power_reward_get", target);
        }
    }
}
