using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class KillSwitchData : Dictionary<string, KillSwitch> { }

    /// <summary>
    /// A feature switch named by its id; Activated turns the feature off.
    /// </summary>
    [CMSKey("kill_switches")]
    public class KillSwitch : CMSDataGroup
    {
        [CMSField("activated")]
        public bool Activated { get; private set; }
    }
}
