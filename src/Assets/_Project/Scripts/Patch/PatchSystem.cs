using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using LitJson;


public class PatchSystem : SingletonMono_DestoryType<PatchSystem>
{
    public struct sVersionInfo
    {
        public string file;
        public string hash;
        public string simple_hash;
        public long file_size;
        public string subdir; /// 중간 경로, 없으면 String.Empty
        public bool isExist;
    }

    private GameObject eventListener_;
    private List<sVersionInfo> fileList_ = new List<sVersionInfo>();
    private int curCount_;
    private int totalCount_;

    public static string base_url = "http://patch.game-cdn.example/game/REAL/";
    public static string url
    {
        get
        {
#if UNITY_IOS
			return base_url + "iPhone/";
#elif UNITY_ANDROID
            return base_url + "Android/";
#else
			return "android/usr/download/";
#endif
        }
    }
    private bool isDownloadAll_;

    private Thread patchThread;
    private PatchDownloader downloader;

    public void StartPatch(GameObject eventListener)
    {
        eventListener_ = eventListener;

        fileList_.Clear();
        curCount_ = 0;
        totalCount_ = 0;

        SendGetVersion();
    }
    private void SendGetVersion()
    {
        string url = "getversion?platform=";
#if UNITY_IOS
			url += "iPhone";
#elif UNITY_ANDROID
		url += "Android";
#else
			url += "Windows";
#endif
		url += string.Format("&ver={0}", Plugins.common.bundleVersion);
        WWWUtil.instance.Get2(url, gameObject, "onDownloadPatchList");
    }

    public static string GetVersionPath()
    {
        return url + "v" + Plugins.common.bundleVersion + "/";
    }
    public static string GetBundlePath()
    {
        return GetVersionPath() + "Bundle/";
    }
    public static string GetPatchTextPath()
    {
        return GetVersionPath() + "data/text.txt";
    }

    public bool IsFinishPatch()
    {
        return GetFileListCount() == 0;
    }

    #region callback
    int GetFileListCount()
    {
        return fileList_.Count;
    }

    void onDownloadPatchList(string text)
    {
        if (WWWUtil.IsError(text))
        {
            int errorCode = Error.StringToCode("get-version-error");
            PopupUI.instance.ShowOkCancel(string.Format(Localization.Localize(string.Format("ERROR_COMMENT{0}", Mathf.Abs(errorCode))), errorCode),
                gameObject, "SendGetVersion", "LoadTitle");
        }
        else
        {
            if (CreateDownloadDirectory() == false)
            {
                return;
            }

            StartCoroutine(PatchCheckRoutine(text));
        }
    }

    bool CreateDownloadDirectory()
    {
        if( CreateDirectory(AssetBundleMgr.GetBundleLocalPath()) == false )
        {
            return false;
        }

        string subdir = LocalizationModule.GetLanguageCode() + "/";
        string textdir = LocalizationModule.GetCDNLanguagePath() + "/";
        string dir = AssetBundleMgr.GetBundleLocalPath();
        
        if( CreateDirectory(dir + subdir) == false 
            || CreateDirectory(dir + textdir) == false )
        {
            return false;
        }

        return true;
    }

    bool CreateDirectory(string dir)
    {
        try
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex);
            Plugins.thirdparty.CrittercismLogHandledException(ex);
           
            PopupUI.instance.ShowOk(Localization.LocalizeStatic("PATCH7"), gameObject, "Quit");
            return false;
        }
        return true;
    }

    IEnumerator PatchCheckRoutine(string text)
    {
        string subdir = LocalizationModule.GetLanguageCode() + "/";
        string textdir = LocalizationModule.GetCDNLanguagePath() + "/";
        
        sVersionInfo info = new sVersionInfo();
        JsonReader reader = new JsonReader(text);
        while (reader.Read())
        {
            if (JsonUtil.IsPropertyName(reader, "data") == false)
            {
                continue;
            }

            while (reader.Read())
            {
                if (JsonUtil.IsObjectStartToken(reader))
                {
                    continue;
                }
                else if (JsonUtil.IsArrayEndToken(reader))
                {
                    break;
                }
                else if (JsonUtil.IsObjectEndToken(reader))
                {
                    if (!info.file.Contains("/"))
                    {
#if UNITY_IOS
                        info.file += ".unity3d";
#endif
                        info.subdir = string.Empty;
                        info.isExist = AssetBundleMgr.IsExist(info.subdir + info.file, info.hash, info.simple_hash, info.file_size);
                        fileList_.Add(info);
                    }
                    else if (info.file.Contains(subdir))  // kr, en, jp ... 
                    {
#if UNITY_IOS
                        info.file = Path.GetFileNameWithoutExtension(info.file);
                        info.file += ".unity3d";
#elif UNITY_ANDROID
                        info.file = Path.GetFileName(info.file);
#else
                        info.file = Path.GetFileName(info.file);
#endif
                        info.subdir = subdir;
                        info.isExist = AssetBundleMgr.IsExist(info.subdir + info.file, info.hash, info.simple_hash, info.file_size);
                        fileList_.Add(info);
                    }
                    else if (info.file.Contains(textdir))
                    {
#if UNITY_IOS
                        info.file = Path.GetFileNameWithoutExtension(info.file);
                        info.file += ".unity3d";
#elif UNITY_ANDROID
                        info.file = Path.GetFileName(info.file);
#else
                        info.file = Path.GetFileName(info.file);
#endif

                        if (info.file.Equals(LocalizationModule.GetLanguage() + LocalizationModule.GetCDNLanguageExtension()))
                        {
                            info.subdir = textdir;
                            info.isExist = AssetBundleMgr.IsExist(info.subdir + info.file, info.hash, info.simple_hash, info.file_size);
                            fileList_.Add(info);
                        }
                    }

                    yield return 0;
                }
                else if (JsonUtil.IsPropertyName(reader, "file"))
                {
                    info.file = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "hash"))
                {
                    info.hash = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "simple_hash"))
                {
                    info.simple_hash = JsonUtil.GetValue(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "file_size"))
                {
                    info.file_size = JsonUtil.GetValueLong(reader);
                }
            }
        }        

        RemoveUnusedLocalFiles();

        fileList_.Sort(SortByFileSize);

        ExcuteDownload();
    }

    int SortByFileSize(sVersionInfo a_, sVersionInfo b_)
    {
        sVersionInfo a = a_;
        sVersionInfo b = b_;

        if (a.file_size < b.file_size)
        {
            return -1;
        }
        else if (a.file_size > b.file_size)
        {
            return 1;
        }

        return 0;
    }

    void RemoveUnusedLocalFiles()
    {
        try
        {
            string dir = AssetBundleMgr.GetBundleLocalPath();
            if (!Directory.Exists(dir))
            {
                return;
            }

            string[] allLocalFiles = Directory.GetFiles(dir);
            for (int i = 0; i < allLocalFiles.Length; i++)
            {
                string fileName = Path.GetFileName(allLocalFiles[i]);

                bool isExist = false;
                for (int j = 0; j < fileList_.Count; j++)
                {
                    if (fileList_[j].file.Contains(fileName))
                    {
                        isExist = true;
                        break;
                    }
                }

                if (!isExist)
                {
                    File.Delete(allLocalFiles[i]);
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex);
            Plugins.thirdparty.CrittercismLogHandledException(ex);
        }
    }

    void ExcuteDownload()
    {
        Download();
    }

    void onLangDownloadPatchList(string text)
    {
        string subdir = LocalizationModule.GetLanguageCode() + "/";
        string dir = AssetBundleMgr.GetBundleLocalPath() + subdir;


        string textsubdir = "text/localization/";
        string textdir = AssetBundleMgr.GetBundleLocalPath() + textsubdir;

        if (Directory.Exists(dir) == false)
        {
            if (CreateDirectory(dir) == false)
            {
                return;
            }
        }

        if (Directory.Exists(textdir) == false)
        {
            if (CreateDirectory(textdir) == false)
            {
                return;
            }
        }

        sVersionInfo info = new sVersionInfo();
        JsonReader reader = new JsonReader(text);
        while (reader.Read())
        {
            if (JsonUtil.IsObjectStartToken(reader))
            {
                continue;
            }
            else if (JsonUtil.IsObjectEndToken(reader))
            {
                info.subdir = subdir;
                info.isExist = AssetBundleMgr.IsExist(info.subdir + info.file, info.hash, info.simple_hash, info.file_size);
                fileList_.Add(info);
            }
            else if (JsonUtil.IsPropertyName(reader, "file"))
            {
                info.file = JsonUtil.GetValue(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "hash"))
            {
                info.hash = JsonUtil.GetValue(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "simple_hash"))
            {
                info.simple_hash = JsonUtil.GetValue(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "file_size"))
            {
                info.file_size = JsonUtil.GetValueLong(reader);
            }
        }

        ExcuteDownload();
    }

    #region new: patch

    private void Download()
    {
        totalCount_ = 0;
        foreach (var item in fileList_)
        {
            if (item.isExist == false)
            {
                ++totalCount_;
            }
        }
        isDownloadAll_ = CheckDownloadAll();
        if (isDownloadAll_)
        {
            totalCount_ = 1;

            sVersionInfo info = new sVersionInfo();
            info.file = "all.zip";
            fileList_.Insert(0, info);
        }
        else
        {
            DeleteAllZipFile();
        }

        if (totalCount_ > 0)
        {
            eventListener_.SendMessage("OnPatchStarted", totalCount_);
            DownloadNextFile();
        }
        else
        {
            Load();
        }
    }

    IEnumerator WaitPatchProcess()
    {
        downloader = new PatchDownloader(AssetBundleMgr.GetBundleLocalPath(),
                                              GetBundlePath());
        patchThread = new Thread(downloader.Do);
        downloader.SetFileList(fileList_);

        Debug.Log("[ProgressUI] show WaitPatchProcess");
        ProgressUI.instance.Show();
        patchThread.Start();

        yield return null;

        string showText = string.Empty;

        eventListener_.SendMessage("OnPatchStarted", 1);

        while (downloader.isRunning)
        {            
            switch (downloader.phase)
            {
                case PatchDownloader.PHASE.ReadyPatch:
                    break;
                case PatchDownloader.PHASE.StartPatch:
                    break;
                case PatchDownloader.PHASE.DownloadPatch:
                    break;
                case PatchDownloader.PHASE.ParseHeader:
                    break;
                case PatchDownloader.PHASE.Download:
                    showText = string.Format(Localization.LocalizeStatic("PATCH8"),
                        string.Format("{0:#0.00}", downloader.progress * 100),
                        downloader.curCount,
                        downloader.totalCount);
                    eventListener_.SendMessage("OnPatchDownloadProgress", showText);
                    break;
                case PatchDownloader.PHASE.Unzip:

                    showText = Localization.LocalizeStatic("PATCH6");
                    eventListener_.SendMessage("OnPatchDownloadProgress", showText);
                    break;
                case PatchDownloader.PHASE.EndedDownload:
                    showText = string.Empty;
                    eventListener_.SendMessage("OnPatchDownloadEnded", showText);
                    break;
            }
            yield return null;
        }

        patchThread.Join();
        patchThread = null;

        eventListener_.SendMessage("OnClearText");
        Debug.Log("[ProgressUI] hide WaitPatchProcess()");
        ProgressUI.instance.Hide();

        if (downloader.isFailed)
        {
            // zip 파일 받기 실패

            if (downloader.errorCode == 2)
            {
                // 왜 앱데이터 폴더에 경로를 만들지 못했을까?

                PopupUI.instance.ShowOk(Localization.LocalizeStatic("PATCH7"), gameObject, "Quit");
            }
            else
            {
                PopupUI.instance.ShowOkCancel(Localization.LocalizeStatic("PATCH4"),
                    gameObject, "OnRetry", "LoadTitle");
            }
        }
        else
        {
            if (CheckDownloadedFiles() > 0)
            {
                // all unzip 실패 - 다운 크기가 커서ㅔ 패치 다운 중간에 앱이 종료된 경우
                downloader.Dispose();
                downloader = null;
                StartCoroutine(WaitPatchProcess());
                yield break;
            }
            else
            {
                // 로딩
                Load();
            }
        }
        downloader.Dispose();
        downloader = null;
    }

    void OnRetry()
    {
        if (CheckDownloadedFiles() > 0)
        {
            StartCoroutine(WaitPatchProcess());
        }
        else
        {
            // 로딩
            Load();
        }
    }

    void DeleteAllZipFile()
    {
        string path = AssetBundleMgr.GetBundleLocalPath() + "all.zip";
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    bool CheckDownloadAll()
    {
        return false;        
    }

    int CheckDownloadedFiles()
    {
        int totalCount = 0;
        for (int i = 0; i < fileList_.Count; ++i)
        {
            sVersionInfo info = fileList_[i];
            info.isExist = AssetBundleMgr.IsExist(info.subdir + info.file,
                                                       info.hash, info.simple_hash, info.file_size);
            if (info.isExist == false)
            {
                ++totalCount;
            }

            fileList_[i] = info;
        }

        return totalCount;
    }

    void Load()
    {
        DeleteZipFiles();

        eventListener_.SendMessage("OnPatchStarted", this.fileList_.Count);

        Debug.Log("[ProgressUI] show PatchSystem::Load");
        ProgressUI.instance.Show();
        curCount_ = 0;
        totalCount_ = fileList_.Count;
        LoadNextFile();
    }

    void DownloadNextFile()
    {
        string filename = null;
        string subdir = null;

        foreach (var item in fileList_)
        {
            if (item.isExist == false)
            {
                filename = GetBundlePath() + item.subdir + item.hash + ".zip";
                subdir = item.subdir;
                break;
            }
        }

        if (filename == null)
        {
            // load next file
            Load();
        }
        else
        {
            if (this.isDownloadAll_)
            {
                curCount_ = 1;
            }
            else
            {
                int remainCount = 0;
                for (int i = 0; i < fileList_.Count; ++i)
                {
                    if (fileList_[i].isExist == false)
                    {
                        ++remainCount;
                    }
                }
                curCount_ = totalCount_ - remainCount + 1;
            }
            eventListener_.SendMessage("OnPatchDownloadStarted", curCount_);

            AssetBundleMgr.Instance.DownloadBundle(filename, subdir,
                gameObject, "onAssetBundleDownloaded");
        }
    }

    void onAssetBundleDownloaded(string error)
    {
        if (string.IsNullOrEmpty(error))
        {
            eventListener_.SendMessage("OnPatchDownloadEnded", curCount_);

            if (this.isDownloadAll_)
            {
                this.isDownloadAll_ = false;
                fileList_.RemoveAt(0);

                CheckDownloadedFiles();
                Download();
            }
            else
            {
                for (int i = 0; i < fileList_.Count; ++i)
                {
                    if (fileList_[i].isExist == false)
                    {
                        sVersionInfo info = fileList_[i];
                        info.isExist = AssetBundleMgr.IsExist(info.subdir + info.file,
                            info.hash, info.simple_hash, info.file_size);
                        fileList_[i] = info;
                        if (info.isExist == false)
                        {
                            // 받은 파일이 해시나 크기와 맞지 않음: 같은 파일을 끝없이 다시 받지 않고 재시도를 묻는다.
                            eventListener_.SendMessage("OnPatchDownloadFailed", "1");
                            return;
                        }
                        break;
                    }
                }

                DownloadNextFile();
            }
        }
        else
        {
            eventListener_.SendMessage("OnPatchDownloadFailed", error);
        }
    }

    void onPatchDownloadProgress(float progress)
    {
        eventListener_.SendMessage("OnPatchDownloadProgress", progress);
    }

    #endregion

    #region load bundle

    void LoadNextFile()
    {
        if (fileList_.Count == 0)
        {
            eventListener_.SendMessage("OnPatchEnded");

            Debug.Log("[ProgressUI] hide LoadNextFile()");
            ProgressUI.instance.Hide();

            System.GC.Collect(0, System.GCCollectionMode.Forced);
            System.GC.WaitForPendingFinalizers();
        }
        else
        {
            AssetBundleMgr.Instance.LoadBundle(fileList_[0].subdir + fileList_[0].file,
                gameObject, "onAssetBundleLoaded");
        }
    }

    void onAssetBundleLoaded(string error)
    {
        curCount_ += 1;
        eventListener_.SendMessage("OnPatchLoadProgress", (float)curCount_);

        fileList_.RemoveAt(0);

        LoadNextFile();
    }

    #endregion

    #endregion

    void OnDestroy()
    {
        if (patchThread != null)
        {
            patchThread.Abort();
            patchThread = null;
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (downloader != null)
        {
            downloader.isPause = pause;
        }
    }

    public static string GetUpdateListFileName()
    {
        return "updatelist.txt";
    }

    private void DeleteZipFiles()
    {
        string path = AssetBundleMgr.GetBundleLocalPath();
        DirectoryInfo info = new DirectoryInfo(path);
        FileInfo[] files = info.GetFiles("*.zip");
        foreach (var tmp in files)
        {
            try
            {
                tmp.Delete();
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex);
                Plugins.thirdparty.CrittercismLogHandledException(ex);
            }
        }
    }
}
