/*
 * Passes the key straight to LocalisedStrings and returns its answer.
 */
namespace CMS
{
    public static class LocalisedStringsUtils
    {
        public static string FindStringForKey(string key)
        {
            return LocalisedStrings.FindStringForKey(key);
        }
    }
}
