/*
 * Response holding two independent flags: whether an identity exists and whether it is owned.
 */
namespace BountyStars.Api.State.Identities.Responses
{
    public class IdentityExistsResponse
    {
        public bool IdentityExists { get; set; }
        public bool IdentityOwned { get; set; }
    }
}
