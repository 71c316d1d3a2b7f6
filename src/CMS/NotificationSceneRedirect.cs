/*
 * Nine scenes a notification can redirect to, MainMenu as 0 through Gacha as 8.
 */
namespace CMS
{
    public enum NotificationSceneRedirect
    {
        MainMenu,
        Store,
        CrewHangar,
        ShipHangar,
        CurrentBounty,
        Social,
        MetagameEvent,
        Leaderboards,
        Gacha
    }
}
