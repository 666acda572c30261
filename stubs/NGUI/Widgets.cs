// Stand-in for NGUI's widget classes (UIRect, UIWidget, UIBasicSprite, UISprite, UILabel, UITexture,
// UIPanel): they hold their text, sprite, colour, alpha, depth, size and anchors; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>One side's anchor: the target it follows and the offset from it.</summary>
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public int absolute;
    }

    public AnchorPoint bottomAnchor = new AnchorPoint();

    public abstract float alpha { get; set; }

    public Transform cachedTransform { get { return transform; } }
    public GameObject cachedGameObject { get { return gameObject; } }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols);

    public OnPostFillCallback onPostFill;

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    protected bool mChanged = true;

    public Color color { get { return mColor; } set { mColor = value; MarkAsChanged(); } }

    public override float alpha { get { return mColor.a; } set { mColor.a = value; MarkAsChanged(); } }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    public int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 2); MarkAsChanged(); } }

    public int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 2); MarkAsChanged(); } }

    /// <summary>Size relative to the transform's scale (the scale carries the pixel size).</summary>
    public Vector2 relativeSize { get { return Vector2.one; } }

    public Pivot pivot { get { return mPivot; } set { mPivot = value; MarkAsChanged(); } }

    /// <summary>The pivot as a fraction of the size: (0,1) top left, (0.5,0.5) centre, (1,0) bottom right.</summary>
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    /// <summary>Shown when enabled, active and not fully transparent.</summary>
    public bool isVisible { get { return enabled && gameObject.activeInHierarchy && mColor.a > 0.001f; } }

    /// <summary>
    /// Returns null and ignores the setter in this stub, whereas NGUI's UIWidget getter reads the
    /// texture of the widget's material.
    /// </summary>
    public virtual Texture mainTexture { get { return null; } set { } }

    public virtual Material material { get { return null; } set { } }

    public virtual void MarkAsChanged() { mChanged = true; }

    public virtual void MakePixelPerfect() { }

    /// <summary>Would fill the draw buffers; nothing is drawn here.</summary>
    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }

    protected virtual void Awake() { }

    protected virtual void OnEnable() { MarkAsChanged(); }

    protected virtual void OnDisable() { }
}

public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [SerializeField] protected float mFillAmount = 1f;
    [SerializeField] protected bool mInvert;
    [SerializeField] protected Flip mFlip = Flip.Nothing;

    [System.NonSerialized] protected Rect mOuterUV = new Rect(0f, 0f, 1f, 1f);

    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public Type type { get { return mType; } set { mType = value; MarkAsChanged(); } }

    public Flip flip { get { return mFlip; } set { mFlip = value; MarkAsChanged(); } }

    public FillDirection fillDirection { get { return mFillDirection; } set { mFillDirection = value; MarkAsChanged(); } }

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); MarkAsChanged(); } }

    public bool invert { get { return mInvert; } set { mInvert = value; MarkAsChanged(); } }

    /// <summary>Adds one quad spanning the widget, with the outer UVs and the widget's colour.</summary>
    protected void Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols, Rect outer, Rect inner)
    {
        Vector2 po = pivotOffset;
        float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
        verts.Add(new Vector3(x0, y0)); verts.Add(new Vector3(x0, y1)); verts.Add(new Vector3(x1, y1)); verts.Add(new Vector3(x1, y0));
        uvs.Add(new Vector2(outer.xMin, outer.yMin)); uvs.Add(new Vector2(outer.xMin, outer.yMax));
        uvs.Add(new Vector2(outer.xMax, outer.yMax)); uvs.Add(new Vector2(outer.xMax, outer.yMin));
        for (int i = 0; i < 4; i++) cols.Add(mColor);
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] private UIAtlas mAtlas;
    [SerializeField] private string mSpriteName;
    [System.NonSerialized] protected UISpriteData mSprite;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; mSprite = null; MarkAsChanged(); } }

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; mSprite = null; MarkAsChanged(); } }

    public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : null; } }

    public UISpriteData GetAtlasSprite()
    {
        if (mSprite == null && mAtlas != null) mSprite = mAtlas.GetSprite(mSpriteName);
        return mSprite;
    }

    /// <summary>Takes the sprite's own size in the atlas.</summary>
    public override void MakePixelPerfect()
    {
        UISpriteData sp = GetAtlasSprite();
        if (sp != null && mType != Type.Tiled)
        {
            width = sp.width;
            height = sp.height;
        }
    }
}

public class UILabel : UIWidget
{
    [SerializeField] private string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; MarkAsChanged(); } }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] private Texture mTexture;
    [SerializeField] private Material mMat;

    public override Texture mainTexture { get { return mTexture; } set { mTexture = value; MarkAsChanged(); } }

    public override Material material { get { return mMat; } set { mMat = value; MarkAsChanged(); } }

    /// <summary>Takes the texture's size.</summary>
    public override void MakePixelPerfect()
    {
        if (mTexture != null)
        {
            width = mTexture.width;
            height = mTexture.height;
        }
    }
}

public class UIPanel : UIRect
{
    [SerializeField] private float mAlpha = 1f;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}
