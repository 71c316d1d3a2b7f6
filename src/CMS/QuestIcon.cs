/*
 * Holds a quest icon's texture as a public field, not a property.
 */
using Rennelor.Tools;

namespace CMS
{
    public class QuestIcon : CMSDataGroup
    {
        [CMSField("texture")]
        public ObsatiaAssetDefinition Texture;
    }
}
