/*
 * Starts the app on the logo scene by installing security and audio, setting 60 fps, applying
 * graphics and options, and installing plugin callbacks once. It then plays a sprite sequence
 * whose frame lengths come from timeTable_ in milliseconds. At the end it loops, or loads the
 * "title" scene when bLoop is off.
 */
using UnityEngine;
using System.Collections;

public class LogoMain : MonoBehaviour 
{
	public UISprite sprite;
	public bool bLoop;
	
	public float[]  timeTable_;
	private float elapsedTime_ = 0;
	private int prevSprite_ = 2;
	private float maxTime = 0;
	
	public AudioClip bgmSource;
	
	void Awake()
	{
		Plugins.security.Install();
		AudioManager.Install();
		
		Application.targetFrameRate = 60;
	}
	
	IEnumerator Start()
	{
		ConfigUI.initGraphicSetting();
		ConfigUI.ResetOptions();
		
		if (!PluginsCallback.IsCreated() )
		{
			PluginsCallback.instance.Install();
		}
		
		Input.multiTouchEnabled = false;
		
		// Total length of the sequence in milliseconds.
		for(int i = 0; i<timeTable_.Length; i++)
			maxTime += timeTable_[i];
		
		yield return new WaitForSeconds(1.0f);
		
		// Background music starts only when ConfigUI.bgm is 0.
		if(ConfigUI.bgm == 0)
			AudioManager.PlayBGM(bgmSource, false);
		
		while (true)
		{
			elapsedTime_ += Time.deltaTime * 1000.0f;
			float time = 0;
			// Shows the first frame whose cumulative end is past the elapsed time. With a table of
			// {500, 1000}, 700 ms gives ends of 500 and 1500, so frame "CI_1" is shown.
			for(int i = 0; i<timeTable_.Length; i++)
			{
				time += timeTable_[i];
				if( elapsedTime_ < time )
				{
					if(prevSprite_ != i + 2)
					{
						sprite.spriteName = "CI_" + i;
					}
					break;
				}
			}
			
			if( bLoop && elapsedTime_ >= maxTime )
			{
				elapsedTime_ = 0;
			}
			else if( !bLoop && elapsedTime_ >= maxTime )
			{
				LoadLevel();
				yield break;
			}
			// 0.001 s is shorter than a frame, so in practice this waits about one frame.
			yield return new WaitForSeconds(0.001f);
		}
	}
	
	void LoadLevel()
	{
		Application.LoadLevel("title");
	}
}
