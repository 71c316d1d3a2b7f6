using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class ItemPoolsData : Dictionary<string, ItemPool> { }

    /// <summary>
    /// Named by id only: a sector refers to the item pools its battles and events draw from.
    /// </summary>
    [CMSKey("item_pools")]
    public class ItemPool : CMSDataGroup
    {
    }
}
