/*
 * Moves Camera.main every LateUpdate by blending between the main and sub camera poses captured in
 * InitTarget, offset by a moving focus point. The focus mixes the current target, an optional
 * switch object, and a zoom-out point framed around all living AIs. InitTarget must run first;
 * until a target is set, LateUpdate does nothing. SwitchTarget and ResetTarget start coroutines
 * that ramp switchDelta_ and camDelta_ at 2 per second, and when the switch ramp finishes, the
 * switch object becomes the new target. zoomDelta_ and centerPos_ are eased inside
 * GetZoomOutPosition itself, so they advance whenever that method runs.
 */
using UnityEngine;
using System.Collections;

public class TargetSwitchCamera : MonoBehaviour {
	
	public Camera	mainCamera;
	public Camera	subCamera;
	private GameObject targetObject_;
	private GameObject switchObject_;
	
	private Vector3		mainPos_;
	private Vector3		subPos_;
	private Quaternion	mainRot_;
	private Quaternion	subRot_;
	private Vector3 	initialTargetPos_;
	private Vector3 	centerPos_;
	
	private bool isBoundsExist_;
	/// <summary>
	/// Clamp rectangle packed as (minX, maxX, minZ, maxZ) in x, y, z, w.
	/// </summary>
	private Vector4 bounds_;
	
	private float zoomDelta_ = 1.0f;
	private float camDelta_;
	private float switchDelta_;

	public static TargetSwitchCamera instance;
	
	void Awake(){
		instance = this;
		subCamera.gameObject.SetActive(false);
	}

	void OnDestroy(){
		instance = null;
	}

	public GameObject targetObject
	{
		get{ return targetObject_; }
		set{ targetObject_ = value; }
	}
	public GameObject switchObject
	{
		get{ return switchObject_; }
		set{ switchObject_ = value; }
	}
	
	void LateUpdate()
	{
		if(null == targetObject){
			return;
		}

		// Pose blend uses zoomDelta_*camDelta_: at camDelta_ 0 the camera sits at the main pose
		// and follows the target/switch blend, and at camDelta_ 1 with zoomDelta_ 1 it sits at the
		// sub pose, focused on the zoom-out point. GetZoomOutPosition is evaluated twice here, so
		// its easing steps run twice per frame.
		Camera.main.transform.position = 
            Vector3.Lerp(mainPos_, subPos_, zoomDelta_ * camDelta_)
			+ (Vector3.Lerp(
				Vector3.Lerp(Vector3.Lerp(GetTargetPosition(), GetSwitchPosition(), switchDelta_), GetZoomOutPosition(), camDelta_),
				GetZoomOutPosition(),
				zoomDelta_ * camDelta_)
			- initialTargetPos_);
        Camera.main.transform.rotation = Quaternion.Slerp(mainRot_, subRot_, zoomDelta_ * camDelta_);

    }

	public void InitTarget(GameObject target)
	{
		// The focus offset in LateUpdate is measured from this position, so the camera poses stay
		// relative to where the first target started.
		initialTargetPos_ = target.transform.position;
		
		mainPos_ = mainCamera.transform.position;
		subPos_  = subCamera.transform.position;
		mainRot_ = mainCamera.transform.rotation;
		subRot_  = subCamera.transform.rotation;

		isBoundsExist_ = false;
		// An optional "CameraRange" mesh defines the clamp area; its world bounds are read once,
		// and then the object is destroyed.
		GameObject boundObj = GameObject.Find("CameraRange");
		if(null != boundObj){
			MeshRenderer renderer = boundObj.GetComponent<MeshRenderer>();
			Bounds bounds = renderer.bounds;
			bounds_ = new Vector4(
				bounds.center.x - bounds.extents.x,
				bounds.center.x + bounds.extents.x,
				bounds.center.z - bounds.extents.z,
				bounds.center.z + bounds.extents.z
			);
			Destroy(boundObj);
			isBoundsExist_ = true;
		}

		targetObject = target;
		centerPos_  = GetCenterPosition();
		switchObject = null;
		// Both deltas start at 1, so the first frames use the sub pose and the zoom-out focus.
		mainCamera.transform.position = subPos_;
		camDelta_	= 1.0f;
		switchDelta_ = 1.0f;

	}
	
	Vector3 GetTargetPosition()
	{
		Vector3 pos = targetObject.transform.position;
		
		if(isBoundsExist_){
			pos.x = Mathf.Clamp(pos.x, bounds_.x, bounds_.y);
			pos.z = Mathf.Clamp(pos.z, bounds_.z, bounds_.w);
		}
		
		return pos;
	}
	
	Vector3 GetSwitchPosition()
	{
		Vector3 pos;
		if(null == switchObject){
			pos = targetObject.transform.position;
		}else{
			pos = switchObject.transform.position;
		}
		
		if(isBoundsExist_){
			pos.x = Mathf.Clamp(pos.x, bounds_.x, bounds_.y);
			pos.z = Mathf.Clamp(pos.z, bounds_.z, bounds_.w);
		}
		
		return pos;
	}
	
	Vector3 GetCenterPosition()
	{
		// Returns the midpoint of the x/z bounding box of living AIs, taking y from the first PvP
		// AI. For example, AIs at x=2 and x=8 give x=5.
		AI[] ais = LevelManager.instance.GetPvPAIList();
		AI[] enemys = LevelManager.instance.GetEnemyAIList();

		AI[] all = new AI[ ais.Length + enemys.Length ];
		ais.CopyTo(all, 0);
		enemys.CopyTo(all, ais.Length);

		// Seeding max at -100 and min at 100 lets any position inside that range replace the
		// seeds.
		float x_max = -100.0f;
		float x_min =  100.0f;
		float z_max = -100.0f;
		float z_min =  100.0f;
		
		foreach(AI ai in all){
			if(ai.IsDead()){
				continue;
			}
			x_max = Mathf.Max(x_max, ai.GetPosition().x);
			x_min = Mathf.Min(x_min, ai.GetPosition().x);
			z_max = Mathf.Max(z_max, ai.GetPosition().z);
			z_min = Mathf.Min(z_min, ai.GetPosition().z);
		}
		
		Vector3 pos = ais[0].GetPosition();
		pos.x = (x_max + x_min)*0.5f;
		pos.z = (z_max + z_min)*0.5f;
		return pos;
	}
	
	Vector3 GetZoomOutPosition()
	{
		AI[] ais = LevelManager.instance.GetPvPAIList();
		AI[] enemys = LevelManager.instance.GetEnemyAIList();

		AI[] all = new AI[ ais.Length + enemys.Length ];
		ais.CopyTo(all, 0);
		enemys.CopyTo(all, ais.Length);
		
		float x_max = -100.0f;
		float x_min =  100.0f;
		float z_max = -100.0f;
		float z_min =  100.0f;

		foreach(AI ai in all){
			if(ai.IsDead()){
				continue;
			}
			x_max = Mathf.Max(x_max, ai.GetPosition().x);
			x_min = Mathf.Min(x_min, ai.GetPosition().x);
			z_max = Mathf.Max(z_max, ai.GetPosition().z);
			z_min = Mathf.Min(z_min, ai.GetPosition().z);
		}

		float x = x_max - x_min;
		float z = z_max - z_min;
		float dist = Mathf.Sqrt(x*x + z*z);
		
		// The target zoom is (diagonal - 10) / 5, so a 10-unit spread gives 0 and a 15-unit spread
		// gives 1. The value then eases at 0.5 per second and is clamped to 0..1.
		zoomDelta_ = Mathf.MoveTowards(zoomDelta_, (dist - 10.0f)/5.0f, Time.deltaTime * 0.5f);
		zoomDelta_ = Mathf.Clamp(zoomDelta_, 0.0f, 1.0f);
		
		// The center follows the AIs' midpoint at 2 units per second instead of jumping.
		centerPos_.x = Mathf.MoveTowards(centerPos_.x, (x_max + x_min)*0.5f, Time.deltaTime * 2.0f);
		centerPos_.z = Mathf.MoveTowards(centerPos_.z, (z_max + z_min)*0.5f, Time.deltaTime * 2.0f);
		
		if(isBoundsExist_){
			centerPos_.x = Mathf.Clamp(centerPos_.x, bounds_.x, bounds_.y);
			centerPos_.z = Mathf.Clamp(centerPos_.z, bounds_.z, bounds_.w);
		}

		return Vector3.Lerp (centerPos_, initialTargetPos_, zoomDelta_);
	}

	public void SwitchTarget(GameObject switchObj_)
	{
		// Requests are ignored while a switch ramp is still running.
		if(switchDelta_ != 1.0f){
			return;
		}

		switchObject = switchObj_;
		StopCoroutine("UpdateSwitchDelta");
		StartCoroutine("UpdateSwitchDelta", 1.0f);
		StopCoroutine("UpdateDelta");
		StartCoroutine("UpdateDelta", 0.0f);
	}

	public void ResetTarget()
	{
		if(null == switchObject){
			return;
		}

		switchObject = null;
		StopCoroutine("UpdateDelta");
		StartCoroutine("UpdateDelta", 1.0f);
	}

	private IEnumerator UpdateDelta(float to)
	{
		// Steps by 2*deltaTime per frame until it passes the target, then snaps to it, so a full
		// 0-to-1 ramp takes about half a second.
		if(to > camDelta_){
			while(to > camDelta_){
				camDelta_ += Time.deltaTime*2.0f;
				yield return 0;
			}
		}else{
			while(to < camDelta_){
				camDelta_ -= Time.deltaTime*2.0f;
				yield return 0;
			}
		}
		camDelta_ = to;
	}

	private IEnumerator UpdateSwitchDelta(float to)
	{
		// Always restarts from 0, so the focus slides from the old target to the switch object.
		switchDelta_ = 0.0f;
		if(to > switchDelta_){
			while(to > switchDelta_){
				switchDelta_ += Time.deltaTime*2.0f;
				yield return 0;
			}
		}else{
			while(to < switchDelta_){
				switchDelta_ -= Time.deltaTime*2.0f;
				yield return 0;
			}
		}

		switchDelta_ = to;
		// Handing over the target keeps the focus on the switch object after switchDelta_ settles
		// at 1.
		if(null != switchObject){
			targetObject = switchObject;
		}
	}
}
