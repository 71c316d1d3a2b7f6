/*
 * Declares an empty response type that carries no fields or properties.
 */
namespace BountyStars.Api.State.Identities.Responses
{
    public class IdentityAdditionResponse
    {
    }
}
