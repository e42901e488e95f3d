/*
 * Loads each sound clip from the asset bundle path sound/<name>.ogg on its first request, then
 * serves it from a per-instance dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioClipCache : SingletonMono_DestoryType<AudioClipCache>
{
	private Dictionary<string, AudioClip> audioCache_ = new Dictionary<string, AudioClip>();

	public static AudioClip GetAudioClip(string audioName)
	{
		if (Instance.audioCache_.ContainsKey(audioName)) {
			return Instance.audioCache_[audioName];
		}

		var audio = AssetBundleLoader.Load("sound/" + audioName + ".ogg", typeof(AudioClip)) as AudioClip;
		// Null results are stored too.
		Instance.audioCache_[audioName] = audio;
		return audio;
	}
}
