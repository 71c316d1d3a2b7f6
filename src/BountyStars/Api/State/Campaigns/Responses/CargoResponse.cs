/*
 * Returns one cargo item as its cargo type and content id.
 */
namespace BountyStars.Api.State.Campaigns.Responses
{
	public class CargoResponse
	{
		public CargoType Type { get; set; }
		public string ContentId { get; set; }
	}
}
