/*
 * Walks a lobby character between two positions. Move starts a position tween and switches to the
 * walk clip after 0.2 seconds. When the tween finishes, or a non-idle clip stops playing, the
 * character returns to idle. OnEnable loads the model, finds its Animation and moves its children
 * onto this object's layer; OnDisable releases them.
 */
using UnityEngine;
using System.Collections;

public class MissionCharacterAnimator : MonoBehaviour
{
	Animation anim;
	[SerializeField] TweenPosition m_tweenPos;
	[SerializeField] LobbyCharacterView m_pig;
	private string m_nowAniName;

	public void Move(Vector3 from, Vector3 to)
	{
		m_tweenPos.from = from;
		m_tweenPos.to = to;
		m_tweenPos.Reset();
		m_tweenPos.Play(true);
		StartCoroutine("DelayAnimaion",0.2f);
	}
	
	public void Stop()
	{
		m_tweenPos.enabled = false;
	}	
	public void SetPosition(Vector3 pos)
	{
		if(m_tweenPos != null)
			m_tweenPos.gameObject.transform.localPosition = pos;
	}

	IEnumerator DelayAnimaion(float t) 
    {
        yield return new WaitForSeconds(t);
        SetAnimation("walk");
    }

	public void SetAnimation(string aniName)
	{
		if(anim != null)
		{
			// A clip change is accepted only when going to or from idle, so a second non-idle clip
			// cannot replace the current one.
			if(aniName.Equals("idle") || m_nowAniName.Equals("idle"))
			{
				anim.Play(aniName);
				m_nowAniName = aniName;
			}
		}
		else
		{
			Debug.LogWarning("anim is null.");
		}
	}

	void Awake()
	{

	}
	void OnEnable()
	{
		m_pig.LoadCharacter(1, 700, false);
		if(m_pig != null)
		{
			anim = m_pig.gameObject.GetComponentInChildren<Animation>();
			TransformExtentions.LayerChildren(m_pig.transform, gameObject.layer);
		}

		SetAnimation("idle");
	}
	void OnDisable()
	{
		anim = null;
		m_pig.LoadCharacter(1, 0, false);
	}
	void Update()
	{
		if(anim != null)
		{
			// A finished walk clip falls back to idle here, even if the tween is still running.
			if(!anim.isPlaying && !m_nowAniName.Equals("idle"))
			{
				SetAnimation("idle");
			}
		}
		else
		{
			Debug.LogWarning("anim is null.");
		}
	}
	void OnTweenPositionFinish()
	{
		SetAnimation("idle");
	}
}
