/*
 * Manages a row of character model slots shown through a dedicated camera, where each
 * EnchantCharacterViewData entry holds one slot's position, yaw and spawned model. LoadCharacter
 * replaces a slot's model: it instantiates the prefab from the character's asset bundle, strips
 * combat components, scales the model from its AI data and starts its idle clip. RotateDelta, the
 * PlayAnimation overloads and the Remove methods then act on that model. Start captures the
 * camera's field of view once and OnEnable rescales it from the screen shape, so OnEnable does
 * nothing until Start has run.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class EnchantCharacterViewData
{
    public Vector3 localPosition;

    /// <summary>
    /// Yaw in degrees about the up axis. It is applied as localRotation on load and on enable, and
    /// RotateDelta changes it.
    /// </summary>
    public float rotateY;

    float _initialRotateY;

    GameObject _characterObj;

    bool _hideShadow;
    /// <summary>
    /// Stays -1 until LoadCharacter stores an id; a stored value of 0 or less means the slot was
    /// cleared.
    /// </summary>
    int _currentId = -1;
    int _loadCount;

    public float initialRotateY
    {
        get
        {
            return this._initialRotateY;
        }
        set
        {
            this._initialRotateY = value;
        }
    }

    public int currentId
    {
        get
        {
            return this._currentId;
        }
        set
        {
            this._currentId = value;
        }
    }

    public GameObject characterObj
    {
        get
        {
            return this._characterObj;
        }
        set
        {
            this._characterObj = value;
        }
    }

    public bool hideShadow
    {
        get
        {
            return this._hideShadow;
        }
        set
        {
            this._hideShadow = value;
        }
    }

    public int loadCount
    {
        get
        {
            return this._loadCount;
        }
        set
        {
            this._loadCount = value;
        }
    }
}

public class EnchantCharacterView : MonoBehaviour
{
    //LobbyCharacterView.loadCount 공유

	public EnchantCharacterViewData[] dataList;
	public Camera mainCamera;
	public float scaleFactor = 1f;

	public float aspectRatio = 1f;

	public int layer = -1;

	private float fov_;

	private bool isStarted_;

	/// <summary>
	/// isStarted_ lets OnEnable skip its refresh until fov_ holds the camera's original field of
	/// view.
	/// </summary>
	void Start()
	{
		isStarted_ = true;

		if (null != mainCamera)
		{
			fov_ = mainCamera.fieldOfView;

			// At start, a camera rendering to a texture gets the fixed aspectRatio instead of the
			// screen-based field of view adjustment.
			if (null != mainCamera.targetTexture) {
				mainCamera.aspect = aspectRatio;
			} else {
				UpdateFOV();
			}
		}
	}

	void OnEnable()
	{
		if (!isStarted_)
			return;

		// Re-enabling restarts each model's idle clip and reapplies its stored yaw.
		foreach (var viewData in dataList)
		{
			PlayAnimation(viewData);

			if (null != viewData.characterObj)
				viewData.characterObj.transform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
		}

		UpdateFOV();
	}

	public void SetAspectRatio(float aspectRatio)
	{
        this.aspectRatio = aspectRatio;
		mainCamera.aspect = aspectRatio;
	}

	public void PlayAnimation(GameObject obj)
	{
		if(null == obj)
			return;
			
		Animation characterAnimation = obj.GetComponentInChildren<Animation>();
		if (null != characterAnimation)
		{
			// Indexing an Animation by name yields null for a missing clip, so models without
			// "idle" fall back to "wait".
			if (null != characterAnimation["idle"])
				characterAnimation.Play("idle");
			else
				characterAnimation.Play("wait");
		}
	}

	public void RotateDelta(int slot, float delta)
	{
		EnchantCharacterViewData viewData = dataList[slot];

		if(null == viewData.characterObj)
			return;

		// The drag delta is halved and inverted, so a delta of 10 changes rotateY by -5 degrees.
		// The value is stored so a later OnEnable keeps the same facing.
		viewData.rotateY += -delta * 0.5f;
		viewData.characterObj.transform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
	}

	public void LoadCharacter(int slot, int character, bool hideShadow)
	{
		EnchantCharacterViewData viewData = dataList[slot];

		// The old model is destroyed first. currentId and hideShadow are stored even when
		// character is 0 or less, so passing 0 just empties the slot.
		if (null != viewData.characterObj) {
			Destroy(viewData.characterObj);
			viewData.characterObj = null;
		}

		viewData.currentId = character;
		viewData.hideShadow = hideShadow;

		if(character <= 0)
			return;

		// The bundle handle is kept only so it can be unloaded after the prefab has been
		// instantiated below.
		AssetBundleInfo assetData = SingletonMono<AssetBundleMgr>.Instance.LoadMonsterAssetBundle(CharacterDataManager.GetCharacterPrefabName(character));
		var characterPrefab = CharacterDataManager.GetCharacterPrefab(character);
			
		LoadCharacter(viewData, characterPrefab);

		if (null != assetData)
			assetData.Unload();
	}

	void LoadCharacter(EnchantCharacterViewData viewData,GameObject prefab)
	{
		viewData.characterObj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		
		viewData.characterObj.transform.parent = transform;

		// Strips effect, projectile and skill components so the display copy carries none of that
		// behaviour.
		RemoveComponents(viewData.characterObj);

		string name = CharacterDataManager.GetCharacterPrefabName(viewData.currentId);
		GameObject obj = AssetBundleLoader.Load("ai/ai/" + name + "_AI.prefab", typeof(GameObject)) as GameObject;
		AI characterAI = obj.GetComponent<AI>();

		// Height comes from the AI data; a value of 0 or less falls back to LevelLoader's
		// measurement of the spawned model.
		float characterHeight = characterAI.data.height;
		if (characterHeight <= 0) {
			characterHeight = LevelLoader.GetHeight(viewData.characterObj);
		}

		// GetScale returns 1 for any height, so scale = AI scale × 0.5 × scaleFactor. For example,
		// an AI scale of 2 with a scaleFactor of 1 gives 1.
		float scale = characterAI.data.scale * 0.5f * scaleFactor * GetScale(characterAI.data.scale * characterHeight);

		viewData.characterObj.transform.localScale = new Vector3(scale, scale, scale);

		viewData.characterObj.transform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
		viewData.characterObj.transform.localPosition = viewData.localPosition;

		if (layer != -1)
			CommonUtil.ChangeLayer(viewData.characterObj, layer);

		PlayAnimation(viewData);

		if(viewData.hideShadow)
			HideShadow(viewData.characterObj);

		// The counter is shared with LobbyCharacterView. On every tenth load across both views, it
		// unloads unused assets, forces a generation-0 collection, waits for finalizers and resets
		// to 0.
		if (++LobbyCharacterView.loadCount >= 10) {
			Resources.UnloadUnusedAssets();
			System.GC.Collect(0, GCCollectionMode.Forced);
			System.GC.WaitForPendingFinalizers();
			LobbyCharacterView.loadCount = 0;
		}

	}

	public Animation GetAnimation(int slot)
	{
		var viewData = dataList[slot];

		if(null == viewData.characterObj)
			return null;

		return viewData.characterObj.GetComponentInChildren<Animation>();
	}

	public void PlayAnimation(int slot, string name)
	{
		Animation anim = GetAnimation(slot);

		if(null != anim)
			anim.Play(name);
	}

	public void RemoveCharacter(int slot)
	{
		if(dataList[slot].characterObj != null){
			Destroy(dataList[slot].characterObj);
			dataList[slot].characterObj = null;
		}
	}

	/// <summary>
	/// Destroys every slot's model but leaves currentId and hideShadow untouched.
	/// </summary>
	public void RemoveAllCharacter()
	{
		foreach (var data in dataList)
		if(data.characterObj != null){
			Destroy(data.characterObj);
			data.characterObj = null;
		}
	}

	/// <summary>
	/// The field of view widens only when height/width is at least 0.6. A 1280×720 screen gives
	/// 0.5625 and keeps fov_, while 1024×768 gives 0.75 and yields fov_ × 1.25.
	/// </summary>
	void UpdateFOV()
	{
		float height = (float)Screen.height;
		float width = (float)Screen.width;
		float aspectRatio = height / width;
		if (aspectRatio >= 0.6f)
		{
			mainCamera.fieldOfView = fov_ * aspectRatio / 0.6f;
		}
		else
		{
			mainCamera.fieldOfView = fov_;
		}
		
	}

	void PlayAnimation(EnchantCharacterViewData viewData)
	{
		PlayAnimation(viewData.characterObj);
	}

	void HideShadow(GameObject obj)
	{
		// Destroys only the first child MeshRenderer object named "shadow_plane"; any later
		// matches remain.
		MeshRenderer[] renderes = obj.GetComponentsInChildren<MeshRenderer>();
		foreach (var renderer in renderes)
		{
			if (renderer.gameObject.name == "shadow_plane")
			{
				Destroy(renderer.gameObject);
				break;
			}
		}
	}

	void RemoveComponents(GameObject obj)
	{
		// GetComponentInChildren returns a single component, so only the first EffectController,
		// ProjectileManager and SkillManager found are destroyed.
		EffectController effectController = obj.GetComponentInChildren<EffectController>();
		if (null != effectController)
			Destroy(effectController);

		ProjectileManager projectileManager = obj.GetComponentInChildren<ProjectileManager>();
		if (null != projectileManager)
			Destroy(projectileManager);

		SkillManager skillManager = obj.GetComponentInChildren<SkillManager>();
		if (null != skillManager)
			Destroy(skillManager);
	}

	float GetScale(float height)
	{
		float scale;
		
			scale = 1f;
		
		return scale;
	}
}
