/*
 * Describes one identity by its type, identifier and creation time.
 */
using System;

namespace BountyStars.Api.State.Identities.Responses
{
    public class IdentityResponse
    {
        /// <summary>
        /// Type is a plain string here, unlike the IdentityType enum used in requests.
        /// </summary>
        public string Type { get; set; }

        public string Identifier { get; set; }

        public DateTime Created { get; set; }
    }
}
