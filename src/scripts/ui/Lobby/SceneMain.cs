/*
 * Lets a lobby sub-scene delay its setup until it is first shown. The subclass's
 * SceneMainAttribute names the scene it registers under with LobbySceneBase.
 */
using UnityEngine;
using System;

public class SceneMainAttribute : Attribute
{
	public SceneMainAttribute (LobbyScene type)
	{
		scene = type;
	}
	
	public LobbyScene scene { get; private set; }
}

/// <summary>
/// T must carry SceneMainAttribute as its first custom attribute, or the cast in Awake yields null
/// and the registration fails.
/// </summary>
public class SceneMain<T>:MonoBehaviour where T:MonoBehaviour{

	private GameObject enablerObject;
	private bool isFirstRun = true;
	
	protected virtual void Awake()
	{
		// 처음 Awake와 Start로 실행되지 않도록
		gameObject.SetActive(false);
		
		// enablerObject 가 Active 될때 Awake, Start가 실행됨
		enablerObject = gameObject.transform.GetChild(0).gameObject;
		enablerObject.SetActive(true);
		
		var type = typeof(T);
		var baseData = type.GetCustomAttributes(false);
		LobbySceneBase.instance.SetSubScene( (baseData[0] as SceneMainAttribute).scene, gameObject);
	}
	
	protected virtual void OnAwake()
	{
	}
	
	protected virtual void OnStart()
	{
	}
	
	/// <summary>
	/// Awake deactivates the object, so this runs only when it is later shown. OnAwake and OnStart
	/// then run once, on the first enable while the first child is active in the hierarchy.
	/// </summary>
	protected virtual void OnEnable()
	{
		if(isFirstRun == true)
		{
			if(enablerObject.activeInHierarchy)
			{
				// OnStart 가 준비되지 않았다면 OnStart를 직접 실행
				OnAwake();
				OnStart();
				
				isFirstRun = false;
			}
		}
	}
}
