/*
 * Carries two identities at once, a device identity and a third-party identity, each as an
 * identity type, an identifier and a password.
 */
namespace BountyStars.Api.State.Identities.Requests
{
	public class DeviceAndThirdPartyIdentityRequest
	{
		public Sessions.IdentityType DeviceIdentityType { get; set; }
		public string DeviceIdentityIdentifier { get; set; }
		public string DeviceIdentityPassword { get; set; }

		public Sessions.IdentityType ThirdPartyIdentityType { get; set; }
		public string ThirdPartyIdentityIdentifier { get; set; }
		public string ThirdPartyIdentityPassword { get; set; }
	}
}
