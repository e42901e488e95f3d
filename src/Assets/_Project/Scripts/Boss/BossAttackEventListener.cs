/*
 * Receives the animation events fired by the boss's attack motions and routes them. Warning areas
 * go to the static BossAttackPointManager, attack and prop events go to the BossAttackManager
 * found under this object's parent, and camera shake goes to PlayerTargetCamera. The manager
 * reference is set in Start, so attack events need Start to have run first.
 */
using UnityEngine;

/**
 * 보스 AI 모션에 들어있는 이벤트들을 받아 처리 하는 클래스
 */
public class BossAttackEventListener : MonoBehaviour
{
    /// <summary>
    /// Event kinds that AttackEventData.type can hold; Unity calls the handlers below by method
    /// name, not through this enum.
    /// </summary>
    public enum EventType
    {
        ShowWarningArea,            // 경고 영역 보이기
        ActiveBossAttackPoint,      // 보스 공격 포인트 활성화
    }

    private BossAttackManager   _bossAtkManager;

    private void Start()
    {
        // Searches from the parent down, so this listener must sit on a child of the boss root
        // that also holds a BossAttackManager.
        _bossAtkManager = transform.parent.gameObject.GetComponentInChildren<BossAttackManager>();
    }

    //------------------------------------------------------------------------------------------
    // Event Function
    //------------------------------------------------------------------------------------------
    void ShowWarningArea(AnimationEvent evt)
    {
        BossAttackPointManager.Instance.ShowWarningArea(evt.intParameter, evt.objectReferenceParameter);
    }

    //------------------------------------------------------------------------------------------
    void ActiveBossAttackPoint(AnimationEvent evt)
    {
        _bossAtkManager.AttackProcess(evt);
    }

    //------------------------------------------------------------------------------------------
    // evt 에서 캐릭터한테 붙어있는 프랍으로 공격할때 사용하는 메소드.
    void AttackWithProp(AnimationEvent evt)
    {
        string stateName;
        // A non-empty string parameter overrides the playing state's name, so a clip can attack
        // with the skill data stored under another state's name.
        if (evt.stringParameter != null && evt.stringParameter.Length > 0)
        {
            stateName = evt.stringParameter;
        }
        else
        {
            stateName = evt.animationState.name;
        }
        Object prefab = evt.objectReferenceParameter;
        // Events without a prop prefab are dropped, because PropAttackProcess instantiates the
        // prefab directly.
        if (prefab != null)
        {
            _bossAtkManager.PropAttackProcess(stateName, prefab);
        }
    }

    //------------------------------------------------------------------------------------------
    // Event Function
    void ShakeCamera(AnimationEvent evt)
    {
        // Skips the shake in scenes that have no player camera.
        if( PlayerTargetCamera.instance == null)
        {
            return;
        }
        PlayerTargetCamera.instance.ShakeCamera();
    }

    //------------------------------------------------------------------------------------------
}
