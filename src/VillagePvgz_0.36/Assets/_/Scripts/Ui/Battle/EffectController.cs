/*
 * Turns comma-separated signal ids into visual and sound effects for the AI found under this
 * object's parent. On the first play signal for an id, matching entries from a shared common list
 * and from effectList are filtered by the AI's kind. Each entry with a prefab gets a spawned
 * object, and each with an audio name gets a cached clip, stored per id. Later signals play or
 * stop those same objects. Disabling destroys the objects, and re-enabling clears the tables so
 * they are rebuilt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectController : MonoBehaviour
{
	public struct sEffectPair
	{
		public GameObject obj;

		public EffectData data;
	}

	/// <summary>
	/// Shared by all controllers; refCount_ counts live instances so that the last OnDestroy can
	/// release it.
	/// </summary>
	private static CommonEffect commonEffect_;
	private static int refCount_;
	public EffectData[] effectList;

	private AI ai_;
	/// <summary>
	/// Per-id lists of effect objects, filled lazily by InitTable; an id present here is treated as
	/// already built.
	/// </summary>
	private MultiMap<string, sEffectPair> effectTable_;
	private MultiMap<string, AudioClip> audioTable_;
	private AudioSource audioSource_;

	void Awake()
	{
		// Loaded only in game and only by the first controller to wake, but every instance is
		// counted.
		if (null == commonEffect_ && CommonUtil.IsInGame()) {
			var asset = Resources.Load("ai/common_effect", typeof(GameObject)) as GameObject;
			commonEffect_ = asset.GetComponent<CommonEffect>();
		}
		
		++refCount_;
	}

	void OnDestroy()
	{
		// Every Awake incremented the count, so it reaches 0 only when the last controller is
		// destroyed.
		if (--refCount_ == 0) {
			// 他から参照されなくなったのでとりあえず破棄
			commonEffect_ = null;
		}
		
		if (effectTable_ == null) {
			return;
		}

		foreach (var effect in effectTable_.Values) {
			foreach (var pair in effect) {
				Destroy(pair.obj);
			}
		}
	}

	void OnDisable()
	{
		if (effectTable_ == null) {
			return;
		}
		
		// The objects are destroyed, but the table keeps its entries until OnEnable clears them,
		// so the next signal rebuilds them.
		foreach (var effect in effectTable_.Values) {
			foreach (var pair in effect) {
				Destroy(pair.obj);
			}
		}
	}
	
	void OnEnable()
	{
		if (effectTable_ == null) {
			effectTable_ = new MultiMap<string, sEffectPair>();
		} else {
			effectTable_.Clear();
		}
		
		if (audioTable_ == null) {
			audioTable_ = new MultiMap<string, AudioClip>();
		} else {
			audioTable_.Clear();
		}
	}
	
	/// <summary>
	/// Preloads by calling Load on each common entry, if the shared list exists, then on each local
	/// entry.
	/// </summary>
	public void Cache()
	{
		if (null != commonEffect_) {
			foreach (var effect in commonEffect_.effectList) {
				effect.Load();
			}
		}
		
		foreach (var effect in effectList) {
			effect.Load();
		}
	}

	void Start()
	{
		// OnEnable runs before Start, so these fresh tables replace the ones OnEnable built on the
		// first enable.
		effectTable_ = new MultiMap<string, sEffectPair>();
		audioTable_ = new MultiMap<string, AudioClip>();
		audioSource_ = gameObject.GetComponent<AudioSource>();
	}

	public void OnSignal(string signalParam, bool play)
	{
		string[] delimiter = {","};
		var ids = signalParam.Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);

		for (int i = 0; i < ids.Length; ++i) {
			if (!effectTable_.ContainsKey(ids[i])) {
				// A stop signal for an id never built returns at once, so later ids in the same
				// signal are not handled either.
				if (!play) {
					return;
				}
				
				InitTable(ids[i]);
			}

			PlayEffectList(ids[i], play);
			// Audio plays on stop signals as well as on play signals.
			PlayAudioList(ids[i]);
		}
	}

	private void InitTable(string id)
	{
		// Without the common list this returns before the local list is scanned, leaving the id
		// unbuilt.
		if (null == commonEffect_) {
			return;
		}

		foreach (var effect in commonEffect_.effectList) {
			if (effect.id == id && CheckPlayType(effect.playType)) {
				if (effect.prefab != null) {
					var pair = new sEffectPair();
					pair.data = effect;
					pair.obj = CreateEffectObject(effect);
					effectTable_.Add(effect.id, pair);
				}

				if (!string.IsNullOrEmpty(effect.audioName)) {
					var audio = AudioClipCache.GetAudioClip(effect.audioName);
					if (null != audio) {
						audioTable_.Add(effect.id, audio);
					}
				}
			}
		}

		foreach (var effect in effectList) {
			if (effect.id == id && CheckPlayType(effect.playType)) {
				if (effect.prefab != null) {
					var pair = new sEffectPair();
					pair.data = effect;
					pair.obj = CreateEffectObject(effect);
					effectTable_.Add(effect.id, pair);
				}
				
				if (!string.IsNullOrEmpty(effect.audioName)) {
					var audio = AudioClipCache.GetAudioClip(effect.audioName);
					if (null != audio) {
						audioTable_.Add(effect.id, audio);
					}
				}
			}
		}
	}

	private void PlayEffectList(string id, bool play)
	{
		var effectPairList = effectTable_[id];

		foreach (var pair in effectPairList) {
			if (play) {
				PlayEffect(pair);
			} else {
				StopEffect(pair.obj);
			}
		}
	}

	private void PlayAudioList(string id)
	{
		var audioList = audioTable_[id];

		foreach (var audio in audioList) {
			AudioManager.PlaySFX(audioSource_, audio);
		}
	}

	private bool CheckPlayType(EffectPlayType playType)
	{
		if (null == ai_) {
			// Found lazily among the parent's descendants and kept for later calls; GetPosition
			// does the same.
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

	private GameObject CreateEffectObject(EffectData effect)
	{
		GameObject obj;

		// Legacy means a ParticleSystem or Animation on the prefab without an NcCurveAnimation;
		// other prefabs are wrapped in a CustomEffectComponent.
		if (IsLegacyEffect(effect.prefab)) {
			obj = Spawner.Spawn(effect.prefab, Vector3.zero, Quaternion.identity);
			obj.transform.parent = GetParentTransform(effect);
			var position = GetPosition(effect);
			
			if (null != obj.particleSystem) {
				// particleSystemの場合 position補正なし
				obj.transform.localPosition = position;
			} else {
				// positionはエフェクトの足元の中央を起点とする
				obj.transform.localPosition = effect.prefab.transform.position + position;
				obj.transform.localScale = effect.prefab.transform.localScale;
			}

			obj.transform.localRotation = Quaternion.Euler(effect.rot) * effect.prefab.transform.rotation;
		} else {
			var cusArg = new GameObject("effectInstance").AddComponent<CustomEffectComponent>();
			cusArg.prefab = effect.prefab;
			cusArg.delay = 0.1f;
			obj = cusArg.gameObject;
			
			if (effect.follow) {
				obj.transform.parent = GetParentTransform(effect);
			} else {
				// Effects that do not follow sit under a shared root, and PlayEffect positions
				// them in world terms each time they play.
				obj.transform.parent = EffectRootObject.Instance.transform;
			}
			
			var position = GetPosition(effect);
			
			// positionはエフェクトの足元の中央を起点とする
			obj.transform.localPosition = position;
			obj.transform.localRotation = Quaternion.Euler(effect.rot);
			obj.transform.localScale = effect.prefab.transform.localScale;
		}
		
		return obj;
	}

	private Transform GetParentTransform(EffectData effect)
	{
		if (string.IsNullOrEmpty(effect.parentNode)) {
			return transform.parent;
		}

		var trans = FindTransformByName(transform.parent, effect.parentNode);
		if (trans != null) {
			return trans;
		} else {
			// 親の下から指定の名前でノードが見つからなかったらとりあえず親と同じ
			return transform.parent;
		}
	}

	private Transform FindTransformByName(Transform t, string name)
	{
		int childCnt = t.childCount;
		if (childCnt == 0) {
			return null;
		}

		// All direct children are compared before any subtree is searched, so a direct child wins
		// over a deeper node with the same name; t itself is never compared.
		for (int i = 0; i < childCnt; ++i) {
			if (t.GetChild(i).name == name) {
				return t.GetChild(i);
			}
		}

		for (int i = 0; i < childCnt; ++i) {
			var trans = FindTransformByName(t.GetChild(i), name);
			if (null != trans) {
				return trans;
			}
		}

		return null;
	}

	private bool IsLegacyEffect(GameObject prefab)
	{
		return (prefab.particleSystem != null || prefab.animation != null) && prefab.GetComponent<NcCurveAnimation>() == null;
	}

	private Vector3 GetPosition(EffectData effect)
	{
		if (null == ai_) {
			ai_ = transform.parent.gameObject.GetComponentInChildren<AI>();
		}

		switch (effect.baseY) {
			case EffectBaseY.Center:
				// For example, pos.y 0.5 on an AI of height 2 gives y 1.5 for Center and 2.5 for
				// Top.
				return new Vector3(effect.pos.x, effect.pos.y + ai_.GetHeight() * 0.5f, effect.pos.z);
			case EffectBaseY.Top:
				return new Vector3(effect.pos.x, effect.pos.y + ai_.GetHeight(), effect.pos.z);
			default:
				return effect.pos;
		}
	}

	private void PlayEffect(sEffectPair pair)
	{
		if (null == pair.obj) {
			return;
		}

		if (ConfigUI.quality == ConfigUI.QUALITY.LOW) {
			// On low quality, only prefabs whose name contains caution or ids containing _txt are
			// played; everything else is skipped.
			if ( !pair.data.prefab.name.Contains("caution") && !pair.data.id.Contains("_txt") ) {
				return;
		}
	}
		
		var effectName = pair.data.prefab.name;
		var com = pair.obj.GetComponent<CustomEffectComponent>();

		if (null != com) {
			if (!pair.data.follow) {
				// Rotates the offset from GetPosition by the root's rotation and adds the root
				// position, placing the effect relative to the character at play time.
				var pos = ai_.GetRootGameObject().transform.rotation * GetPosition(pair.data) + ai_.GetRootGameObject().transform.position;
				com.gameObject.transform.localPosition = pos;
				com.gameObject.transform.localRotation = Quaternion.Euler(pair.data.rot) * pair.data.prefab.transform.rotation * ai_.GetRootGameObject().transform.rotation;
			}

			// クローンに対してPlay()を呼んでも再生されない気がするので
			// 再生してからdelayだけ経ってから切り替える仕様に変更
			com.Play();
			StartCoroutine(RegistSwapTexture(effectName, com.delay));
		} else if (null != pair.obj.particleSystem) {
			// Text-type names are handed to the AI instead, and the particle system is stopped
			// rather than played.
			if (SwapTexture(effectName)) {
				pair.obj.particleSystem.Stop();
			} else {
				pair.obj.particleSystem.Play();
			}
		} else if (null != pair.obj.animation) {
			pair.obj.animation.Rewind();
			pair.obj.animation.Play();
			SwapTexture(effectName);
		}
	}

	private IEnumerator RegistSwapTexture(string name, float delay)
	{
		if (delay > 0.0f) {
			yield return new WaitForSeconds(delay);
		}

		SwapTexture(name);
	}

	public bool SwapTexture(string name)
	{
		if (!string.IsNullOrEmpty(name)) {
			// A name containing any of these substrings goes to ai_.AddBufText, for example a
			// prefab named atk_up_text_01.
			var isBufTextPlayer = name.Contains("buff_text_") || name.Contains("img_") || name.Contains("hp_heal_text") || name.Contains("atk_up_text") || name.Contains("double_score_text") || name.Contains("invincible_text") || name.Contains("expl_text");
			if (isBufTextPlayer) {
				ai_.AddBufText(name);
				return true;
			}
		}

		return false;
	}

	private void StopEffect(GameObject effectObject)
	{
		if (null == effectObject) {
			return;
		}

		var com = effectObject.GetComponent<CustomEffectComponent>();
		if (null != com) {
			com.Stop();
		} else if (null != effectObject.particleSystem) {
			effectObject.particleSystem.Stop();
			effectObject.particleSystem.Clear();
		} else if (null != effectObject.animation) {
			effectObject.animation.Stop();
		}
	}

	public void StopAllEffects()
	{
		foreach (var effectPairList in effectTable_.Values) {
			foreach (var pair in effectPairList) {
				StopEffect(pair.obj);
			}
		}
	}

	public bool HasEffect(string id)
	{
		if (!effectTable_.ContainsKey(id)) {
			// Asking builds the id's effects, spawning their objects, even when nothing is played.
			InitTable(id);
		}

		var effectPairList = effectTable_[id];
		return effectPairList != null && effectPairList.Count > 0;
	}
}
