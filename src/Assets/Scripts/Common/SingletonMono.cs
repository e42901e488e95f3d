using UnityEngine;

/// <summary>
/// 씬이 바뀌어도 남는 MonoBehaviour 싱글톤. Instance 가 처음 불릴 때 씬에서 찾고, 없으면 만든다.
/// </summary>
public class SingletonMono<T> : SingletonMono_DestoryType<T> where T : MonoBehaviour
{
	public static new T Instance
	{
		get
		{
			bool created = IsCreated();
			T instance = SingletonMono_DestoryType<T>.Instance;
			if (!created)
			{
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}
}

/// <summary>
/// 씬과 함께 없어지는 MonoBehaviour 싱글톤 (DontDestroyOnLoad 하지 않는다).
/// </summary>
public class SingletonMono_DestoryType<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance_;

	public static T Instance
	{
		get
		{
			if (null == instance_)
			{
				instance_ = FindObjectOfType(typeof(T)) as T;
				if (null == instance_)
				{
					GameObject obj = new GameObject(typeof(T).Name);
					instance_ = obj.AddComponent<T>();
				}
			}
			return instance_;
		}
	}

	public static bool IsCreated()
	{
		return null != instance_;
	}

	protected virtual void OnDestroy()
	{
		if ((object)instance_ == (object)this)
		{
			instance_ = null;
		}
	}
}
