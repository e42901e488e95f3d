// Stand-in for NGUI 2's UIAtlas and UIFont (NGUI stand-in): art is a blank placeholder here, so an atlas is a list of named sprite records and a font measures text by character count.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    // One sprite's place in the atlas texture, in pixels.
    public class Sprite
    {
        public string name = "";
        public Rect outer = new Rect(0f, 0f, 0f, 0f);
    }

    private List<Sprite> mSprites = new List<Sprite>();
    private UIAtlas mReplacement;
    private Texture mTexture;

    // A reference atlas hands everything on to its replacement.
    public UIAtlas replacement
    {
        get { return mReplacement; }
        set { mReplacement = (value == this) ? null : value; }
    }

    public List<Sprite> spriteList
    {
        get { return mReplacement != null ? mReplacement.spriteList : mSprites; }
        set { if (mReplacement != null) mReplacement.spriteList = value; else mSprites = value ?? new List<Sprite>(); }
    }

    // The atlas texture: a blank 1x1 placeholder, as the atlas art is not part of this build.
    public Texture texture
    {
        get
        {
            if (mReplacement != null) return mReplacement.texture;
            if (mTexture == null) mTexture = new Texture2D(1, 1);
            return mTexture;
        }
    }

    // The sprite of that name. The placeholder atlas holds whichever sprite is asked of it: an unknown name gets a
    // record of unknown (zero) size, added to the list.
    public Sprite GetSprite(string name)
    {
        if (mReplacement != null) return mReplacement.GetSprite(name);
        if (string.IsNullOrEmpty(name)) return null;
        for (int i = 0; i < mSprites.Count; ++i)
            if (mSprites[i].name == name) return mSprites[i];
        Sprite sp = new Sprite { name = name };
        mSprites.Add(sp);
        return sp;
    }
}

public class UIFont : MonoBehaviour
{
    public enum SymbolStyle { None, Uncolored, Colored }

    private UIFont mReplacement;

    // A reference font hands everything on to its replacement.
    public UIFont replacement
    {
        get { return mReplacement; }
        set { mReplacement = (value == this) ? null : value; }
    }

    // Placeholder fonts are bitmap fonts: only through a replacement could a font be dynamic.
    public bool isDynamic { get { return mReplacement != null && mReplacement.isDynamic; } }

    // Printed size of the text in units of the font size (x: widest line, y: line count).
    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
    {
        if (mReplacement != null) return mReplacement.CalculatePrintedSize(text, encoding, symbolStyle);
        return Measure(encoding ? NGUITools.StripSymbols(text) : text, 0f, 0);
    }

    // There are no glyphs: a narrow (Latin) character is half the font size wide, a wide one (Hangul, CJK) the full size.
    // Lines break at '\n' and, when maxWidth > 0, where the next character would pass maxWidth.
    internal static Vector2 Measure(string text, float maxWidth, int maxLines)
    {
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        float widest = 0f, x = 0f;
        int lines = 1;
        foreach (char c in text)
        {
            if (c == '\n')
            {
                widest = Mathf.Max(widest, x);
                x = 0f;
                ++lines;
                continue;
            }
            float w = c < 0x1100 ? 0.5f : 1f;
            if (maxWidth > 0f && x > 0f && x + w > maxWidth)
            {
                widest = Mathf.Max(widest, x);
                x = 0f;
                ++lines;
            }
            x += w;
        }
        widest = Mathf.Max(widest, x);
        if (maxLines > 0 && lines > maxLines) lines = maxLines;
        return new Vector2(widest, lines);
    }
}
