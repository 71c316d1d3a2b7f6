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
        /// <summary>
        /// The class type whose name is the id, ignoring case ("assault" is Assault); an id that
        /// names no type throws ArgumentException.
        /// </summary>
        public ClassType ToClassType()
        {
            return (ClassType)System.Enum.Parse(typeof(ClassType), Id, true);
        }
    }

    public enum ClassType
    {
        Assault,
        Medic
    }
}
