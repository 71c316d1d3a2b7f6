// Stand-in for 2D Toolkit's tk2dSprite: inert, it keeps the name of the sprite it shows.
public class tk2dSprite : tk2dBaseSprite
{
    public string CurrentSpriteName { get; private set; }

    public void SetSprite(string spriteName)
    {
        CurrentSpriteName = spriteName;
    }
}
