/*
 * Carries a transfer code and temporary password, plus a device identity's type, identifier and
 * password. Every field except DeviceIdentityIdentifier is annotated Required.
 */
using System.ComponentModel.DataAnnotations;
using BountyStars.Api.State.Sessions;

namespace BountyStars.Api.State.Identities.Requests
{
    public class IdentityTransferRequest
    {
        [Required]
        public string TransferCode { get; set; }

        [Required]
        public string TemporaryPassword { get; set; }

        [Required]
        public IdentityType DeviceIdentityType { get; set; }

        public string DeviceIdentityIdentifier { get; set; }

        [Required]
        public string DeviceIdentityPassword { get; set; }
    }
}
