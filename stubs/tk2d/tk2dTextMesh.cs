// Stand-in for 2D Toolkit (tk2d): tk2dTextMesh, a bitmap-font text holding its text, colour, scale, anchor, font
// and wrap sizes; nothing is drawn, the text is what a reader of the screen sees.
using UnityEngine;

// A font asset, shared by the text meshes that use it.
public class tk2dFontData : ScriptableObject
{
    public tk2dFontData()
    {
        name = "";
    }
}

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField]
    private string _text = "";
    [SerializeField]
    private Color _color = Color.white;
    [SerializeField]
    private Vector3 _scale = Vector3.one;
    [SerializeField]
    private TextAnchor _anchor = TextAnchor.LowerLeft;
    [SerializeField]
    private tk2dFontData _font;
    [SerializeField]
    private int _wordWrapWidth;
    [SerializeField]
    private int _wordWrapHeight;

    // The project's own addition (LocalizedTextMesh.cs): the filter the text mesh writes into.
    public MeshFilter meshFilter;

    [System.NonSerialized]
    private Mesh _mesh;

    public string text
    {
        get { return _text; }
        set { _text = value; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    public TextAnchor anchor
    {
        get { return _anchor; }
        set { _anchor = value; }
    }

    /// <summary>
    /// The bitmap font; a text mesh given none has a blank one (no art).
    /// </summary>
    public tk2dFontData font
    {
        get
        {
            if (_font == null)
            {
                _font = new tk2dFontData();
            }
            return _font;
        }
        set { _font = value; }
    }

    public int wordWrapWidth
    {
        get { return _wordWrapWidth; }
        set { _wordWrapWidth = value; }
    }

    public int wordWrapHeight
    {
        get { return _wordWrapHeight; }
        set { _wordWrapHeight = value; }
    }

    /// <summary>
    /// The mesh the text is built into (empty: glyphs are not built headless).
    /// </summary>
    public Mesh mesh
    {
        get
        {
            if (_mesh == null)
            {
                _mesh = new Mesh();
            }
            return _mesh;
        }
    }

    /// <summary>
    /// Applies pending changes to the mesh. Every setter above applies at once, so there is nothing left to apply.
    /// </summary>
    public void Commit()
    {
    }
}
