/*
 * Runs one boss attack marker. At creation only the warning effect shows. After _activeTime
 * seconds the attack for the chosen PropType turns on, and the object destroys itself a few
 * seconds later. Only Normal and Fall test the target for a hit: Normal on activation, Fall when
 * it lands. Fall lifts the attack object 10 units and lets Update lower it each frame.
 */
using UnityEngine;
using System.Collections;

public class BossAttackPropSingle : BossAttackProp
{
	public enum PropType
	{
		Normal,
		Fall,
		Wide,
		Warning,
	}
	
	public PropType			_propType;
	public float			_activeTime;
	public GameObject		_attackObj;
	public GameObject		_warningEffect;
	public GameObject		_fallingEndEffect;
	public AudioSource		_audioSource;
	public float			_attackRadius;

	private bool			_showGizmo;
	/// <summary>
	/// Only ActiveFallingProp sets this, and landing clears it, so OnFinishFallingProp runs once.
	/// </summary>
	private bool			_doUpdate;
	
	
	void Awake() 
	{
		if (_attackObj != null) 
		{
			_attackObj.SetActive(false);
		}

		if (_fallingEndEffect != null) 
		{
			_fallingEndEffect.SetActive(false);
		}

		if (_warningEffect != null) 
		{
			_warningEffect.SetActive(true);
		}
	}

	IEnumerator Start() 
	{
		yield return new WaitForSeconds(_activeTime);

		ActiveProp();
	}

	void Update() 
	{
		if (_doUpdate == false) 
		{ 
			return;
		}

		if (_propType == PropType.Fall) 
		{
			UpdatePosition();						
		}
	}

	private void UpdatePosition() 
	{ 
		Vector3 position = _attackObj.transform.position;

		// Landing is judged against world height zero, not the ground under the prop.
		if (position.y <= 0.0f) 
		{ 
			OnFinishFallingProp();			
		}
		else 
		{ 
			// Scaling by 60 makes the drop 0.25 units per frame at 60 fps, which is 15 units a
			// second at any frame rate. The 10-unit lift therefore lands after about 0.67 seconds.
			position.y						= position.y - 0.25f * Time.deltaTime * 60.0f;
			_attackObj.transform.position	= position;

			_attackObj.transform.rotation	= Quaternion.LookRotation(new Vector3(0.0f, 0.2f, 0.0f));
		}
	}

	private void ActiveProp() 
	{ 
		switch (_propType) 
		{ 
		case PropType.Normal : 
			ActiveNormalProp();
			break;

		case PropType.Fall :
			ActiveFallingProp();
			break;

		case PropType.Wide : 
			ActiveWideProp();
			break;

		case PropType.Warning:
			ActiveWarningProp();
			break;
		}
	}

	private void ActiveNormalProp() 
	{
		_attackObj.SetActive(true);
		AudioManager.PlaySFX(_audioSource);

		if (_warningEffect != null) 
		{
			_warningEffect.SetActive(false);
			NgObject.RemoveAllChildObject(_warningEffect, true);			
		}

		if (_target != null) 
		{
			CheckHitRadius();
		}

		StartCoroutine(DestroyProp(3.0f));
	}


	private void ActiveFallingProp() 
	{
		_attackObj.SetActive(true);
		AudioManager.PlaySFX(_audioSource);

		Vector3 position		= _attackObj.transform.position;
		position.y				= position.y + 10.0f;
		_attackObj.transform.position = position;

		_doUpdate				= true;
	}

	private void ActiveWideProp() 
	{
		_attackObj.SetActive(true);
		AudioManager.PlaySFX(_audioSource);

		StartCoroutine(DestroyProp(3.0f));
	}

	private void ActiveWarningProp() 
	{ 
		_warningEffect.SetActive(true);

		StartCoroutine(DestroyProp(3.0f));
	}

	private void OnFinishFallingProp() 
	{
		_doUpdate = false;

		if (_target != null) 
		{
			CheckHitRadius();
		}
	
		_attackObj.SetActive(false);
		_warningEffect.SetActive(false);
		_fallingEndEffect.SetActive(true);

		// The falling end effect gets two seconds before the whole prop is removed.
		StartCoroutine(DestroyProp(2.0f));
	}

	private IEnumerator DestroyProp(float delayTime) 
	{
		// With a zero or negative delay the object is destroyed at once.
		if (delayTime > 0) 
		{
			yield return new WaitForSeconds(delayTime);
		}
		
		Destroy(this.gameObject);
	}

	private void CheckHitRadius()
	{
		NavMeshAgent nav_agent = _target.GetComponentInChildren<NavMeshAgent>();
		// A target without a NavMeshAgent in itself or its children can never be hit.
		if (nav_agent == null) { return;}

		float dist  = Vector3.Distance(_target.transform.position, transform.position);

		// The hit range adds the agent's radius. For example, an _attackRadius of 2 and an agent
		// radius of 0.5 hit when the centres are closer than 2.5.
		if (dist < (_attackRadius + nav_agent.radius))
		{	
			if (_onHitCallback != null) { _onHitCallback(_ownerAniName, _target); }
		}
	}
}
