/*
 * Response wrapping one IdentityResponse in its UpdatedIdentity property.
 */
namespace BountyStars.Api.State.Identities.Responses
{
    public class IdentitySwitchResponse
    {
        public IdentityResponse UpdatedIdentity { get; set; }
    }
}
