/*
 * Keeps per-bundle bookkeeping: AssetBundleInfo wraps a loaded Unity AssetBundle together with a
 * name-keyed table of AssetFileInfo records (name, hash, meta hash) read from a JSON manifest.
 * IsExist and Load act on the attached bundle and return false or null once Unload has cleared it.
 * Static helpers compute an MD5 hex string of a whole file or of its first 512 KiB and read a
 * file's size; they catch exceptions, log and report them, and return instead of throwing.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;

public class AssetFileInfo
{
    public string name;
    public string hash;
    public string meta_hash;
}

public class AssetBundleInfo
{
    public int version;
    public string path;
    public AssetBundle assetBundle;
    /// <summary>
    /// Keyed by file name; LoadAssetFileInfo keeps the first record seen for a name.
    /// </summary>
    public BetterDictionary<string, AssetFileInfo> assetList = new BetterDictionary<string, AssetFileInfo>();
    private List<string> removeFileList_ = new List<string>();

    public AssetFileInfo GetFileInfo(string name)
    {
        if (assetList.ContainsKey(name) == false) return null;
        return assetList[name];
    }

    public bool IsExist(string name)
    {
        if (null == assetBundle) return false;
        return assetBundle.Contains(name);
    }

    public Object Load(string path, System.Type type)
    {
        if (null == assetBundle) return null;
        return assetBundle.Load(path, type);
    }

    /// <summary>
    /// This overload reads no manifest; it only attaches the bundle that IsExist, Load and Unload
    /// work on.
    /// </summary>
    public void LoadAssetFileInfo(AssetBundle assetBundle)
    {
        this.assetBundle = assetBundle;
    }

    /// <summary>
    /// Scans the JSON for a property named files and walks its array: an object start creates a
    /// fresh record, the name, hash and meta_hash properties fill it, and the object end stores it.
    /// A missing file leaves assetList unchanged, and calling this for several manifests merges
    /// their entries.
    /// </summary>
    public void LoadAssetFileInfo(string fileName)
    {
        if (File.Exists(fileName) == false) return;
        var fileInfo = default(AssetFileInfo);
        var reader = File.OpenText(fileName);
        var jsonReader = new LitJson.JsonReader(reader.ReadToEnd());
        while (jsonReader.Read())
        {
            if (true == JsonUtil.IsPropertyToken(jsonReader) &&
                true == JsonUtil.IsPropertyName(jsonReader, "files"))
            {
                while (jsonReader.Read())
                {
                    if (true == JsonUtil.IsArrayEndToken(jsonReader))
                        break;

                    if (true == JsonUtil.IsObjectStartToken(jsonReader))
                        fileInfo = new AssetFileInfo();
                    else if (true == JsonUtil.IsObjectEndToken(jsonReader))
                    {
                        // A repeated name is dropped here, so a later entry never replaces the
                        // first one.
                        if (false == assetList.ContainsKey(fileInfo.name))
                            assetList.Add(fileInfo.name, fileInfo);
                    }
                    else if (true == JsonUtil.IsPropertyToken(jsonReader))
                    {
                        if (true == JsonUtil.IsPropertyName(jsonReader, "name"))
                            fileInfo.name = JsonUtil.GetValue(jsonReader);
                        else if (true == JsonUtil.IsPropertyName(jsonReader, "hash"))
                            fileInfo.hash = JsonUtil.GetValue(jsonReader);
                        else if (true == JsonUtil.IsPropertyName(jsonReader, "meta_hash"))
                            fileInfo.meta_hash = JsonUtil.GetValue(jsonReader);
                    }
                }
            }
        }
        reader.Close();
    }

    public void Unload()
    {
        // Clearing the field afterwards makes IsExist return false and Load return null until
        // another bundle is attached.
        if (null != assetBundle)
            assetBundle.Unload(false);
        assetBundle = null;
    }

    public bool IsStatic()
    {
        // Any bundle whose path contains scene_ counts as dynamic and every other one as static;
        // path must be set before calling, since Contains on a null path throws.
        if (true == path.Contains("scene_"))
            return false;
        return true;
    }

    public bool IsDynamic()
    {
        return !IsStatic();
    }

    /// <summary>
    /// Hashes the whole file and writes each of the 16 MD5 bytes as two uppercase hex digits with
    /// X2, e.g. 0x0A gives "0A", for 32 characters in all.
    /// </summary>
    public static string GetMD5(string path)
    {
        StringBuilder sb = new StringBuilder();

        try
        {
            FileStream fs = File.OpenRead(path);

            using (MD5CryptoServiceProvider oMD5CryptoServiceProvider = new MD5CryptoServiceProvider())
            {
                byte[] bytFileMD5HashValue = oMD5CryptoServiceProvider.ComputeHash(fs);

                for (int i = 0; i < bytFileMD5HashValue.Length; i++)
                {
                    sb.Append(bytFileMD5HashValue[i].ToString("X2"));
                }
            }

            fs.Close();
        }
        catch (System.Exception exception)
        {
            Debug.Log(exception);
            Plugins.thirdparty.CrittercismLogHandledException(exception);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Hashes only the first 512 * 1024 = 524,288 bytes, or the whole file when it is smaller, so
    /// it matches GetMD5 only for files up to that size; a missing file gives an empty string.
    /// </summary>
    public static string GetSimpleMD5(string path)
    {
        StringBuilder sb = new StringBuilder();
        try
        {
            int size = 512 * 1024;

            byte[] bytes = ReadFile(path, size);
            if (bytes == null)
            {
                return string.Empty;
            }

            using (MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider())
            {
                byte[] array = mD5CryptoServiceProvider.ComputeHash(bytes, 0, bytes.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    sb.Append(array[i].ToString("X2"));
                }
            }
            bytes = null;
        }
        catch (System.Exception exception)
        {
            Debug.Log(exception);
            Plugins.thirdparty.CrittercismLogHandledException(exception);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Reads up to size bytes from the start of the file; e.g. a 100-byte file with size 524,288
    /// gives a 100-byte array. Returns null for a missing file or on any exception.
    /// </summary>
    private static System.Byte[] ReadFile(string path, int size)
    {
        try
        {
            if (File.Exists(path) == false) return null;

            using (FileStream stream = File.OpenRead(path))
            {
                var readSize = size;
                if (stream.Length < size) readSize = (int)stream.Length;

                var bytes = new System.Byte[readSize];
                int offset = 0;
                // Stream.Read may return fewer bytes than requested, so the loop keeps reading at
                // the advancing offset until the buffer is full.
                do
                {
                    offset += stream.Read(bytes, offset, readSize - offset);
                } while (offset < readSize);
                return bytes;
            }
        }
        catch (System.Exception exception)
        {
            Debug.Log(exception);
            Plugins.thirdparty.CrittercismLogHandledException(exception);
            return null;
        }
    }

    /// <summary>
    /// Opens the file only to read its length; a missing or unreadable file yields 0, the same as
    /// an empty file.
    /// </summary>
    public static long GetFileSize(string path)
    {
        try
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return stream.Length;
            }
        }
        catch (System.Exception exception)
        {
            Debug.Log(exception);
            Plugins.thirdparty.CrittercismLogHandledException(exception);
            return 0L;
        }
    }

    /// <summary>
    /// The path is built by plain concatenation, so root must end with a slash, as
    /// assetResourcePath does.
    /// </summary>
    private Object GetObject(string root, AssetFileInfo info)
    {
        var path = root + info.name;

        return UnityEngine.Resources.LoadAssetAtPath(path, typeof(Object));
    }
}
