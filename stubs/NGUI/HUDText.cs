// Stand-in for NGUI's HUD Text add-on: HUDText, HUDRoot and UIFollowTarget (NGUI stand-in): floating texts as child labels that rise and fade out, and objects that follow a 3D target on the UI.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    private class Entry
    {
        public UILabel label;
        public float age;
        public float stay;
        public float value;
        public bool numeric;
        public Vector3 start;
    }

    // Seconds a text takes to rise and fade after its stay.
    const float FadeTime = 1f;
    // How far (in UI pixels) it rises meanwhile.
    const float Rise = 40f;

    public UIFont font;
    public UILabel.Effect effect = UILabel.Effect.None;
    public float fontSize = 20f;

    private readonly List<Entry> mList = new List<Entry>();

    // Shows the value for stayDuration seconds before it fades. Numbers of the same sign that come within a second
    // are added up in one text ("+12" / "-7").
    public void Add(object obj, Color c, float stayDuration)
    {
        if (!enabled || obj == null) return;
        bool numeric = obj is int || obj is float || obj is long || obj is double || obj is short;
        float val = numeric ? System.Convert.ToSingle(obj) : 0f;
        if (numeric)
        {
            if (val == 0f) return;
            for (int i = mList.Count - 1; i >= 0; --i)
            {
                Entry e = mList[i];
                if (e.age > 1f || !e.numeric || (e.value < 0f) != (val < 0f)) continue;
                e.value += val;
                e.label.text = NumberText(e.value);
                return;
            }
        }
        Entry ne = Create(c, stayDuration, Vector2.zero, fontSize);
        ne.numeric = numeric;
        ne.value = val;
        ne.label.text = numeric ? NumberText(val) : obj.ToString();
    }

    // This game's extension: a text styled by a label-style record (the game's BufLableData: applyGradient, depth,
    // effectStyle, effectColor, topColor, bottomColor), moved by offset, at fontSize pixels.
    public void Add(object style, string text, float stayDuration, Vector2 offset, float fontSize)
    {
        if (!enabled || text == null) return;
        Entry ne = Create(Color.white, stayDuration, offset, fontSize);
        UILabel l = ne.label;
        l.text = text;
        if (style == null) return;
        if (Field(style, "effectStyle") is UILabel.Effect fx) l.effectStyle = fx;
        if (Field(style, "effectColor") is Color ec) l.effectColor = ec;
        if (Field(style, "depth") is int d) l.depth = d;
        if (Field(style, "applyGradient") is bool g && g)
        {
            if (Field(style, "topColor") is Color top) l.gradientTop = top;
            if (Field(style, "bottomColor") is Color bottom) l.gradientBottom = bottom;
        }
    }

    static object Field(object o, string name)
    {
        FieldInfo f = o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return f != null ? f.GetValue(o) : null;
    }

    static string NumberText(float v)
    {
        int n = Mathf.RoundToInt(v);
        return n < 0 ? n.ToString() : "+" + n;
    }

    Entry Create(Color c, float stay, Vector2 offset, float size)
    {
        UILabel label = NGUITools.AddWidget<UILabel>(gameObject);
        label.name = "HUDText" + mList.Count;
        if (font != null) label.font = font;
        label.effectStyle = effect;
        label.color = c;
        label.pivot = UIWidget.Pivot.Center;
        Transform t = label.cachedTransform;
        t.localScale = new Vector3(size, size, 1f);
        t.localPosition = new Vector3(offset.x, offset.y, 0f);
        Entry e = new Entry { label = label, stay = Mathf.Max(0f, stay), start = t.localPosition };
        mList.Add(e);
        return e;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        for (int i = mList.Count - 1; i >= 0; --i)
        {
            Entry e = mList[i];
            e.age += dt;
            float fade = (e.age - e.stay) / FadeTime;
            if (e.label == null || fade >= 1f)
            {
                if (e.label != null) NGUITools.Destroy(e.label.gameObject);
                mList.RemoveAt(i);
                continue;
            }
            if (fade > 0f)
            {
                e.label.alpha = 1f - fade;
                e.label.cachedTransform.localPosition = e.start + new Vector3(0f, Rise * fade, 0f);
            }
        }
    }

    void OnDisable()
    {
        foreach (Entry e in mList)
            if (e.label != null) NGUITools.Destroy(e.label.gameObject);
        mList.Clear();
    }
}

// Parent of the HUD texts: the object holding it is HUDRoot.go while it exists.
public class HUDRoot : MonoBehaviour
{
    public static GameObject go;

    void Awake() { go = gameObject; }

    void OnDestroy() { if (go == gameObject) go = null; }
}

// Keeps the object over a 3D target on the UI: the target's place seen by the game camera, shown by the UI camera.
public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera gameCamera;
    public Camera uiCamera;
    public bool disableIfInvisible = true;

    private bool mVisible = true;

    void Start()
    {
        if (target == null)
        {
            enabled = false;
            return;
        }
        if (gameCamera == null) gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
        if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
    }

    void LateUpdate()
    {
        if (target == null || gameCamera == null || uiCamera == null) return;
        Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
        bool visible = pos.z > 0f && pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f;
        if (disableIfInvisible && visible != mVisible)
        {
            mVisible = visible;
            for (int i = 0; i < transform.childCount; ++i) transform.GetChild(i).gameObject.SetActive(visible);
        }
        if (!visible) return;
        transform.position = uiCamera.ViewportToWorldPoint(pos);
        Vector3 lp = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(lp.x), Mathf.Round(lp.y), 0f);
    }
}
