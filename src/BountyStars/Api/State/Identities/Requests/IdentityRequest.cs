/*
 * Request body naming an identity by its IdentityType and identifier string. The password is
 * optional, and only Type and Identifier carry the Required annotation.
 */
using System.ComponentModel.DataAnnotations;
using BountyStars.Api.State.Sessions;

namespace BountyStars.Api.State.Identities.Requests
{
    public class IdentityRequest
    {
        [Required]
        public IdentityType Type { get; set; }

        [Required]
        public string Identifier { get; set; }

        public string Password { get; set; }
    }
}
