using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class ThemesData : Dictionary<string, Theme> { }

    /// <summary>
    /// Named by id only: zones, points of interest and clue nodes refer to a theme by reference.
    /// </summary>
    [CMSKey("themes")]
    public class Theme : CMSDataGroup
    {
    }

    /// <summary>
    /// One option in a weighted theme pick: Theme with relative weight Weighting.
    /// </summary>
    public class ThemeWeighting : CMSDataCollection
    {
        [CMSField("theme")]
        [CMSReference]
        public Theme Theme { get; private set; }

        [CMSField("weighting")]
        public float Weighting { get; private set; }
    }
}
