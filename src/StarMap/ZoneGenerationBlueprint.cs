using CMS;
using CMS.Events;

namespace StarMap
{
    /// <summary>
    /// One generated zone: an event type and a theme per node, index by index. Fixed after
    /// construction.
    /// </summary>
    public class ZoneGenerationBlueprint
    {
        public ZoneGenerationBlueprint(EventType[] eventTypes, Theme[] themes, Zone zone)
        {
            EventTypes = eventTypes;
            Themes = themes;
            Zone = zone;
        }

        public Zone Zone { get; private set; }
        public EventType[] EventTypes { get; private set; }
        public Theme[] Themes { get; private set; }
    }
}
