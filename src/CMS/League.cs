using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class LeaguesData : Dictionary<string, League> { }

    /// <summary>
    /// A leaderboard league, named by its id in the server's leaderboard answers: its name and the
    /// sprite of its badge.
    /// </summary>
    [CMSKey("leagues")]
    public class League : CMSDataGroup
    {
        [CMSField("name")]
        public string Name { get; private set; }

        [CMSField("icon_badge")]
        public string IconBadge { get; private set; }
    }
}
