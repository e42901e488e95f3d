using UnityEngine;
using UnityEngine.SocialPlatforms;

/**
 * @info Switch dynamic atlas for the device
 */

public class AtlasSwitchController : MonoBehaviour
{
    public UIAtlas ReferenceAtlas;
	public bool localize;
	
	private GameObject ReplacementAtlas; // hold the replacement atlas
    private UIAtlas oldAtlas_;

    void Awake()
    {

		// When localize is false the atlas is swapped only if HD is unsupported, and IsHDSupported
		// always returns false, so the Resources copy is always loaded.
		if(localize == false)
		{
	        // return if HD atlas is supported on running device
	        if(IsHDSupported()) return;

	        // Load appropriate atlas
	        ReplacementAtlas = Resources.Load("atlas/" + ReferenceAtlas.name, typeof(GameObject)) as GameObject;
	        ReferenceAtlas.replacement = ReplacementAtlas.GetComponent<UIAtlas>();
		}
		else 
		{
			// The base language keeps the reference atlas. Other languages load a bundle prefab
			// named after ReferenceAtlas.
			if( LocalizationModule.IsBaseLanguage() ) return;

			ReplacementAtlas = AssetBundleLoader.Load("ui/" + ReferenceAtlas.name + ".prefab", typeof(GameObject)) as GameObject;
			ReferenceAtlas.replacement = ReplacementAtlas.GetComponent<UIAtlas>();
		}

    }

    bool IsHDSupported()
    {
        return false;
    }

    void OnDestroy()
    {
    }
}
