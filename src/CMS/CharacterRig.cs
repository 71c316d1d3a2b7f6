using System.Collections.Generic;
using Rennelor.Tools;

namespace CMS
{
    public class CharacterRigsData : Dictionary<string, CharacterRig> { }

    /// <summary>
    /// A character skeleton with where the portrait camera sits for it.
    /// </summary>
    [CMSKey("character_rigs")]
    public class CharacterRig : CMSDataGroup
    {
        [CMSField("portrait_camera_offset_x")]
        public float PortraitCameraOffsetX { get; private set; }

        [CMSField("portrait_camera_offset_y")]
        public float PortraitCameraOffsetY { get; private set; }

        [CMSField("ability_portrait_setup")]
        public AbilityPortraitSetup AbilityPortraitSetup { get; private set; }
    }

    /// <summary>
    /// The portrait camera for an ability snapshot: its orthographic size and offset.
    /// </summary>
    public class AbilityPortraitSetup : CMSDataCollection
    {
        [CMSField("camera_orth_size")]
        public float CameraOrthSize { get; private set; }

        [CMSField("x_offset")]
        public float XOffset { get; private set; }

        [CMSField("y_offset")]
        public float YOffset { get; private set; }
    }
}
