/*
 * Holds four ship upgrade values as strings: armour, engine, thrusters and weapons.
 */
using CMS;

namespace BountyStars.UserModel
{
	public class ShipUpgrade
	{
		public ShipUpgrade()
		{
		}

		public string Armour { get; set; }
		public string Engine { get; set; }
		public string Thrusters { get; set; }
		public string Weapons { get; set; }
	}
}
