/*
 * Resolves an asset path to a Unity object by trying the bundle manager at the plain path, then
 * the bundle manager under the current language's localization folder, then the Resources folder
 * with the extension stripped. For ui/ paths outside ui/character/ and for sound/bgm/ paths, Load
 * first opens a matching bundle and unloads it again after the manager lookups, so that bundle is
 * held only for the length of one call.
 */
using System.Security.Cryptography;
using UnityEngine;

public class AssetBundleLoader
{
    public static string assetResourcePath = "Assets/Bundle/GameResource/";
    public static string assetLangResourcePath = "Assets/Bundle/GameResource/localization/";

    public static Object Load(string path, System.Type type)
    {
        AssetBundleInfo bundle = null;

        // Paths under ui/ other than ui/character/ get their UI bundle opened first; e.g.
        // "ui/shop/icon.png" becomes "ui_shop/icon.png", and the text before its first slash gives
        // the bundle name "ui_shop".
        if (path.Contains("ui/") && false == path.Contains("ui/character/"))
        {
            bundle = LoadUIAssetBundle(path);
        }
        else if (path.Contains("sound/bgm/"))
        {
            bundle = LoadSoundAssetBundle(path);
        }

        UnityEngine.Object pObject = null;
        pObject = AssetBundleMgr.Instance.Load(path, type);

        if (null == pObject)
        {
            pObject = AssetBundleMgr.Instance.Load("localization/" + LocalizationModule.GetLanguageCode() + "/" + path, type);
        }

        // Unloading comes after both manager lookups but before the Resources fallback, which does
        // not need the bundle; Unity's Unload(false) leaves an object already loaded from it
        // usable.
        if (null != bundle) bundle.Unload();

        if (null == pObject)
        {
            // Resources.Load takes paths without extensions, so "sound/bgm/title.ogg" becomes
            // "sound/bgm/title"; a path with no dot, or whose only dot is at index 0, is left as
            // it is.
            int fileNameIndex = path.LastIndexOf(".");
            if (fileNameIndex > 0) path = path.Substring(0, fileNameIndex);
            pObject = UnityEngine.Resources.Load(path, type);
        }

        return pObject;
    }

    /// <summary>
    /// Same manager-then-Resources lookup but without pre-opening a bundle or retrying under
    /// localization; an object of another type becomes null through the as cast and falls through
    /// to Resources.
    /// </summary>
    public static T Load<T>(string path) where T : Object
    {
        T pObject = default(T);
        pObject = AssetBundleMgr.Instance.Load(path, typeof(T)) as T;

        if (null == pObject)
        {
            int fileNameIndex = path.LastIndexOf(".");
            if (fileNameIndex > 0) path = path.Substring(0, fileNameIndex);

            pObject = UnityEngine.Resources.Load(path, typeof(T)) as T;
        }

        return pObject;
    }

    /// <summary>
    /// Tries Resources under GameResource/, then under GameResource/localization/ and the language
    /// code, then the bare path, all with the extension already stripped.
    /// </summary>
    private static Object LoadResource(string path, System.Type type)
    {
        int fileNameIndex = path.LastIndexOf(".");
        if (fileNameIndex > 0) path = path.Substring(0, fileNameIndex);

        var obj = UnityEngine.Resources.Load("GameResource/" + path, type);

        if (null == obj)
        {
            obj = UnityEngine.Resources.Load("GameResource/localization/" + LocalizationModule.GetLanguageCode() + "/" + path, type);
        }

        if (null == obj)
        {
            obj = UnityEngine.Resources.Load(path, type);
        }

        return obj;
    }

    private static AssetBundleInfo LoadUIAssetBundle(string path)
    {
        path = path.Replace("ui/", "ui_");

        int sep = path.IndexOf('/');
        // A path with no folder after the ui_ prefix, such as "ui/icon.png" becoming
        // "ui_icon.png", yields no bundle name, so no bundle is opened and Load skips the unload.
        if (sep < 0) return null;

        path = path.Substring(0, sep);

        return AssetBundleMgr.Instance.LoadAssetBundle(path);
    }

    private static AssetBundleInfo LoadTextAssetBundle(string path)
    {
        return AssetBundleMgr.Instance.LoadAssetBundle("text");
    }

    private static AssetBundleInfo LoadSoundAssetBundle(string path)
    {
        return AssetBundleMgr.Instance.LoadAssetBundle("sound_bgm");
    }
}
