/*
 * Dictionary of Sector records keyed by string, with no added members.
 */
using Rennelor.Tools;

namespace CMS
{
    public class SectorsData : System.Collections.Generic.Dictionary<string, Sector> { }
}
