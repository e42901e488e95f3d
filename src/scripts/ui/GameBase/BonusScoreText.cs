/*
 * Puts a copy of a label prefab under the HUD root that follows this object's transform, and
 * removes that copy when this component is destroyed.
 */
using UnityEngine;

public class BonusScoreText : MonoBehaviour {
    private UILabel mLabel;
    private GameObject mObj;

    public UILabel uiLabel
    {
        get { return mLabel; }
    }

    public void Init(GameObject prefab)
    {
        // With no HUD root, the component removes itself and creates nothing.
        if (HUDRoot.go == null)
        {
            Destroy(this);
            return;
        }
        mObj = NGUITools.AddChild(HUDRoot.go, prefab);
        mLabel = mObj.GetComponentInChildren<UILabel>();

        UIFollowTarget followTarget = mObj.AddComponent<UIFollowTarget>();
        followTarget.target = this.transform;
    }

    void OnDestroy()
    {
        if (null != mObj)
            Destroy(mObj);
    }
}
