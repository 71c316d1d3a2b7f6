/*
 * Chooses a payment option, as an integer, for a gacha pull.
 */
namespace BountyStars.Api.State.Gacha.Requests
{
	public class GachaRequest
	{
		public int PaymentOption { get; set; }
	}
}
