/*
 * Three step outcomes, Win, Neutral and Loss, with implicit values 0 to 2.
 */
namespace BountyStars.Api.State.Bounties
{
    public enum BountyStepOutcome
    {
        Win,
        Neutral,
        Loss
    }
}
