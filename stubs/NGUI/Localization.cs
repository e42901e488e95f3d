// Stand-in for NGUI 2's Localization as this game extended it (NGUI stand-in): key tables read from "key = value" text assets; an unknown key reads as itself.
using System.Collections.Generic;
using UnityEngine;

// Two tables per language, both loaded with Resources.Load as TextAssets:
//   the built-in table, named by the language ("English", "Korean", ...), and
//   the CDN table that the patch brings, "CDN/" + the language, loaded by LoadCDNText.
// Localize and LocalizeStaticCDN look in the CDN table first, then the built-in one; LocalizeStatic reads the built-in one only.
public class Localization : MonoBehaviour
{
    private static Localization mInstance;

    // The language used when none was chosen before (the choice is kept in PlayerPrefs "Language").
    public string startingLanguage = "English";

    private string mLanguage;
    private Dictionary<string, string> mStatic = new Dictionary<string, string>();
    private Dictionary<string, string> mCDN = new Dictionary<string, string>();

    public static Localization instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
                if (mInstance == null)
                {
                    GameObject go = new GameObject("_Localization");
                    Object.DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<Localization>();
                }
            }
            return mInstance;
        }
    }

    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (mInstance != this)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (mInstance == this) mInstance = null;
    }

    // Loads the saved (or starting) language's table if none is loaded yet.
    public void Init()
    {
        if (string.IsNullOrEmpty(mLanguage))
        {
            string saved = PlayerPrefs.GetString("Language");
            currentLanguage = string.IsNullOrEmpty(saved) ? startingLanguage : saved;
        }
    }

    // Setting it loads that language's built-in table and forgets the CDN table.
    public string currentLanguage
    {
        get { return mLanguage; }
        set
        {
            if (string.IsNullOrEmpty(value) || value == mLanguage) return;
            mLanguage = value;
            mStatic = Read(value);
            mCDN = new Dictionary<string, string>();
            PlayerPrefs.SetString("Language", value);
        }
    }

    static Dictionary<string, string> Read(string assetName)
    {
        TextAsset asset = Resources.Load(assetName, typeof(TextAsset)) as TextAsset;
        return asset != null ? new ByteReader(asset).ReadDictionary() : new Dictionary<string, string>();
    }

    public string Get(string key)
    {
        Init();
        if (key == null) return null;
        string val;
        if (mCDN.TryGetValue(key, out val)) return val;
        if (mStatic.TryGetValue(key, out val)) return val;
        return key;
    }

    public static string Localize(string key) { return instance.Get(key); }

    public static string LocalizeStatic(string key)
    {
        Localization loc = instance;
        loc.Init();
        string val;
        return key != null && loc.mStatic.TryGetValue(key, out val) ? val : key;
    }

    public static string LocalizeStaticCDN(string key) { return instance.Get(key); }

    // Loads the CDN table of the current language.
    public static void LoadCDNText()
    {
        Localization loc = instance;
        loc.Init();
        loc.mCDN = Read("CDN/" + loc.mLanguage);
    }
}
