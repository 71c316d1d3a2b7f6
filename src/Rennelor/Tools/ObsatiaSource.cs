/*
 * Describes one remote content file by its path and base URL, read from a dictionary's path and
 * base entries. Each instance with both values non-empty is added to a static list exposed as
 * AllSources; any other instance only logs a warning. Nothing removes entries from that list.
 */
namespace Rennelor.Tools
{
    using System.Collections.Generic;
    using UnityEngine;

    public class ObsatiaSource : FilePath
    {
        public ObsatiaSource(Dictionary<string, object> data)
        {
            Path = data["path"] as string;
            FileBase = data["base"] as string;
            if (!string.IsNullOrEmpty(Path) && !string.IsNullOrEmpty(FileBase))
            {
                _allsources.AddLast(this);
            }
            else
            {
                Debug.LogWarning("A ObsatiaSource had null/empty path or base, check the stack trace to see what class created this instance and log an Id to find the offending item.");
            }
        }

        private static LinkedList<ObsatiaSource> _allsources = new LinkedList<ObsatiaSource>();

        public static IEnumerable<ObsatiaSource> AllSources
        {
            get { return _allsources; }
        }

        public string FileBase { get; private set; }
    }
}
