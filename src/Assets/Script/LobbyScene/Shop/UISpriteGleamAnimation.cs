/*
 * Plays a gleam on a UISprite. On enable it gathers the atlas sprites whose names start with the
 * prefix, sorted by name, and Update steps through them at mFPS. With mAutoActive, the sprite
 * hides after the last frame and pauses for mNextDelay seconds, then shows again from the first
 * frame; without it, playback just wraps around. Frames advance only in play mode.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(UISprite))]
public class UISpriteGleamAnimation : MonoBehaviour
{
	[SerializeField] float mNextDelay = 1f;
	[SerializeField] int mFPS = 30;
	[SerializeField] string mPrefix = "";
	[SerializeField] bool mLoop = true;
	[SerializeField] bool mAutoActive = true;
	
	UISprite mSprite;
	List<string> mSpriteNames = new List<string>();
	float mDelta = 0f;
	float mDelayTime = 0f;
	int mIndex = 0;
	bool mActive = true;
	
	public int frames { get { return mSpriteNames.Count; } }
	public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
	/// <summary>
	/// The list is cleared before rebuilding because RebuildSpriteList keeps a non-empty list as
	/// is.
	/// </summary>
	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; mSpriteNames.Clear(); RebuildSpriteList(); } } }
	public bool loop { get { return mLoop; } set { mLoop = value; } }
	public bool isPlaying { get { return mActive; } }
	
	/// <summary>
	/// Advance the sprite animation process.
	/// </summary>
	
	void Update ()
	{
		if (mActive && mSpriteNames.Count > 1 && Application.isPlaying && mFPS > 0)
    	{
			mDelta += Time.deltaTime;
        	// At 30 FPS the rate is about 0.033 s. Any leftover beyond one frame carries into
        	// mDelta, so slow frames advance only one sprite per Update.
        	float rate = 1f / mFPS;
 
        	if (rate < mDelta) 
			{
            	mDelta = (rate > 0f) ? mDelta - rate : 0f;
 
	            if (++mIndex >= mSpriteNames.Count)
	            {
	                mIndex = 0;
					// With mAutoActive, wrapping hides the sprite and hands over to the delay
					// branch below.
					mActive = !mAutoActive;
					mSprite.enabled = !mAutoActive;

	                // Frame 0 is set even while hidden, so the sprite reappears on the first
	                // frame.
	                mSprite.spriteName = mSpriteNames[mIndex];
	            }
 
	          	if (mActive) 
				{
					mSprite.spriteName = mSpriteNames[mIndex];
					}
				}
        }
    	else if (!mActive && mSpriteNames.Count > 1 && Application.isPlaying && mFPS > 0)
    	{	
			// The delay counts only while paused and resets once playback resumes.
			mDelayTime += Time.deltaTime;
			if (mNextDelay < mDelayTime)
			{
				mDelayTime = 0f;
				mActive = true;
				mSprite.enabled = true;
		}
	}
	}
	
	/// <summary>
	/// Rebuild the sprite list first thing.
	/// </summary>
	
	void RebuildSpriteList ()
	{
		// A cached list is kept; namePrefix empties it first to force a rescan.
		if (mSpriteNames.Count > 0) return;
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		
		if (mSprite != null && mSprite.atlas != null)
		{
			List<UIAtlas.Sprite> sprites = mSprite.atlas.spriteList;

			for (int i = 0, imax = sprites.Count; i < imax; ++i)
			{
				UIAtlas.Sprite sprite = sprites[i];

				// An empty prefix takes every sprite in the atlas.
				if (string.IsNullOrEmpty(mPrefix) || sprite.name.StartsWith(mPrefix))
				{
					mSpriteNames.Add(sprite.name);
				}
			}
			// Sorting by name sets the frame order, so names need matching zero-padded numbers.
			mSpriteNames.Sort();
		}
	}
	
	/// <summary>
	/// Restarts at frame 0 and clears the pause timer; mDelta keeps its value.
	/// </summary>
	public void Reset ()
	{
		mActive = true;
		mIndex = 0;
		mDelayTime = 0f;

		if (mSprite != null && mSpriteNames.Count > 0)
		{
			mSprite.spriteName = mSpriteNames[mIndex];
		}
	}

	void OnEnable ()
	{
		RebuildSpriteList();
		Reset();
	}
}
