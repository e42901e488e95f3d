/*
 * Shows lobby characters, one per entry of dataList, each instantiated from a prefab under this
 * transform, stripped of some components, scaled from its AI data and set to an idle animation.
 * Callers pass 1-based slot numbers, which index dataList and characterAnimationPlay as slot-1.
 * Start records the camera's base field of view and each slot's starting yaw, and OnEnable
 * restores animation and yaw whenever the view is shown again. Touch input flows through OnPress,
 * RotateDelta and OnPressEnd, so a press without a drag plays a hit reaction. A static counter
 * shared by every instance forces asset unloading and garbage collection every ten loads.
 */
using UnityEngine;
using Nettention.Proud;
using System;

public class LobbyCharacterView : MonoBehaviour
{

	public CharacterViewData[] dataList;
	public Camera mainCamera;
	public EnchantResultEffects backgroundFx;
	public LobbyCharacterBackgroundFX characterBGFx;

	private float fov_;
	public float scaleFactor = 1f;
	public float aspectRatio = 1f;
	public int layer = -1;

	/// <summary>
	/// Holds three entries indexed by slot-1, so OnPress, OnPressEnd and RotateDelta accept only
	/// slots 1 to 3.
	/// </summary>
	private bool[] characterAnimationPlay = new bool[3];
	private bool isStarted_;

	/// <summary>
	/// Shared across instances; LoadCharacter resets it after reaching 10, and OnDestroy clears it.
	/// </summary>
	public static int loadCount;

	// The first time that the character is loaded, Start() is called after rendering. Because of that, changing aspect ration was not applyed the first time.
	private void Start() 
	{
		isStarted_ = true;

		if( null != mainCamera )
		{
			fov_ = mainCamera.fieldOfView;

			// A render texture gets its aspect from aspectRatio, while on-screen rendering widens
			// the field of view for taller screens instead.
			if( null != mainCamera.targetTexture ) // RenderTexture
			{
				mainCamera.aspect = aspectRatio;
			}
			else
			{
				UpdateFOV();
			}
		}
		
		// Saves each slot's yaw as the baseline that OnEnable restores.
		foreach ( CharacterViewData viewData in dataList )
		{
			viewData.initialRotateY = viewData.rotateY;
		}
	}
	
	private void OnDestroy()
	{
		loadCount = 0;
	}

	public void SetAspectRatio(float aspectRatio)
	{
		this.aspectRatio = aspectRatio;
		mainCamera.aspect = aspectRatio;
	}

	private void UpdateFOV()
	{
		// Ratio is height over width: a 2048x1536 screen gives 0.75, so a base field of view of 40
		// becomes 40 * 0.75 / 0.6 = 50, while 1920x1080 gives 0.5625 and keeps 40.
		float screenAspectRatio = (float)Screen.height / (float)Screen.width;
		if(screenAspectRatio >= 0.6f)
		{
			mainCamera.fieldOfView = fov_ * screenAspectRatio / 0.6f;
		}
		else
		{
			mainCamera.fieldOfView = fov_;
		}
	}

	private void OnEnable() // On Return (Show)
	{
		// Before Start runs, initialRotateY is not yet recorded, so the reset is skipped.
		if(false == isStarted_)
			return;

		// Reset Animation Play and Rotation
		foreach ( CharacterViewData viewData in dataList )
		{
			PlayAnimation(viewData);
			viewData.rotateY = viewData.initialRotateY;
			if(null != viewData.characterObj_)
				viewData.characterObj_.transform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
		}
	}

	/// <summary>
	/// Here idx is 0-based; the default -1 matches no entry, so every slot is cleared, while idx 1
	/// clears the first two entries and stops.
	/// </summary>
	public void Unload( int idx = -1 )
	{
		int startIdx = 0;
		foreach ( CharacterViewData viewData in dataList )
		{
			if( idx == startIdx )
			{
				viewData.currentId_ = 0;
				if( null != viewData.characterObj_ )
					Destroy(viewData.characterObj_);
				break;
			}
			else
			{
				viewData.currentId_ = 0;
				if( null != viewData.characterObj_ )
					Destroy(viewData.characterObj_);
			}
			startIdx++;
		}
	}

	public void LoadCharacter(int slot, int character, bool hideShadow = false)
	{
		CharacterViewData viewData = dataList[slot-1];
		// Asking for the id already shown returns early, leaving the object and its hideShadow
		// setting untouched.
		if( character == viewData.currentId_ ) 
			return;
		
		viewData.currentId_ = character;
		viewData.hideShadow = hideShadow;
		
		if(null != viewData.characterObj_)
			Destroy(viewData.characterObj_);
		
		// Zero or a negative id leaves the slot empty and hides the background effects.
		if(character <= 0)//empty slot
		{
			if(null != backgroundFx)
				backgroundFx.HideAll();
			return;
		}

		LoadCharacter( viewData, character );
	}

	public void LoadCharacter( CharacterViewData viewData, int character )
	{
		AssetBundleInfo abInfo = AssetBundleMgr.Instance.LoadMonsterAssetBundle(CharacterDataManager.GetCharacterPrefabName(character));
		
		// Looks up by currentId_, which the slot overload has just set to character.
		GameObject prefab = CharacterDataManager.GetCharacterPrefab(viewData.currentId_);
		
		LoadCharacter(viewData, prefab);

		if(abInfo != null)
			abInfo.Unload();

		int grade = CharacterDataManager.GetCharacterGrade(character);
		if(null != backgroundFx)
			backgroundFx.Show( grade );

		if(null != characterBGFx)
		{
			if( !characterBGFx.gameObject.activeSelf ) characterBGFx.gameObject.SetActive(true);
			characterBGFx.Show( grade );
		}
	}

	private void LoadCharacter(CharacterViewData viewData, GameObject prefab)
	{
		if(null != viewData.characterObj_)
			Destroy(viewData.characterObj_);
		
		viewData.characterObj_ = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		
		viewData.characterObj_.transform.parent = this.transform;
		
		RemoveComponents(viewData.characterObj_);
		
		string prefabName = CharacterDataManager.GetCharacterPrefabName(viewData.currentId_);
		//load ai
		prefab = AssetBundleLoader.Load("ai/ai/" + prefabName + "_AI.prefab", typeof(GameObject)) as GameObject;
		AI ai = prefab.GetComponent<AI>();
		// When the AI data gives no positive height, the height is measured from the instantiated
		// object.
		float height = ai.data.height;
		if(height <= 0)
		{
			height = LevelLoader.GetHeight(viewData.characterObj_);
		}
		// GetScale returns 1, so with an AI scale of 2 and scaleFactor 1 the result is 2 * 0.5 * 1
		// = 1.
		float scale = ai.data.scale * 0.5f * scaleFactor * GetScale(ai.data.scale*height);
		viewData.characterObj_.transform.localScale = new Vector3(scale, scale, scale);
		
		viewData.characterObj_.transform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
		viewData.characterObj_.transform.localPosition = viewData.localPosition;
		
		ParticleSystem[] list = viewData.characterObj_.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem ps in list)
		{
			// Particles use half the model scale, so a model scale of 1 halves their size and
			// speed.
			ps.startSize *= (scale * 0.5f);
			ps.startSpeed *= (scale * 0.5f);
		}
		if(layer != -1)
			CommonUtil.ChangeLayer(viewData.characterObj_, layer);

		PlayAnimation(viewData);

		if(viewData.hideShadow)
		{
			HideShadow(viewData.characterObj_);
		}

		// Pre-increment, so the tenth load triggers the cleanup.
		if( ( ++loadCount ) >= 10 )
		{
			Resources.UnloadUnusedAssets();
			GC.Collect( 0, GCCollectionMode.Forced );
			GC.WaitForPendingFinalizers();

			loadCount = 0;
		}
	}
	public Animation GetAnimation( int slot )
	{
		CharacterViewData viewData = dataList[slot-1];
		if( null == viewData.characterObj_ ) return null;
		return viewData.characterObj_.GetComponentInChildren<Animation>();
	}

	public void PlayAnimation( int slot, string name )
	{
		Animation ani = GetAnimation( slot );
		if( ani == null ) return;

		// The clip check lets a missing name be logged instead of played.
		if( ani.GetClip(name) ) ani.Play( name );
		else Debug.LogWarning(">>>>> Not exist animation : "+name);
	}

	public void PlayAnimation( int slot, string firstAnimationName, string afterAnimationName )
	{
		Animation ani = GetAnimation( slot );
		if( ani == null ) return;
		
		if( ani.GetClip(firstAnimationName) )
		{
			ani.Play( firstAnimationName );
			// The queued clip starts after the first finishes.
			ani.PlayQueued( afterAnimationName, QueueMode.CompleteOthers );
		}
		else Debug.LogWarning(">>>>> Not exist animation : "+firstAnimationName);
	}

	private void PlayAnimation(CharacterViewData viewData)
	{
		PlayAnimation(viewData.characterObj_);
	}

	public void PlayAnimation(GameObject obj)
	{
		if(null == obj)
			return;
		
		Animation[] animations = obj.GetComponentsInChildren<Animation>();
		foreach(Animation ani in animations)
		{
			// Prefers an idle clip and falls back to wait.
			if(ani["idle"] != null) ani.Play("idle");
			else if(ani["wait"] != null) ani.Play("wait");
		}
	}
	
	
	
	private float GetScale(float height)
	{
		return 1f;
	}
	
	private void HideShadow(GameObject obj)
	{
		MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer r in renderers)
		{
			// Only the first matching plane is removed.
			if(r.gameObject.name == "shadow_plane")
			{
				Destroy(r.gameObject);
				break;
			}
		}
	}
	
	public void OnPress(int slot)
	{
		characterAnimationPlay[slot-1] = true;
	}
	
	public void OnPressEnd(int slot)
	{
		// OnPress sets this flag and RotateDelta clears it, so a drag suppresses the hit reaction.
		if(false == characterAnimationPlay[slot-1])
			return;
		CharacterViewData viewData = dataList[slot-1];
		if(null == viewData.characterObj_) return;
		
		Animation animation = viewData.characterObj_.GetComponentInChildren<Animation>();
		if(null != animation)
		{
			animation.Stop();
			animation.Play("hit");
			animation.PlayQueued("wait");
		}
	}
	
	public void RotateDelta(int slot, float delta)
	{
		characterAnimationPlay[slot-1] = false;
		CharacterViewData viewData = dataList[slot-1];
		if(null == viewData.characterObj_) 
			return;
		// A delta of 10 turns the yaw by -5 degrees.
		viewData.rotateY += (-delta * 0.5f);
		viewData.characterObj_.transform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
	}
	
	/// <summary>
	/// Destroys only the first EffectController, ProjectileManager and SkillManager found in the
	/// hierarchy, one of each.
	/// </summary>
	private void RemoveComponents(GameObject obj)
	{
		//remove effects
		EffectController effect = obj.GetComponentInChildren<EffectController>();
		if(null != effect) Destroy(effect);
		
		ProjectileManager projectile = obj.GetComponentInChildren<ProjectileManager>();
		if(null != projectile) Destroy(projectile);
		
		SkillManager skill = obj.GetComponentInChildren<SkillManager>();
		if(null != skill) Destroy(skill);
	}
	
	public int GetCharacter( int slot )
	{
		CharacterViewData viewData = dataList[slot-1];
		// An empty object reports 0 even if currentId_ still holds an id.
		if(null == viewData.characterObj_) return 0;
		return viewData.currentId_;
	}
}
