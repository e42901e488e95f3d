// Stand-in for NGUI 2's widgets UIWidget, UILabel, UISprite and UITexture (NGUI stand-in): the values that a renderer would draw, kept as plain state.
using System;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    private Color mColor = Color.white;
    private Pivot mPivot = Pivot.Center;
    private int mDepth;
    private Transform mTrans;

    // This game's NGUI edit: whether the widget counts when a draggable panel measures its content.
    public bool calculatebound = true;

    public Color color { get { return mColor; } set { mColor = value; } }

    public float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; mColor = c; }
    }

    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    public Transform cachedTransform
    {
        get { if (mTrans == null) mTrans = transform; return mTrans; }
    }

    // Where the pivot sits in the widget, in units of its size: x from 0 (left) to -1 (right), y from 0 (top) to 1 (bottom).
    public Vector2 pivotOffset
    {
        get
        {
            Vector2 v = Vector2.zero;
            if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
            else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
            if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
            else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
            return v;
        }
    }

    // The widget's size in units of its transform's scale (the scale holds the pixel size in NGUI 2).
    public virtual Vector2 relativeSize { get { return Vector2.one; } }

    // Rounds position and scale to whole pixels.
    public virtual void MakePixelPerfect()
    {
        Transform t = cachedTransform;
        Vector3 s = t.localScale;
        t.localScale = new Vector3(Mathf.Round(s.x), Mathf.Round(s.y), 1f);
        Vector3 p = t.localPosition;
        t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }

    private UIFont mFont;
    private string mText = "";
    private int mMaxLineWidth;
    private int mMaxLineCount;
    private bool mEncoding = true;
    private UIFont.SymbolStyle mSymbols = UIFont.SymbolStyle.Uncolored;
    private Effect mEffectStyle = Effect.None;
    private Color mEffectColor = Color.black;
    private Color mGradientTop = Color.white;
    private Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f, 1f);

    public string text { get { return mText; } set { mText = value ?? ""; } }

    // A label always has a font: with none assigned it gets a blank placeholder font on its own object (fonts are placeholders here).
    public UIFont font
    {
        get { if (mFont == null) mFont = GetComponent<UIFont>() ?? gameObject.AddComponent<UIFont>(); return mFont; }
        set { mFont = value; }
    }

    public int lineWidth { get { return mMaxLineWidth; } set { mMaxLineWidth = value; } }
    public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; } }
    public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }
    public UIFont.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; } }
    public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
    public Color gradientTop { get { return mGradientTop; } set { mGradientTop = value; } }
    public Color gradientBottom { get { return mGradientBottom; } set { mGradientBottom = value; } }

    // Printed size in units of the font size, wrapped at lineWidth pixels and cut at maxLineCount lines.
    public override Vector2 relativeSize
    {
        get
        {
            float scale = cachedTransform.localScale.x;
            float maxWidth = (mMaxLineWidth > 0 && scale > 0f) ? mMaxLineWidth / scale : 0f;
            string t = mEncoding ? NGUITools.StripSymbols(mText) : mText;
            Vector2 v = UIFont.Measure(t, maxWidth, mMaxLineCount);
            v.x = Mathf.Max(v.x, maxWidth);
            v.y = Mathf.Max(v.y, 1f);
            return v;
        }
    }

    // This game's NGUI edit: the printed size in pixels.
    public Vector2 printSize
    {
        get
        {
            Vector2 r = relativeSize;
            Vector3 s = cachedTransform.localScale;
            return new Vector2(r.x * s.x, r.y * s.y);
        }
    }
}

public class UISprite : UIWidget
{
    private UIAtlas mAtlas;
    private string mSpriteName = "";

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }

    // Scales the sprite to its size in the atlas when the atlas knows it.
    public override void MakePixelPerfect()
    {
        UIAtlas.Sprite sp = (mAtlas != null && mSpriteName.Length > 0) ? mAtlas.GetSprite(mSpriteName) : null;
        if (sp != null && sp.outer.width > 0f && sp.outer.height > 0f)
        {
            Vector3 s = cachedTransform.localScale;
            cachedTransform.localScale = new Vector3(sp.outer.width, sp.outer.height, s.z);
        }
        base.MakePixelPerfect();
    }
}

public class UITexture : UIWidget
{
    private Texture mTexture;
    private Texture mAlphaTexture;
    private Rect mRect = new Rect(0f, 0f, 1f, 1f);
    private Material mMaterial;

    // The texture shown: the one set here, else the material's.
    public Texture mainTexture
    {
        get { return mTexture != null ? mTexture : (mMaterial != null ? mMaterial.mainTexture : null); }
        set { mTexture = value; }
    }

    // This game's NGUI edit: a separate alpha-channel texture.
    public Texture alphaTexture { get { return mAlphaTexture; } set { mAlphaTexture = value; } }

    public Rect uvRect { get { return mRect; } set { mRect = value; } }

    public Material material
    {
        get { if (mMaterial == null) mMaterial = new Material(); return mMaterial; }
        set { mMaterial = value; }
    }

    // Scales the widget to the texture's pixel size (of the uvRect part).
    public override void MakePixelPerfect()
    {
        Texture tex = mainTexture;
        if (tex != null && tex.width > 0 && tex.height > 0)
        {
            Vector3 s = cachedTransform.localScale;
            cachedTransform.localScale = new Vector3(tex.width * mRect.width, tex.height * mRect.height, s.z);
        }
        base.MakePixelPerfect();
    }
}
