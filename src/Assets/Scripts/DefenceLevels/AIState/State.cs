using UnityEngine;

// AI 상태 스크립트의 기반 (AI.CreateState 로 AI 오브젝트의 자식에 붙는다).
// AI 가 enabled 로 상태를 전환하므로 생성 직후에는 꺼져 있어야 한다.
public class State : MonoBehaviour
{
	protected AI _ai;
	protected AnimationController _aniCtrl;
	protected NavMeshAgent _navAgent;

	protected virtual void Awake()
	{
		enabled = false;
		Link();
	}

	// 상태 초기화 (AI 의 생성/리셋 시 호출)
	public virtual void Init()
	{
		Link();
	}

	private void Link()
	{
		if (null == transform.parent)
			return;

		_ai = transform.parent.GetComponent<AI>();
		if (null == _ai)
			return;

		_aniCtrl = _ai._aniCtrl;
		if (null == _aniCtrl)
			_aniCtrl = _ai.GetRootGameObject().GetComponentInChildren<AnimationController>();

		_navAgent = _ai._navAgent;
		if (null == _navAgent)
			_navAgent = _ai.GetRootGameObject().GetComponent<NavMeshAgent>();
	}
}
