using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CrewClassesData : Dictionary<string, CrewClass> { }

    /// <summary>
    /// Named by id only: crew definitions and blueprints refer to a class by reference.
    /// </summary>
    [CMSKey("crew_classes")]
    public class CrewClass : CMSDataGroup
    {
    }
}
