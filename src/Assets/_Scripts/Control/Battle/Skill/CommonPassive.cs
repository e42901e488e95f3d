/*
 * Holds an inspector-assigned passive skill array; Start does nothing.
 */
using UnityEngine;

public class CommonPassive : MonoBehaviour
{
    public PassiveSkillData[] passiveSkillList;

    void Start()
    {
    }
}
