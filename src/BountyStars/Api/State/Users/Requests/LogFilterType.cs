/*
 * Three log filter kinds with explicit values 0 to 2.
 */
namespace BountyStars.Api.State.Users.Requests
{
    public enum LogFilterType
    {
        PlayerId = 0,
        SupportToolUserId = 1,
        PlayerActionTaken = 2
    }
}
