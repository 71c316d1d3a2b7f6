/*
 * Identifies one cargo item by its cargo type and content id.
 */
namespace BountyStars.Api.State.Campaigns.Requests
{
	public class CargoRequest
	{
		public CargoType Type { get; set; }
		public string ContentId { get; set; }
	}
}
