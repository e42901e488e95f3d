/*
 * Keeps the boss's attack point objects and exposes the latest one as the static Instance. The
 * event listener uses it to place warning effects, and the attack manager uses it for range
 * checks, with points chosen by array index.
 */
using UnityEngine;

/**
 * 보스의 공격 포인터를 관리해주는 클래스. 공격 포인터는 보스의 오브젝트 트렌스폼 아래에 
 * 붙어있는 Empty Object를 사용합니다. 보스 공격 포인터에는 Trigger 용도로 BossAttackPointerTrigger
 * 을 붙입니다.
 */
public class BossAttackPointManager : MonoBehaviour
{
    /// <summary>
    /// Indices into this array are the attack point indices carried by animation events; Awake
    /// deactivates every entry.
    /// </summary>
    public GameObject[] _attackPointers = new GameObject[4];

    public static BossAttackPointManager Instance;

    private void Awake()
    {
        Instance = this;
        foreach (GameObject pointer in _attackPointers)
        {
            pointer.SetActive(false);
        }
    }

    private void OnDestroy() 
    {
        Instance = null;
    }

    public bool CheckRadius(GameObject attacker, GameObject target, int pointerIdx)
    {
        // Points without a BossAttackPointerTrigger never register a hit.
        BossAttackPointerTrigger trigger = _attackPointers[pointerIdx].GetComponent<BossAttackPointerTrigger>();
        if (trigger == null)
        {
            return false;
        }
        if (trigger.IsInRadius(pointerIdx, target))
        {            
            return true;
        }
        return false;
    }

    /// <summary>
    /// The warning effect copies the point's position and rotation; nothing here removes it.
    /// </summary>
    public void ShowWarningArea(int pointIdx, Object warningEffectPrefab)
    {
        Vector3 pos = _attackPointers[pointIdx].transform.position;
        Quaternion rot = _attackPointers[pointIdx].transform.rotation;
        Instantiate(warningEffectPrefab, pos, rot);
    }
    
}
