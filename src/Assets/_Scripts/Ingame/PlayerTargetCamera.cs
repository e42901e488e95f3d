/*
 * Moves the main camera to follow a target: LateUpdate blends between the main and sub camera
 * poses saved when the target was first set, by camDelta_, and adds how far the target has moved
 * since then, clamped to an optional area. ZoomIn and ZoomOut animate camDelta_ toward 1 (sub
 * pose) or 0 (main pose). The sub camera is switched off in Awake and serves only as a saved pose.
 * The class exposes the live component through the static instance.
 */
using UnityEngine;
using System.Collections;

public class PlayerTargetCamera : MonoBehaviour
{
    public GameObject _mainCamera;
    public GameObject _subCamera;

    GameObject targetObject_;
    Vector3 mainPos_;
    Vector3 subPos_;
    Quaternion mainRot_;
    Quaternion subRot_;
    Vector3 initialTargetPos_;

    bool isBoundsExist_;
    /// <summary>
    /// Packs the clamp area as x = min x, y = max x, z = min z, w = max z.
    /// </summary>
    Vector4 bounds_;

    void Awake()
    {
        instance = this;
        _subCamera.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        instance = null;
    }

    public GameObject targetObject
    {
        get { return targetObject_; }
        set
        {
            // Poses and the start position are saved only when no target is set, so switching
            // targets directly keeps the old reference; setting null first makes the next target
            // save new ones.
            if (null == targetObject_)
            {
                // Main 카메라 위치 Take-off
                mainPos_ = _mainCamera.transform.position;
                subPos_ = _subCamera.transform.position;
                mainRot_ = _mainCamera.transform.rotation;
                subRot_ = _subCamera.transform.rotation;

                if (value != null)
                {
                    initialTargetPos_ = value.transform.position;
                }

				isBoundsExist_ = false;
                // A "CameraRange" mesh supplies the clamp area from its renderer bounds and is
                // destroyed after being read, so a later capture finds no area.
                GameObject go_rect = GameObject.Find("CameraRange");
                if (null != go_rect)
                {
                    MeshRenderer mr = go_rect.GetComponent<MeshRenderer>();
                    Bounds b = mr.bounds;

                    bounds_ = new Vector4(b.center.x - b.extents.x, b.center.x + b.extents.x, b.center.z - b.extents.z, b.center.z + b.extents.z);
                    Destroy(go_rect);
                    isBoundsExist_ = true;
                }
            }
            targetObject_ = value;
        }
    }

    void LateUpdate()
    {
        if (null == targetObject)
            return;

        // The main pose at camDelta_ 0 and the sub pose at 1 are shifted by the target's clamped
        // movement since it was first set.
        _mainCamera.transform.position = Vector3.Lerp(mainPos_, subPos_, camDelta_) + (GetTargetPosition() - initialTargetPos_);
        _mainCamera.transform.rotation = Quaternion.Slerp(mainRot_, subRot_, camDelta_);

    }

    Vector3 GetTargetPosition()
    {
        Vector3 p = targetObject.transform.position;

        if (isBoundsExist_)
        {
            p.x = Mathf.Clamp(p.x, bounds_.x, bounds_.y);
            p.z = Mathf.Clamp(p.z, bounds_.z, bounds_.w);
        }

        return p;
    }

    float camDelta_;

    /// <summary>
    /// Stops any running blend first, so zoom calls never fight each other.
    /// </summary>
    public void ZoomIn()
    {
        StopCoroutine("UpdateDelta");
        StartCoroutine("UpdateDelta", 1.0f);
    }

    public void ZoomOut()
    {
        StopCoroutine("UpdateDelta");
        StartCoroutine("UpdateDelta", 0.0f);
    }

    IEnumerator UpdateDelta(float to)
    {
        if (to > camDelta_)
        {
            while (to > camDelta_)
            {
                // 4 per second takes a full 0 to 1 blend in 0.25 s; the loop can overshoot, which
                // the final assignment corrects.
                camDelta_ += Time.deltaTime * 4.0f;
                yield return 0;
            }
        }
        else
        {
            while (to < camDelta_)
            {
                camDelta_ -= Time.deltaTime * 4.0f;
                yield return 0;
            }
        }

        camDelta_ = to;
    }

    public static PlayerTargetCamera instance;

    /// <summary>
    /// Delegates to a ShakeCamera component under the main camera and does nothing if there is
    /// none.
    /// </summary>
    public void ShakeCamera()
    {
        ShakeCamera shakeCam = _mainCamera.GetComponentInChildren<ShakeCamera>();
        if (shakeCam)
        {
            shakeCam.DoShake();
        }
    }
}
