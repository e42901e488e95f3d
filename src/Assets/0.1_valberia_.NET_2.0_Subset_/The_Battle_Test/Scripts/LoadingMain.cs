/*
 * Drives the loading screen between scenes. LoadLevel additively loads the "loading" scene and
 * remembers the target level. In that scene, Awake registers the static instance, hides every
 * panel and appends stage story data from loadingImage.txt. Start then picks one of two paths. On
 * the story path, the story panel enables, calls SetStageImage, and the SetStoryTexture coroutine
 * loads the level and steps through story images. Otherwise, the character panel is shown after an
 * async load. Outside code reports progress through SetLoadingProgress and calls
 * OnLoadLevelComplete, which tears the screen down only once no story is showing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingMain : MonoBehaviour
{
    /// <summary>
    /// One row of loadingImage.txt: the stage index, whether the row applies when the next level
    /// name contains "sceneBase", and how many story images it has.
    /// </summary>
    private class ImageData
    {
        public int stage;
        public bool when_enter;
        public int max;
    }

    private enum ModeId
    {
        Boss = 10,
        PVP_Newbie = 11,
        PVP = 12,
        Survival = 13,
    }

    /// <summary>
    /// These values index _loadingPanels, so the inspector array must hold the Character panel at 0
    /// and the Story panel at 2.
    /// </summary>
    private enum LoadingPanelIndex
    {
        Character = 0,
        Tip = 1,
        Story = 2,
    }

    /// <summary>
    /// The poll interval in seconds of the SetStoryTexture loop.
    /// </summary>
    private const float delayTime = 0.5f;
    private static LoadingMain instance_;
    private static string nextLevelName_;
    /// <summary>
    /// The table is static and shared across loading-scene instances. LoadImageData appends to it
    /// on each Awake, and GetStageImageData returns the first row that matches.
    /// </summary>
    private static List<ImageData> stageImageTable_ = new List<ImageData>();
    private bool showStory;
    private int storyTextureIndex;
    /// <summary>
    /// The seconds since the last story image was shown. Start and ClickNext set it to
    /// storyDelayTime so the next check advances immediately.
    /// </summary>
    private float storyElapsedTime;
    private ImageData _StoryData;
    public LoadingPanelBase[] _loadingPanels;
    private LoadingPanelBase selectedPanel;
    public float storyDelayTime = 5f;

    public static void LoadLevel(string levelName)
    {
        BattleLogManager.LogClear();
        ChatUI.ShowPreview(false);
        Application.LoadLevelAdditive("loading");
        // Unity performs this non-async load later rather than inside the call, so nextLevelName_
        // is set before the loading scene's Start reads it.
        nextLevelName_ = levelName;
    }

    public static bool OnLoadLevelComplete()
    {
        // With no loading screen present there is nothing to tear down, so the load counts as
        // complete.
        if (null == instance_)
        {
            return true;
        }
        if (instance_.showStory)
        {
            // While a story is still playing, the caller gets false and the screen stays up.
            // SetStoryTexture clears showStory when the story ends.
            return false;
        }

        Destroy(instance_.gameObject);
        instance_ = null;

        // The chat preview hidden in LoadLevel comes back only in the main lobby, the dungeon
        // lobby or in game.
        if (LobbySceneBase.IsCurrentScene(LobbyScene.Main) || LobbySceneBase.IsCurrentScene(LobbyScene.Dungeon) || CommonUtil.IsInGame())
        {
            ChatUI.ShowPreview(true);
        }
        return true;
    }

    public static bool IsLoading()
    {
        if (null == instance_)
        {
            return false;
        }
        // This reflects the instance's active state, which Show toggles.
        return instance_.gameObject.activeSelf;
    }

    private void Awake()
    {
        instance_ = this;
        foreach (LoadingPanelBase panel in _loadingPanels)
        {
            // All panels are hidden first so that only the one Start selects becomes visible.
            panel.gameObject.SetActive(false);
        }
        LoadImageData();
    }

    private void OnDestroy()
    {
        // Clearing instance_ makes IsLoading and OnLoadLevelComplete treat the screen as gone. The
        // cleanup frees assets left over from loading and restores the frame rate that Start
        // changed.
        instance_ = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect(0, System.GCCollectionMode.Forced);
        System.GC.WaitForPendingFinalizers();
        ConfigUI.ResetFrameRate();
    }

    private IEnumerator Start()
    {
        // The -1 value is Unity's default target frame rate, which is used during loading.
        // OnDestroy restores the configured rate through ConfigUI.
        Application.targetFrameRate = -1;
        Resources.UnloadUnusedAssets();
        System.GC.Collect(0, System.GCCollectionMode.Forced);
        System.GC.WaitForPendingFinalizers();

        if (IsVisibleStory())
        {
            // The story path does not load the level here. SetStoryTexture loads it after the
            // story panel enables.
            showStory = true;
            storyTextureIndex = 0;
            storyElapsedTime = storyDelayTime;
            selectedPanel = _loadingPanels[(int)LoadingPanelIndex.Story];
            // Storing the stage makes IsVisibleStory reject this stage and any lower one next
            // time. Stage 0 is the exception, because it always passes.
            PlayerPrefs.SetInt("STORY_IDX", SharedData.stageIndex);
            PlayerPrefs.Save();
            yield return null;
        }
        else
        {
            FontSwitchController.ClearSwitchedFont();
            selectedPanel = _loadingPanels[(int)LoadingPanelIndex.Character];
            if (!nextLevelName_.Contains("sceneBase"))
            {
                // This is set before the panel is activated below, so the panel's Awake uses full
                // width instead of the near-zero default. The effect applies to levels whose name
                // lacks "sceneBase".
                selectedPanel.defaultWidth = 1f;
            }

            ThreadPriority origPriority = Application.backgroundLoadingPriority;
            // Background loading priority is raised only for this load and restored one frame
            // after it finishes.
            Application.backgroundLoadingPriority = ThreadPriority.High;
            AsyncOperation loadOperation = LevelLoaderUtil.LoadLevelAdditiveAsync(nextLevelName_, gameObject);
            while (!loadOperation.isDone)
            {
                Debug.Log(loadOperation.progress);
                yield return null;
            }
            yield return null;
            Application.backgroundLoadingPriority = origPriority;
        }

        // Both paths end here. The story panel is enabled after one frame, while the character
        // panel appears only once the level has fully loaded.
        selectedPanel.NextLevelName = nextLevelName_;
        selectedPanel.gameObject.SetActive(true);
    }

    private void Update()
    {
        if (showStory)
        {
            storyElapsedTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Stage 0 always shows its story. Modes other than Normal and Hell never do, and neither does
    /// a stage at or below STORY_IDX. Otherwise a matching row decides. Example: with myData.stage
    /// 5, entering stage 6 into a "sceneBase" level with a when_enter row returns true. A row
    /// without when_enter needs the stage to equal 5.
    /// </summary>
    private bool IsVisibleStory()
    {
        if (SharedData.stageIndex == 0)
        {
            return true;
        }
        if (SharedData.GetGameMode() != GameMode.Normal && SharedData.GetGameMode() != GameMode.Hell)
        {
            return false;
        }

        int lastStoryIndex = PlayerPrefs.GetInt("STORY_IDX");
        if (lastStoryIndex >= SharedData.stageIndex)
        {
            return false;
        }

        ImageData data = GetStageImageData();
        if (data != null)
        {
            if ((data.when_enter && SharedData.stageIndex > FriendManager.myData.stage) ||
                (!data.when_enter && SharedData.stageIndex == FriendManager.myData.stage))
            {
                return true;
            }
        }
        return false;
    }

    private ImageData GetStageImageData()
    {
        int stage = SharedData.stageIndex;
        // Next levels whose name contains "sceneBase" select rows with when_enter true; all other
        // levels select rows with when_enter false.
        bool whenEnter = nextLevelName_.Contains("sceneBase");

        for (int i = 0; i < stageImageTable_.Count; i++)
        {
            ImageData data = stageImageTable_[i];
            if (data.stage == stage && data.when_enter == whenEnter)
            {
                return data;
            }
        }
        return null;
    }

    private Texture GetStoryImage(string filename)
    {
        return LoadTexture("downloadUI/story/" + filename + ".png");
    }

    public static Texture GetRandomImage()
    {
        // Integer Random.Range excludes its maximum, so tips 2 through 9 are picked.
        int index = Random.Range(2, 10);
        return LoadTexture("loading/LoadingTip_" + index + ".png");
    }

    public static Texture LoadTexture(string filename)
    {
        Debug.Log("Loading Image:" + filename);
        // The ui_loading bundle is loaded around the asset load and then unloaded, while the
        // loaded texture itself is returned.
        AssetBundleInfo bundle = SingletonMono<AssetBundleMgr>.Instance.LoadAssetBundle("ui_loading");
        Texture texture = AssetBundleLoader.Load(filename, typeof(Texture)) as Texture;
        if (bundle != null)
        {
            bundle.Unload();
        }
        return texture;
    }

    /// <summary>
    /// This parses a flat list of objects. Each object start creates a row, each object end appends
    /// it, and only stage, when_enter and max are read. For example,
    /// {"stage":3,"when_enter":true,"max":2} becomes one row. A missing file leaves the table
    /// unchanged.
    /// </summary>
    private static void LoadImageData()
    {
        TextAsset textAsset = AssetBundleLoader.Load("text/data/loadingImage.txt", typeof(TextAsset)) as TextAsset;
        if (null == textAsset)
        {
            return;
        }

        LitJson.JsonReader reader = new LitJson.JsonReader(textAsset.text);
        ImageData data = null;
        while (reader.Read())
        {
            if (JsonUtil.IsObjectStartToken(reader))
            {
                data = new ImageData();
            }
            else if (JsonUtil.IsObjectEndToken(reader))
            {
                stageImageTable_.Add(data);
            }
            else if (JsonUtil.IsPropertyToken(reader))
            {
                if (JsonUtil.IsPropertyName(reader, "stage"))
                {
                    data.stage = JsonUtil.GetValueInt(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "when_enter"))
                {
                    data.when_enter = JsonUtil.GetValueBoolean(reader);
                }
                else if (JsonUtil.IsPropertyName(reader, "max"))
                {
                    data.max = JsonUtil.GetValueInt(reader);
                }
            }
        }
    }

    public static void SetLoadingProgress(float percent)
    {
        // Calls made before the loading scene or its panel exist are ignored.
        if (null == instance_)
        {
            return;
        }
        if (null == instance_.selectedPanel)
        {
            return;
        }

        instance_.selectedPanel.SetLoadingProgress(percent);
        // During a story, each progress report can also advance the story image once the delay has
        // passed.
        if (instance_.showStory)
        {
            instance_.CheckStoryTexture();
        }
    }

    public static void SetStageImage()
    {
        // This is called from LoadingPanelStory.OnEnable and dereferences instance_, so it
        // requires a live loading screen.
        instance_.StartStoryTexture();
    }

    private void StartStoryTexture()
    {
        StartCoroutine("SetStoryTexture");
    }

    private void CheckStoryTexture()
    {
        // Example: for stage 3 with when_enter true and the index moving to 1, the name is
        // "3-in-1". That loads downloadUI/story/3-in-1.png and the text key STORY_3-IN-1.
        if (storyElapsedTime >= storyDelayTime)
        {
            if (_StoryData == null || selectedPanel == null)
            {
                return;
            }
            if (storyTextureIndex >= _StoryData.max)
            {
                return;
            }

            // The timer is reset before advancing, so each image stays for a full storyDelayTime
            // unless ClickNext cuts it short.
            storyElapsedTime = 0f;
            storyTextureIndex++;

            string imageName = _StoryData.stage.ToString();
            imageName += _StoryData.when_enter ? "-in-" : "-out-";
            imageName += storyTextureIndex.ToString();

            selectedPanel.SetTexture(GetStoryImage(imageName));
            selectedPanel.SendMessage("SetText", LocalizationModule.Get(string.Format("STORY_{0}", imageName.ToUpper())));
            Debug.Log("CheckStoryTexture " + storyTextureIndex + " " + imageName);
        }
    }

    /// <summary>
    /// This starts a non-async additive load of the next level and finds the stage row. It then
    /// checks every 0.5 s whether to show the next image. Both this loop and SetLoadingProgress
    /// call CheckStoryTexture.
    /// </summary>
    private IEnumerator SetStoryTexture()
    {
        LoadingPanelBase storyPanelBase = _loadingPanels[(int)LoadingPanelIndex.Story];
        LevelLoaderUtil.LoadLevelAdditive(nextLevelName_, gameObject);
        _StoryData = GetStageImageData();

        if (_StoryData != null && _StoryData.when_enter)
        {
            storyPanelBase.ShowProgressive(true);
            // Background music for stage 0 plays only when ConfigUI.bgm is 0 and the story panel
            // is a LoadingPanelStory with a clip assigned.
            if (ConfigUI.bgm == 0 && _StoryData.stage == 0 && storyPanelBase is LoadingPanelStory)
            {
                LoadingPanelStory storyPanel = storyPanelBase as LoadingPanelStory;
                if (storyPanel.bgmSource != null)
                {
                    AudioManager.PlayBGM(storyPanel.bgmSource, true);
                }
            }
        }

        while (true)
        {
            // The loop ends when there is no row, or when the last image has been shown and its
            // delay has elapsed. Clearing showStory then lets OnLoadLevelComplete tear the screen
            // down. Example: with max 2 and a 5 s delay, image 1 shows at once, image 2 after
            // about 5 s, and the loop exits about 5 s later.
            if (_StoryData == null || (storyTextureIndex >= _StoryData.max && storyElapsedTime >= storyDelayTime))
            {
                showStory = false;
                break;
            }
            CheckStoryTexture();
            yield return new WaitForSeconds(delayTime);
        }
    }

    public void Show(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void AttachTo(Transform tm)
    {
        transform.parent = tm;
    }

    private void ClickNext()
    {
        // Setting the timer to the delay skips the rest of the current image's wait.
        storyElapsedTime = storyDelayTime;
    }
}
