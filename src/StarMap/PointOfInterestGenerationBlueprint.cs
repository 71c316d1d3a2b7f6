/*
 * Groups an event type, a theme and a point of interest; the constructor sets all three and
 * private setters block outside changes.
 */
using CMS;
using CMS.Events;

namespace StarMap
{
    public class PointOfInterestGenerationBlueprint
    {
        public PointOfInterestGenerationBlueprint(EventType eventType, Theme theme, PointOfInterest poi)
        {
            EventType = eventType;
            Theme = theme;
            PointOfInterest = poi;
        }

        public PointOfInterest PointOfInterest { get; private set; }
        public EventType EventType { get; private set; }
        public Theme Theme { get; private set; }
    }
}
