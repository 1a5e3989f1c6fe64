/*
 * Dark cave error codes from 8700 to 8706; 8704 has no member.
 */
namespace Base
{
    public enum DarkCaveErrorKey
    {
        has_time_no_need_to_buy = 8700,
        no_enough_buy_time = 8701,
        no_enough_restart_time = 8702,
        no_enough_rest_time = 8703,
        sweep_can_not_restart = 8705,
        out_of_sweeping = 8706,
    }
}
