/*
 * A base class for loading panels. It finds the camera among its parents and sizes the progress
 * sprite as a fraction of its authored x scale. It also exposes SetTexture for subclasses to
 * override. LoadingMain sets defaultWidth and NextLevelName before it activates the panel, so
 * Awake sees those values.
 */
using UnityEngine;

public class LoadingPanelBase : MonoBehaviour
{
    protected Camera camera_;
    public UISprite textSprite_Waiting;
    public UISprite progressive;
    public GameObject progressiveObject;
    private Vector3 progressiveScale;
    protected float remainTime_;
    /// <summary>
    /// This initial bar fraction is applied in Awake. LoadingMain sets it to 1 for levels whose
    /// name lacks "sceneBase".
    /// </summary>
    private float defaultWidth_ = 0.0001f;
    protected string _nextLevelName = string.Empty;

    public float defaultWidth
    {
        set { defaultWidth_ = value; }
    }

    public string NextLevelName
    {
        set { _nextLevelName = value; }
    }

    private void Awake()
    {
        camera_ = NGUITools.FindInParents<Camera>(gameObject);
        if (progressive != null)
        {
            // The authored scale is treated as 100% of the bar.
            progressiveScale = progressive.transform.localScale;
            SetLoadingProgress(defaultWidth_);
        }
    }

    public void ShowProgressive(bool bShow)
    {
        if (progressiveObject == null)
        {
            return;
        }
        progressiveObject.SetActive(bShow);
    }

    public void SetLoadingProgress(float percent)
    {
        if (progressive == null)
        {
            return;
        }
        // Only x scales. For example, an authored x of 400 and a percent of 0.25 give 100.
        float width = percent * progressiveScale.x;
        progressive.transform.localScale = new Vector3(width, progressiveScale.y, progressiveScale.z);
    }

    public virtual void SetTexture(Texture texture)
    {
    }
}
