/*
 * Declares an attribute for fields, properties and parameters that names an identity type; its
 * constructor keeps neither argument, so DeviceIdentityType is only set through a named argument.
 */
using BountyStars.Api.State.Sessions;

namespace System.ComponentModel.DataAnnotations
{
	[AttributeUsage((AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter))]
	public class IdentityTypeRestriction : Attribute
	{
		public IdentityTypeRestriction(IdentityType type, bool invertValidity = false)
		{
		}

		public IdentityType DeviceIdentityType { get; set; }
	}
}
