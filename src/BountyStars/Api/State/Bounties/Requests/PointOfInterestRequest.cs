/*
 * Places a point of interest of a given type and theme on a node, with a count of turns until its
 * next move.
 */
namespace BountyStars.Api.State.Bounties.Requests
{
	public class PointOfInterestRequest
	{
		public int NodeId { get; set; }

		public string PointOfInterestType { get; set; }

		public string ThemeId { get; set; }

		public int TurnsUntilNextMove { get; set; }
	}
}
