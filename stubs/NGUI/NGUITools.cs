// Stand-in for NGUI 2's helpers NGUITools, NGUIMath and ByteReader (NGUI stand-in): object helpers, widget-bounds math and the "key = value" text reader.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public static class NGUITools
{
    private static float mGlobalVolume = 1f;
    private static AudioSource mSoundSource;

    // Volume of the UI sounds (0..1).
    public static float soundVolume
    {
        get { return mGlobalVolume; }
        set { mGlobalVolume = Mathf.Clamp01(value); }
    }

    // Plays a UI sound once at soundVolume, from a sound object kept across scenes.
    public static AudioSource PlaySound(AudioClip clip)
    {
        if (clip == null || mGlobalVolume <= 0.01f) return null;
        if (mSoundSource == null)
        {
            GameObject go = new GameObject("NGUI Sound");
            Object.DontDestroyOnLoad(go);
            mSoundSource = go.AddComponent<AudioSource>();
        }
        mSoundSource.PlayOneShot(clip, mGlobalVolume);
        return mSoundSource;
    }

    // A new empty child of parent, on the parent's layer.
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent, go);
        return go;
    }

    // A copy of the prefab as a child of parent, on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        Attach(parent, go);
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (go == null || parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    // A new child object holding a new widget T, drawn above the widgets already under go.
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = 0;
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < widgets.Length; ++i) depth = Mathf.Max(depth, widgets[i].depth + 1);

        GameObject child = AddChild(go);
        child.name = typeof(T).Name;
        T widget = child.AddComponent<T>();
        widget.depth = depth;
        return widget;
    }

    // Destroys an object (a GameObject leaves its parent at once).
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    public static void SetActiveSelf(GameObject go, bool state)
    {
        if (go != null && go.activeSelf != state) go.SetActive(state);
    }

    // The component T on go or on the nearest object above it.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    // The camera that draws the layer: an enabled camera on an object of that layer (NGUI's UI cameras), else one
    // whose culling mask holds the layer, else the main camera.
    public static Camera FindCameraForLayer(int layer)
    {
        Camera[] cameras = Object.FindObjectsOfType(typeof(Camera)) as Camera[];
        if (cameras != null)
        {
            for (int i = 0; i < cameras.Length; ++i)
                if (cameras[i].enabled && cameras[i].gameObject.layer == layer) return cameras[i];
            for (int i = 0; i < cameras.Length; ++i)
                if (cameras[i].enabled && (cameras[i].cullingMask & (1 << layer)) != 0) return cameras[i];
        }
        return Camera.main;
    }

    // The text without NGUI's color codes ("[rrggbb]" and "[-]").
    public static string StripSymbols(string text)
    {
        if (text == null) return null;
        var sb = new System.Text.StringBuilder(text.Length);
        for (int i = 0; i < text.Length; )
        {
            int len = SymbolLength(text, i);
            if (len > 0) { i += len; continue; }
            sb.Append(text[i++]);
        }
        return sb.ToString();
    }

    static int SymbolLength(string text, int i)
    {
        if (text[i] != '[') return 0;
        if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']') return 3;
        if (i + 7 < text.Length && text[i + 7] == ']')
        {
            for (int k = 1; k <= 6; ++k)
                if (!Uri.IsHexDigit(text[i + k])) return 0;
            return 8;
        }
        return 0;
    }
}

public static class NGUIMath
{
    // Bounds of every widget under trans, in trans's local space.
    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return CalculateRelativeWidgetBounds(trans, trans, false);
    }

    internal static Bounds CalculateRelativeWidgetBounds(Transform root, Transform content, bool includeInactive)
    {
        if (root == null || content == null) return new Bounds(Vector3.zero, Vector3.zero);
        UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>(includeInactive);
        if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);

        Matrix4x4 toLocal = root.worldToLocalMatrix;
        Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        foreach (UIWidget w in widgets)
        {
            Vector2 size = w.relativeSize;
            Vector2 pv = w.pivotOffset;
            Transform t = w.cachedTransform;
            float x0 = (pv.x + 0.5f) * size.x;
            float y0 = (pv.y - 0.5f) * size.y;
            float hx = size.x * 0.5f, hy = size.y * 0.5f;
            for (int c = 0; c < 4; ++c)
            {
                Vector3 v = new Vector3(x0 + ((c & 1) == 0 ? -hx : hx), y0 + ((c & 2) == 0 ? -hy : hy), 0f);
                v = toLocal.MultiplyPoint3x4(t.TransformPoint(v));
                vMin = Vector3.Min(vMin, v);
                vMax = Vector3.Max(vMax, v);
            }
        }
        Bounds b = new Bounds(vMin, Vector3.zero);
        b.Encapsulate(vMax);
        return b;
    }

    // The offset that moves the content rectangle (minRect..maxRect) to fit the visible area (minArea..maxArea):
    // content bigger than the area must cover it; smaller content is lined up with the area's left and top edges.
    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        return new Vector2(ConstrainAxis(minRect.x, maxRect.x, minArea.x, maxArea.x, true),
                           ConstrainAxis(minRect.y, maxRect.y, minArea.y, maxArea.y, false));
    }

    static float ConstrainAxis(float rMin, float rMax, float aMin, float aMax, bool alignMin)
    {
        if (rMax - rMin >= aMax - aMin)
        {
            if (rMin > aMin) return aMin - rMin;
            if (rMax < aMax) return aMax - rMax;
            return 0f;
        }
        return alignMin ? aMin - rMin : aMax - rMax;
    }

    // A pixel rectangle of a width x height texture as texture coordinates (0..1, origin bottom-left).
    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        if (width == 0 || height == 0) return rect;
        float xMin = rect.x / width, xMax = (rect.x + rect.width) / width;
        float yMin = 1f - (rect.y + rect.height) / height, yMax = 1f - rect.y / height;
        return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
    }
}

// Reads text assets line by line.
public class ByteReader
{
    private readonly string mText;

    public ByteReader(TextAsset asset)
    {
        mText = asset != null ? (asset.text ?? "") : "";
    }

    // "key = value" lines: keys and values trimmed, "\n" in a value becomes a line break; empty lines and "//" lines skipped.
    public Dictionary<string, string> ReadDictionary()
    {
        var dict = new Dictionary<string, string>();
        using (var reader = new StringReader(mText.TrimStart('\uFEFF')))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Length == 0 || line.StartsWith("//")) continue;
                int eq = line.IndexOf('=');
                if (eq < 0) continue;
                string key = line.Substring(0, eq).Trim();
                if (key.Length == 0) continue;
                dict[key] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
            }
        }
        return dict;
    }
}
