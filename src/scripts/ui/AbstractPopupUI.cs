using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 팝업의 바탕: instance 가 처음 불릴 때 "ui/{클래스 이름}.prefab" 을 만들어 감춰 두고,
/// OnShow 로 보이며 (다른 UI 카메라의 입력을 막는다), OnClose 로 닫으면서 eventListener.SendMessage(methodName) 한다.
/// 닫으면 오브젝트를 지운다 (AbstractPopupUI_NonDestroy 는 감추기만 한다).
/// </summary>
public abstract class AbstractPopupUI<T> : MonoBehaviour where T : AbstractPopupUI<T>
{
	protected UICamera rootCamera_;

	private GameObject eventListener_;
	private string methodName_;
	private bool isShown_;
	private List<UICamera> cameraList_ = new List<UICamera>();

	private static T instance_;
	public static T instance
	{
		get
		{
			if (null == instance_)
			{
				instance_ = FindObjectOfType(typeof(T)) as T;
				if (null == instance_)
				{
					instance_ = Create();
				}
				instance_.FindRootCamera();
			}
			return instance_;
		}
	}

	private static T Create()
	{
		string name = typeof(T).Name;
		GameObject asset = AssetBundleLoader.Load("ui/" + name + ".prefab", typeof(GameObject)) as GameObject;
		GameObject obj = (null != asset) ? (GameObject)Instantiate(asset, Vector3.zero, Quaternion.identity) : new GameObject(name);
		obj.name = name;

		T popup = obj.GetComponent<T>();
		if (null == popup)
		{
			popup = obj.AddComponent<T>();
		}
		popup.OnCreated();
		obj.SetActive(false);
		return popup;
	}

	protected virtual void OnCreated()
	{
	}

	private void FindRootCamera()
	{
		if (null != rootCamera_)
		{
			return;
		}
		UICamera[] cameras = GetComponentsInChildren<UICamera>(true);	// 감춰 둔 팝업에서도 찾는다
		rootCamera_ = (cameras.Length > 0) ? cameras[0] : null;
		if (null == rootCamera_)
		{
			rootCamera_ = gameObject.AddComponent<UICamera>();
		}
	}

	protected virtual void Awake()
	{
		FindRootCamera();
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDestroy()
	{
		if (isShown_)
		{
			EnableCollision(true);
		}
		if ((object)instance_ == (object)this)
		{
			instance_ = null;
		}
	}

	protected void OnShow(GameObject eventListener = null, string methodName = "")
	{
		eventListener_ = eventListener;
		methodName_ = methodName;

		if (!isShown_)
		{
			isShown_ = true;
			EnableCollision(false);
		}
		gameObject.SetActive(true);
	}

	protected virtual void OnClose()
	{
		if (isShown_)
		{
			isShown_ = false;
			EnableCollision(true);
		}

		GameObject eventListener = eventListener_;
		string methodName = methodName_;
		eventListener_ = null;
		methodName_ = string.Empty;

		Close();

		if (null != eventListener && !string.IsNullOrEmpty(methodName))
		{
			eventListener.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}
	}

	// 닫힌 팝업을 치운다.
	protected virtual void Close()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// false: 이 팝업 밖의 UI 카메라 입력을 막는다. true: 막았던 것을 되돌린다.
	/// </summary>
	public void EnableCollision(bool enable)
	{
		FindRootCamera();
		if (false == enable)
		{
			// 두 번 막아도 처음 막은 카메라들은 되돌릴 목록에 남는다.
			UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			foreach (UICamera camera in cameras)
			{
				if (null == camera || camera == rootCamera_)
				{
					continue;
				}
				if (camera.IsCollisionEnabled())
				{
					camera.EnableCollision(false);
					cameraList_.Add(camera);
				}
			}
		}
		else
		{
			foreach (UICamera camera in cameraList_)
			{
				if (null != camera)
				{
					camera.EnableCollision(true);
				}
			}
			cameraList_.Clear();
		}
	}
}

/// <summary>
/// 씬이 바뀌어도 남고, 닫으면 감추기만 하는 팝업.
/// </summary>
public abstract class AbstractPopupUI_NonDestroy<T> : AbstractPopupUI<T> where T : AbstractPopupUI<T>
{
	protected override void OnCreated()
	{
		DontDestroyOnLoad(gameObject);
	}

	protected override void Close()
	{
		gameObject.SetActive(false);
	}
}
