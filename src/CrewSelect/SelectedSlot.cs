using CMS;

namespace CrewSelect
{
    /// <summary>
    /// The colours of the crew classes; sprite names end with them (crew_red, say).
    /// </summary>
    public static class SelectedSlot
    {
        public static string CalcColourForType(ClassType classType)
        {
            switch (classType)
            {
                case ClassType.Assault:
                    return "red";
                case ClassType.Medic:
                    return "green";
            }
            return "grey";
        }
    }
}
