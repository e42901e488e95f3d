/*
 * Creates a HUD copy of a prefab under HUDRoot that follows this object's transform, and exposes
 * its texture and sprite. If HUDRoot is missing, only this component is removed.
 */
using UnityEngine;

public class ProfileImage : MonoBehaviour {
	
	UITexture mTexture;
	UISprite mSprite;
	
	public UITexture uiTexture {	get { return mTexture; } }
	public UISprite uiSprite { get { return mSprite; } }
    
    public void Init(GameObject prefab) {
        if(HUDRoot.go == null) {
            Destroy(this);
            return;
        }
        GameObject obj = NGUITools.AddChild(HUDRoot.go, prefab); 
        
        mTexture = obj.GetComponentInChildren<UITexture>();
		mSprite = obj.GetComponentInChildren<UISprite>();
        
        obj.AddComponent<UIFollowTarget>().target = this.transform;
        
    }
	
	void OnDestroy() {
		// Removes the texture's grandparent along with this component; nothing is destroyed if
		// Init never found a texture.
		if (null != mTexture)
			Destroy(mTexture.transform.parent.parent.gameObject);
	}
}
