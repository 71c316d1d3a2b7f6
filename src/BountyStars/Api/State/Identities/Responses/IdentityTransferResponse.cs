/*
 * Response returning a list of IdentityResponse entries together with a SessionDataResponse for a
 * new session.
 */
using System.Collections.Generic;
using BountyStars.Api.State.Sessions.Responses;

namespace BountyStars.Api.State.Identities.Responses
{
    public class IdentityTransferResponse
    {
        public List<IdentityResponse> IdentitiesAmended { get; set; }

        public SessionDataResponse NewSession { get; set; }
    }
}
