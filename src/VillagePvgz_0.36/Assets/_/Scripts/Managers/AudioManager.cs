/*
 * Plays sound effects and one background music track through a singleton with static entry points.
 * Install must run first: it creates a child "BGM Player" whose AudioSource carries all music, and
 * gives the manager object its own AudioSource. Effect volume lives in NGUITools.soundVolume,
 * which the AudioSource-based PlaySFX overloads test before playing, while music volume is pushed
 * onto the BGM source. Named effects go through AudioClipCache, and delayed or next-frame effects
 * run as coroutines on the instance.
 */
using UnityEngine;

[RequireComponent(typeof(AudioListener))]
public class AudioManager : SingletonMono<AudioManager>
{
	private static float sfxVolume_;
	
	/// <summary>
	/// Stays 0 until the bgmVolume setter runs; PlayBGM copies it onto the source only when it
	/// switches clips.
	/// </summary>
	private static float bgmVolume_;
	
	private AudioSource bgmSource;
	
	/// <summary>
	/// Name and clip of the most recent immediate PlaySFX(string) call, so repeating the same name
	/// skips the cache lookup.
	/// </summary>
	private static string lastSfxName_ = string.Empty;
	
	private static AudioClip lastSfxClip_;

	public static void Install()
	{
		// Returns early once the BGM source exists, so repeated calls create nothing new.
		if (SingletonMono<AudioManager>.Instance.bgmSource != null) {
			return;
		}
		
		// BGM
		var bgmPlayer = new GameObject("BGM Player", new[] { typeof(AudioSource) });
		var bgmTrans = bgmPlayer.transform;
		bgmTrans.parent = SingletonMono<AudioManager>.Instance.gameObject.transform;
		bgmTrans.localPosition = Vector3.zero;
		bgmTrans.localRotation = Quaternion.identity;
		bgmTrans.localScale = Vector3.one;
		SingletonMono<AudioManager>.Instance.bgmSource = bgmPlayer.GetComponent<AudioSource>();
		
		// 効果音
		if (SingletonMono<AudioManager>.Instance.gameObject.audio == null) {
			SingletonMono<AudioManager>.Instance.gameObject.AddComponent<AudioSource>();
		}
	}

	public static float sfxVolume
	{
		get { return sfxVolume_; }
		set { 
			sfxVolume_ = value;
			NGUITools.soundVolume = value;
		}
	}

	public static float bgmVolume
	{
		get { return bgmVolume_; }
		set { 
			bgmVolume_ = value;
			var idleBgmSource = SingletonMono<AudioManager>.Instance.bgmSource;
			if (null != idleBgmSource) {
				idleBgmSource.volume = value;
			}
		}
	}

	// AudioClipを指定してSFXを再生
	public static void PlaySFX(AudioSource audioSource, AudioClip audioClip)
	{
		if (null == audioSource) {
			return;
		}
		
		if (null == audioClip) {
			return;
		}
		
		if (NGUITools.soundVolume <= 0.0f) {
			return;
		}
		
		audioSource.PlayOneShot(audioClip);
	}

	// 文字列を指定してSFXを再生(PlayOneShot)
	public static void PlaySFX(AudioSource audioSource, string audioName)
	{
		if (null == audioSource) {
			return;
		}
		
		if (string.IsNullOrEmpty(audioName)) {
			return;
		}
		
		if (NGUITools.soundVolume <= 0.0f) {
			return;
		}
		
		var audioClip = AudioClipCache.GetAudioClip(audioName);
		audioSource.PlayOneShot(audioClip);
	}
	
	// AudioSourceを指定してSFXを再生(Play)
	public static void PlaySFX(AudioSource audioSource)
	{
		if (null == audioSource) {
			return;
		}
		
		if (NGUITools.soundVolume <= 0.0f) {
			return;
		}

		audioSource.Play();
	}

	public static void PlaySFX(AudioClip audioClip)
	{
		NGUITools.PlaySound(audioClip);
	}

	public static void PlaySFX(string audioName, float delay = 0.0f)
	{
		if (delay > 0.0f) {
			// StartCoroutine by name passes a single argument, so the name and the delay travel
			// together in a pair; renaming PlaySFXRoutine breaks this call.
			Instance.StartCoroutine("PlaySFXRoutine", new System.Collections.Generic.KeyValuePair<string, float>(audioName, delay));
		} else {
			if (lastSfxName_ != audioName) {
				lastSfxClip_ = AudioClipCache.GetAudioClip(audioName);
				lastSfxName_ = audioName;
			}
			
			PlaySFX(lastSfxClip_);
		}
	}

	private System.Collections.IEnumerator PlaySFXRoutine(System.Collections.Generic.KeyValuePair<string, float> pair)
	{
		yield return new WaitForSeconds(pair.Value);
		// The delay defaults to 0 here, so this reaches the immediate branch.
		PlaySFX(pair.Key);
	}
	
	public static void PlaySFXNextFrame(string name)
	{
		Instance.StartCoroutine("PlaySFXNextFrameRoutine", name);
	}
	
	private System.Collections.IEnumerator PlaySFXNextFrameRoutine(string name)
	{
		yield return null;
		PlaySFX(name);
	}

	public static AudioClip GetBGMAudioClip(string audioName)
	{
		// audioName must already include its extension; PlayBGM(string) appends .ogg, while
		// BgmManager passes names that end in .ogg.
		var audio = AssetBundleLoader.Load("sound/bgm/" + audioName, typeof(AudioClip)) as AudioClip;
		return audio;
	}
	
	public static void PlayBGM(string audioName, bool loop = true)
	{
		var audio = GetBGMAudioClip(audioName + ".ogg");
		PlayBGM(audio, loop);
	}

	public static void PlayBGM(AudioClip audioClip, bool loop = true)
	{
		if (null == audioClip) {
			return;
		}
		
		// Install must have run, since this source is used without a null check. Asking for the
		// clip already assigned only restarts it if stopped, keeping its loop flag and volume.
		var idleBgmSource = SingletonMono<AudioManager>.Instance.bgmSource;
		if (idleBgmSource.clip == audioClip) {
			if (!idleBgmSource.isPlaying) {
				idleBgmSource.Play();
			}
			return;
		}
		
		idleBgmSource.loop = loop;
		idleBgmSource.volume = bgmVolume;
		idleBgmSource.Stop();
		idleBgmSource.clip = audioClip;
		idleBgmSource.Play();
	}
	
	public static void ReplayBGM()
	{
		var idleBgmSource = SingletonMono<AudioManager>.Instance.bgmSource;
		if (null != idleBgmSource) {
			idleBgmSource.Play();
		}
	}

	public static void StopBGM()
	{
		var idleBgmSource = SingletonMono<AudioManager>.Instance.bgmSource;
		if (null != idleBgmSource) {
			idleBgmSource.Stop();
		}
	}
}
