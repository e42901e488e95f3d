/*
 * Parses the story JSON into localized strings keyed by id and reads the slide count, then runs a
 * coroutine that shows numbered textures from Resources in a loop. Each slide stays up for five
 * one-second ticks. After one full pass, the round is marked finished, and if patching has also
 * finished, the title screen is told. Closing stops the loop and either ends the patch flow or
 * only closes this UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class StorySlideUI : MonoBehaviour
{
    public UITexture patchTexture;
    public UIButton closeButton;
    public TextAsset storyText;
    
    private Hashtable storyData = new Hashtable();

    private int time;
    private int maxStory;
    private int step;

    private float delayStep = 1f;

    public TitleMain title;
    public bool oneRoundFinished;
        
    void OnDestroy()
    {
        // The coroutine was started by name, so it must be stopped by the same name.
        StopCoroutine("LoadStory");
        title = null;
    }

    
    void OnEnable()
    {
        closeButton.gameObject.SetActive(false);
        // Parsing must come before the coroutine starts, because the loop needs maxStory.
        LoadPatchStoryData();
        ReadyPatchStroy();
    }

    void ReadyPatchStroy()
    {
        SetOneRoundFinish(false);
        StartCoroutine("LoadStory");
    }

    IEnumerator LoadStory()
    {
        step = 0;
        while (true)
        {
            // Steps run from 0 to maxStory-1 and load textures 1 to maxStory. If "max" was
            // missing, maxStory is 0, so every tick counts as a finished round and only texture 1
            // shows.
            if (step >= maxStory)
            {
                SetOneRoundFinish(true);
                step = 0;
            }

            // After a swap, time is set to 0 and then incremented, so the next swap comes when
            // time reaches 5. That is five seconds when delayStep is 1.
            if (time == 0 || time % 5 == 0)
            {
                if( oneRoundFinished && PatchSystem.Instance.IsFinishPatch() )
                {
                    title.OnPatchEnded();
                }
                CommonUtil.SetTexture(patchTexture, LoadTexture((step + 1).ToString()));
                CommonUtil.ResizingBackgroundForTexture(patchTexture, 128, 96);
                time = 0;
                step++;
            }
            ++time;
            yield return new WaitForSeconds(delayStep);
        }
    }

    void SetOneRoundFinish(bool o)
    {
        oneRoundFinished = o;
    }

    void ClickNext()
    {
        // Resetting time makes the next tick swap slides at once.
        time = 0;
    }

    void OnClose()
    {
        oneRoundFinished = true;
        StopCoroutine("LoadStory");
        if( PatchSystem.Instance.IsFinishPatch() )
        {
            title.OnPatchEnded();
        }
        else
        {
            title.CloseStorySlideUI();
        }
    }

    Texture LoadTexture(string filename)
    {
        string fpath = "ui/title/story/0-in-" + filename;
        return Resources.Load(fpath, typeof(Texture)) as Texture;
    }

    private void LoadPatchStoryData()
    {
        int id = 0;
        string story = string.Empty;

        storyData.Clear();
        JsonReader reader = new JsonReader(storyText.text);
        while (reader.Read())
        {
            if (!JsonUtil.IsPropertyToken(reader))
            {
                if (JsonUtil.IsObjectEndToken(reader))
                {
                    // An object is stored only if it had a story; id is then reset for the next
                    // object. Hashtable.Add throws on a duplicate id.
                    if (!string.IsNullOrEmpty(story))
                    {
                        storyData.Add(id, story);
                        id = 0;
                        story = string.Empty;
                    }
                }
            }
            else if (JsonUtil.IsPropertyName(reader, "id"))
            {
                id = JsonUtil.GetValueInt(reader);
            }
            else if (JsonUtil.IsPropertyName(reader, "story"))
            {
                story = Localization.Localize(JsonUtil.GetValue(reader));
            }
            else if (JsonUtil.IsPropertyName(reader, "max"))
            {
                maxStory = JsonUtil.GetValueInt(reader);
            }
        }
    }
}
