/*
 * Three ship textures named by index, texture_000 to texture_002, valued 0 to 2.
 */
namespace CMS
{
    public enum ShipTexture
    {
        texture_000,
        texture_001,
        texture_002
    }
}
