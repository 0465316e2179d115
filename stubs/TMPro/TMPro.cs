// Stand-in for the TextMeshPro text plug-in (namespace TMPro): text components whose mesh is a box sized from the
// text (half a font size per character, one font size per line; each rich-text sprite tag counts as one character).
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : Object
    {
    }

    public class TMP_SpriteAsset : Object
    {
    }

    public abstract class TMP_Text : Graphic
    {
        static readonly Regex spriteTag = new Regex("<sprite=[^>]*>");
        static readonly Regex otherTag = new Regex("<[^>]*>");

        string m_text = "";
        Mesh m_mesh;
        Vector2 renderedSize;

        public TMP_FontAsset font { get; set; }
        public TMP_SpriteAsset spriteAsset { get; set; }
        public float fontSize = 36;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public Mesh mesh
        {
            get
            {
                if (m_mesh == null)
                    m_mesh = new Mesh();
                return m_mesh;
            }
        }

        // Rebuilds the mesh from the current text; skipped while inactive unless ignoreActiveState.
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            if (!ignoreActiveState && !isActiveAndEnabled)
                return;
            string[] lines = otherTag.Replace(spriteTag.Replace(m_text, "#"), "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Mathf.Max(longest, line.Length);
            renderedSize = m_text.Length == 0 ? Vector2.zero : new Vector2(longest * fontSize * 0.5f, lines.Length * fontSize);

            float w = renderedSize.x * 0.5f, h = renderedSize.y * 0.5f;
            mesh.Clear();
            mesh.SetVertices(new List<Vector3> { new Vector3(-w, -h, 0), new Vector3(-w, h, 0), new Vector3(w, h, 0), new Vector3(w, -h, 0) });
            mesh.SetTriangles(new List<int> { 0, 1, 2, 0, 2, 3 }, 0);
        }

        // Width and height of the text at the last mesh update.
        public Vector2 GetRenderedValues()
        {
            return renderedSize;
        }
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
