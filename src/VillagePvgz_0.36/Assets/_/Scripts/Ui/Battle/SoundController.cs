/*
 * Plays sound clips for comma-separated signal ids. Every SoundData entry whose id matches and
 * whose play type fits the nearby AI is played through AudioManager; its clip is loaded on first
 * use and kept on the entry.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundData
{
	public string id;
	
	public string audioName;
	
	public EffectPlayType playType;
	
	[HideInInspector]
	public AudioClip audioClip_;
}

public class SoundController : MonoBehaviour
{
	public SoundData[] soundList;

	private AI ai_;
	private AudioSource audioSource_;
	
	void Start()
	{
		audioSource_ = gameObject.GetComponent<AudioSource>();
	}

	public void OnSignal(string signalParam)
	{
		if (soundList.Length == 0) {
			return;
		}

		string[] delimiter = {","};
		var ids = signalParam.Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
		
		for (int i = 0; i < ids.Length; ++i) {
			foreach (var sound in soundList) {
				if (ids[i] == sound.id && CheckPlayType(sound.playType)) {
					// The clip is cached on the entry, so each entry loads at most once unless the
					// load returns null.
					if (null == sound.audioClip_) {
						sound.audioClip_ = AudioClipCache.GetAudioClip(sound.audioName);
					}

					AudioManager.PlaySFX(audioSource_, sound.audioClip_);
				}
			}
		}
	}

	private bool CheckPlayType(EffectPlayType playType)
	{
		if (null == ai_) {
			// Found among the parent's descendants on first use and kept.
			ai_ = transform.parent.gameObject.GetComponentInChildren<AI>();
		}

		switch (playType) {
		case EffectPlayType.Player:
			return ai_.IsPlayer();
		case EffectPlayType.Mob:
			return ai_.IsMob();
		case EffectPlayType.PlayerAndMob:
			return ai_.IsCharacter();
		default:
			return true;
		}
	}
}
