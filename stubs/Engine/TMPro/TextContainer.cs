// Stand-in for TextMesh Pro's TextContainer (the box a text is laid out in): it keeps its anchor.
namespace TMPro
{
    public enum TextContainerAnchors
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Middle,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
        Custom
    }

    public sealed class TextContainer
    {
        public TextContainerAnchors anchorPosition { get; set; }
    }
}
