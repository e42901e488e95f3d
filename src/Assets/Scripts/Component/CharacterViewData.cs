/*
 * Per-slot view settings for a character: a position and a Y rotation set in the inspector, plus
 * hidden runtime fields, with currentId_ starting at -1.
 */
using UnityEngine;

[System.Serializable]
public class CharacterViewData
{
    public Vector3 localPosition;
    public float rotateY;
    [HideInInspector]
    public float initialRotateY;
    [HideInInspector]
    public GameObject characterObj_;
    [HideInInspector]
    public bool hideShadow;
    [HideInInspector]
    public int currentId_ = -1;
}
