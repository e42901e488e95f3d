/*
 * Shows one character model in a lobby view. LoadCharacter(int) ignores an id that is already
 * shown and destroys the old model. It then loads the monster bundle, spawns the prefab under this
 * transform, strips its combat components, scales it from AI prefab data and starts an idle or
 * wait clip. viewData holds the shared state: current id, spawned object, rotation and position.
 * Start records the rotation so that each later OnEnable can restore it and restart the idle clip.
 */
using UnityEngine;

public class WorldCharacterView : MonoBehaviour {
	public CharacterViewData viewData;
	private int _stageIndex;
	private bool isStarted_;
	
	public float scaleFactor = 1.0f;
	public int layer = -1;
	
	public int stageIndex {
		set { _stageIndex = value; }
		get { return _stageIndex; }
	}
	
	void Start() {
		isStarted_ = true;

		// Saved so that a re-enable undoes any rotation applied while the view was shown.
		viewData.initialRotateY = viewData.rotateY;
	}
	
	void OnDestroy() {
	}
	
	void OnEnable() {
		// The first OnEnable runs before Start, so it is skipped until initialRotateY has been
		// captured.
		if(!isStarted_) return;
		PlayAnimation(viewData);
		
		viewData.rotateY = viewData.initialRotateY;
		if(null != viewData.characterObj_) {
			viewData.characterObj_.transform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
		}
	}
	
	public void Unload() {
		// Clearing the id lets a later LoadCharacter with the same id load again instead of
		// returning early.
		viewData.currentId_ = 0;
		
		if(null != viewData.characterObj_) {
			Destroy(viewData.characterObj_);
		}
	}
	
	public void LoadCharacter(int character, bool hideShadow = false) {
		// A repeated id keeps the current model. A new id of 0 or less removes the model and loads
		// nothing.
		if( character == viewData.currentId_ ) {
			return;
		}

		viewData.currentId_ = character;

		viewData.hideShadow = hideShadow;
		
		if( null != viewData.characterObj_ ) {
			Destroy(viewData.characterObj_);
		}
		
		if( character <= 0 ) {
			return;
		}
		
		// The bundle is loaded before the prefab is fetched and unloaded after the model is
		// spawned.
		AssetBundleInfo info = SingletonMono<AssetBundleMgr>.Instance.LoadMonsterAssetBundle(CharacterDataManager.GetCharacterPrefabName(viewData.currentId_));
		GameObject prefab = CharacterDataManager.GetCharacterPrefab(viewData.currentId_);
		LoadCharacter(viewData, prefab);
		
		if(info != null) info.Unload();
		
		if( null == viewData.characterObj_ ) {
			return;
		}

        CharacterController controller_ = viewData.characterObj_.GetComponentInChildren<CharacterController>();
        if (null != controller_) {
            controller_.enabled = false;
        }

        // GameObject.Find only returns active objects, so this hides the named object the first
        // time it is found after a load.
        GameObject go = GameObject.Find("monster_number_one_fix");
        if (go != null)
        {
            go.SetActive(false);
        }
	}
	
	private void LoadCharacter(CharacterViewData viewData, GameObject prefab)
	{
		if(null != viewData.characterObj_) {
			Destroy(viewData.characterObj_);
		}
		
		// Spawned at the origin and then parented; the localPosition set below decides where it
		// ends up.
		viewData.characterObj_ = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		viewData.characterObj_.transform.parent = this.transform;
		
		RemoveComponents(viewData.characterObj_);

		string prefabName = CharacterDataManager.GetCharacterPrefabName(viewData.currentId_);
		// Size data comes from a separate AI prefab found by name, and the prefab variable is
		// reused for it.
		prefab = AssetBundleLoader.Load("ai/ai/" + prefabName + "_AI.prefab", typeof(GameObject)) as GameObject;
		AI ai = prefab.GetComponent<AI>();

		float height = ai.data.height;
		// A data height of 0 or less falls back to measuring the spawned object.
		if(height <= 0.0f)
			height = LevelLoader.GetHeight(viewData.characterObj_);

		// GetScale returns 1, so scale is data scale × 0.5 × scaleFactor; for example, data scale
		// 2 with scaleFactor 1 gives 1.0.
		float scale = ai.data.scale * 0.5f * scaleFactor * this.GetScale(ai.data.scale * height);
		viewData.characterObj_.transform.localScale = new Vector3(scale, scale, scale);

		viewData.characterObj_.transform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
		viewData.characterObj_.transform.localPosition = viewData.localPosition; 
		
		ParticleSystem[] particleList_ = viewData.characterObj_.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem ps in particleList_) {
			// Particle size and speed are multiplied by half the model scale; at scale 1 both are
			// halved.
			ps.startSize  *= scale * 0.5f;
			ps.startSpeed *= scale * 0.5f;
		}
		
		// -1 keeps the prefab's own layers.
		if( layer != -1 ) {
			CommonUtil.ChangeLayer(viewData.characterObj_, layer);
		}
		
		PlayAnimation(viewData);

		//그림자 제거
		if(viewData.hideShadow) HideShadow(viewData.characterObj_);
	}
	
	public Animation GetAnimation()
	{
		if( null == viewData.characterObj_ ) {
			return null;
		}
		return viewData.characterObj_.GetComponentInChildren<Animation>();
	}
	
	public void PlayAnimation(string name)
	{
		Animation anim = GetAnimation();
		if( null == anim ) {
			return;
		}
		
		// A missing clip only logs a warning and leaves the current animation running.
		if( anim.GetClip(name) ) {
			anim.Play(name);
		}
		else {
			Debug.LogWarning(">>>>> Not exist animation : " + name);
		}
	}
	
	public void PlayAnimation(int slot, string firstAnimationName, string afterAnimationName)
	{
		Animation anim = GetAnimation();
		if( null == anim ) {
			return;
		}
		
		if( anim.GetClip(firstAnimationName) ) {
			anim.Play(firstAnimationName);
			// CompleteOthers starts afterAnimationName once the first clip has finished.
			anim.PlayQueued(afterAnimationName, QueueMode.CompleteOthers);
		}
		else {
			Debug.LogWarning(">>>>> Not exist animation : " + firstAnimationName);
		}
	}
	
	private void PlayAnimation(CharacterViewData viewData)
	{
		if( null == viewData.characterObj_ ) {
			return;
		}
		
		Animation[] anims = viewData.characterObj_.GetComponentsInChildren<Animation>();
		foreach(Animation anim in anims) {
			// Each Animation in the hierarchy plays "idle" if it has it, otherwise "wait",
			// otherwise is left alone.
			if(anim["idle"] != null) {
				anim.Play("idle");
			} else if(anim["wait"] != null) {
				anim.Play("wait");
			}
		}
	}
	
	private float GetScale(float height)
	{
		return 1.0f;
	}
	
	void HideShadow(GameObject obj)
	{
		MeshRenderer[] child = obj.GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer c in child) {
			// Only the first renderer named "shadow_plane" is destroyed.
			if( c.gameObject.name == "shadow_plane" ) {
				Destroy(c.gameObject);
				break;
			}
		}
	}
	
	/// <summary>
	/// Destroys only the first effect, projectile and skill component found in the hierarchy, one
	/// of each.
	/// </summary>
	void RemoveComponents(GameObject obj)
	{
		EffectController effectController = obj.GetComponentInChildren<EffectController>();
		if( null != effectController ) {
			Destroy(effectController);
		}
		
		ProjectileManager projectile = obj.GetComponentInChildren<ProjectileManager>();
		if( null != projectile ) {
			Destroy(projectile);
		}
		
		SkillManager skillManager = obj.GetComponentInChildren<SkillManager>();
		if( null != skillManager ) {
			Destroy(skillManager);
		}
	}
}
