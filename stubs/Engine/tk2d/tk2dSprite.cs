// Stand-in for 2D Toolkit's tk2dSprite: a sprite, as tk2dBaseSprite keeps it.
public class tk2dSprite : tk2dBaseSprite
{
}
