using UnityEngine;

/// <summary>
/// Fires once, when the local player touches it; the group index is read from this object's name.
/// </summary>
public class RegenTrigger : MonoBehaviour
{
    bool isEnabled_ = true;

    private void OnTriggerEnter(Collider other)
    {
        if (isEnabled_)
        {
            if (other.gameObject == LevelManager.instance.GetMyPlayer())
            {
                // Cleared before the regen call, so each trigger starts a regen at most once.
                isEnabled_ = false;

                // 트리거 이벤트에 할당되어있는 그룹 중에 조건을 만족하는 그룹을 하나 선택해 리젠 목록 리스트에 포함시킨다.
                int groupIndex = CommonUtil.GetNumberFromString(name);

                LevelRoundData.instance.RegenTrigger(groupIndex);
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Forwarding Stay also fires when the player is already inside the collider once it
        // becomes active.
        OnTriggerEnter(other);
    }

}
