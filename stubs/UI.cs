// Stand-in for Unity's text components (UnityEngine.UI.Text, UnityEngine.TextMesh and
// TextMeshPro's TMPro.TextMeshPro): they only hold the text (and TextMeshPro its material) the
// code sets; nothing is drawn.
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
        private Material m_Material;
        /// <summary>The font's shared material and this text's own instance of it: one material
        /// here, made on first use.</summary>
        public Material fontMaterial { get => material; set => material = value; }
        public Material material { get => m_Material ??= new Material((Shader)null); set => m_Material = value; }
    }
}

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's TextMesh: holds its text, colour and font settings; like
    /// Unity's, it comes with the MeshRenderer that draws it.</summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
        public Font font { get; set; } = new Font();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float characterSize { get; set; } = 1f;
    }

    /// <summary>Stand-in for Unity's RectTransform: holds its size.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    /// <summary>Stand-in for Unity's LineRenderer: holds its points.</summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[2];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }
    }
}
