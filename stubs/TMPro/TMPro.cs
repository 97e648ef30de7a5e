// Stand-in for TextMeshPro (TMPro): texts with their color and size, input fields and dropdowns.
// ForceMeshUpdate lays each visible character out as a quad of four vertices; UpdateGeometry keeps the
// vertices that a script edited. Nothing is drawn. Own code, written from the game's calls.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_CharacterInfo
    {
        public bool isVisible;
        public int materialReferenceIndex;
        public int vertexIndex;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public Vector3[] vertices;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];
    }

    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
        public float fontSize = 36;
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();
        /// <summary>The vertices last handed to UpdateGeometry.</summary>
        public Vector3[] geometry;

        public void ForceMeshUpdate()
        {
            int visible = 0;
            textInfo.characterCount = text.Length;
            textInfo.characterInfo = text.Select(ch => new TMP_CharacterInfo { isVisible = !char.IsWhiteSpace(ch), vertexIndex = char.IsWhiteSpace(ch) ? 0 : 4 * visible++ }).ToArray();
            textInfo.meshInfo = new[] { new TMP_MeshInfo { mesh = new Mesh(), vertices = Layout() } };
        }

        /// <summary>Quads of fontSize, side by side, as the text lays out without any effect.</summary>
        public Vector3[] Layout()
        {
            float w = fontSize * 0.6f;
            return text.Select((ch, i) => (ch, i)).Where(c => !char.IsWhiteSpace(c.ch))
                .SelectMany(c => new[] { new Vector3(c.i * w, 0), new Vector3(c.i * w, fontSize), new Vector3(c.i * w + w, fontSize), new Vector3(c.i * w + w, 0) })
                .ToArray();
        }

        public void UpdateGeometry(Mesh mesh, int index) => geometry = (Vector3[])mesh.vertices.Clone();
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public string text = "";
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }

    public class TMP_Dropdown : Selectable
    {
        public int value;
    }
}
