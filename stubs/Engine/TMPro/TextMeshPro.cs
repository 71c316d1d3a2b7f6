// Stand-in for TextMesh Pro's 3D text: inert, it keeps the text and colour it was given.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text { get; set; }

        public Color color { get; set; } = Color.white;

        private TextContainer _textContainer;
        private RectTransform _rectTransform;

        public TextContainer textContainer
        {
            get { return _textContainer ?? (_textContainer = new TextContainer()); }
        }

        public RectTransform rectTransform
        {
            get { return _rectTransform ?? (_rectTransform = new RectTransform()); }
        }
    }
}
