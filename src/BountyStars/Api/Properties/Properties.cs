// The API's Properties namespace (its build settings), which HubScene names; nothing in it is used
// by the game.
namespace BountyStars.Api.Properties
{
}
