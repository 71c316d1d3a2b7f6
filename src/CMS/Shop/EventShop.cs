using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS.Shop
{
    public class EventShopData : Dictionary<string, EventShop> { }

    /// <summary>
    /// A shop a star map node can hold, named by the node's shop type.
    /// </summary>
    [CMSKey("event_shops")]
    public class EventShop : CMSDataGroup
    {
    }
}
