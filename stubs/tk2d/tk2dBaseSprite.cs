// Stand-in for 2D Toolkit (tk2d): the sprite components (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite,
// tk2dClippedSprite). They hold the sprite shown (an id in their collection), colour, scale, sliced dimensions and
// clip rect; nothing is drawn. Like tk2d's, a sprite sits beside a MeshRenderer, whose bounds it keeps at the
// sprite's size times its scale.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField]
    private tk2dSpriteCollectionData collection;
    [SerializeField]
    private int _spriteId;
    [SerializeField]
    private Color _color = Color.white;
    [SerializeField]
    private Vector3 _scale = Vector3.one;

    /// <summary>
    /// The collection the sprite picks from; a sprite given none gets an empty one of its own (no art).
    /// </summary>
    public tk2dSpriteCollectionData Collection
    {
        get
        {
            if (collection == null)
            {
                collection = new tk2dSpriteCollectionData();
            }
            return collection;
        }
        set
        {
            collection = value;
            UpdateBounds();
        }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set
        {
            _scale = value;
            UpdateBounds();
        }
    }

    /// <summary>
    /// The definition shown, or null when the sprite id is outside its collection.
    /// </summary>
    public tk2dSpriteDefinition CurrentSprite
    {
        get { return Collection.GetDefinition(_spriteId); }
    }

    public tk2dSpriteDefinition GetCurrentSpriteDef()
    {
        return CurrentSprite;
    }

    /// <summary>
    /// Shows the named sprite. A name the collection lacks (missing art) is added to it as a blank placeholder, so
    /// the sprite still reports the name it was asked for.
    /// </summary>
    public bool SetSprite(string spriteName)
    {
        _spriteId = Collection.GetOrAddPlaceholder(spriteName);
        UpdateBounds();
        return true;
    }

    public void SetSprite(int newSpriteId)
    {
        _spriteId = newSpriteId;
        UpdateBounds();
    }

    void Awake()
    {
        UpdateBounds();
    }

    /// <summary>
    /// Size of the sprite in world units at scale 1.
    /// </summary>
    protected virtual Vector2 GetUnscaledSize()
    {
        tk2dSpriteDefinition def = CurrentSprite;
        return def != null ? def.size : new tk2dSpriteDefinition().size;
    }

    // Gives the renderer beside the sprite the sprite's box, centred on the object, so Renderer.bounds covers it.
    protected void UpdateBounds()
    {
        Renderer rend = GetComponent<Renderer>();
        if (rend == null)
        {
            return;
        }
        Vector2 size = GetUnscaledSize();
        rend.localBounds = new Bounds(Vector3.zero, new Vector3(Mathf.Abs(size.x * _scale.x), Mathf.Abs(size.y * _scale.y), 0f));
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField]
    private Vector2 _dimensions = new Vector2(50f, 50f);

    /// <summary>
    /// Size of the 9-sliced sprite in pixels.
    /// </summary>
    public Vector2 dimensions
    {
        get { return _dimensions; }
        set
        {
            _dimensions = value;
            UpdateBounds();
        }
    }

    protected override Vector2 GetUnscaledSize()
    {
        return _dimensions;
    }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    [SerializeField]
    private Vector2 _clipBottomLeft = Vector2.zero;
    [SerializeField]
    private Vector2 _clipTopRight = Vector2.one;

    /// <summary>
    /// The top-right corner of the visible part of the sprite, as fractions 0..1 of its width and height.
    /// </summary>
    public Vector2 clipTopRight
    {
        get { return _clipTopRight; }
        set { _clipTopRight = value; }
    }

    /// <summary>
    /// The visible part as a rect in 0..1 units: x, y is the bottom-left corner, width and height its size.
    /// </summary>
    public Rect ClipRect
    {
        get
        {
            return new Rect(_clipBottomLeft.x, _clipBottomLeft.y, _clipTopRight.x - _clipBottomLeft.x, _clipTopRight.y - _clipBottomLeft.y);
        }
        set
        {
            _clipBottomLeft = new Vector2(value.x, value.y);
            _clipTopRight = new Vector2(value.x + value.width, value.y + value.height);
        }
    }
}
