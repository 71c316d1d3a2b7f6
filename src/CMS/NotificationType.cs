/*
 * Two notification kinds, Idle as 0 and Advertisement as 1.
 */
namespace CMS
{
    public enum NotificationType
    {
        Idle,
        Advertisement
    }
}
