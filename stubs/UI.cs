// Stand-in for Unity's UI text components (UnityEngine.UI.Text and TextMeshPro's
// TMPro.TextMeshPro): they only hold the text the code sets; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
    }
}

namespace TMPro
{
    public class TextMeshPro : Behaviour
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
    }
}
