/*
 * Enum of five sign-in states, valued 0 through 4 in order.
 */
namespace Base
{
    public enum SignInState
    {
        normal_not_signIn,
        normal_already_signIn,
        normal_today_already_signIn,
        normal_today_not_signIn,
        normal_not_can_signIn,
    }
}
