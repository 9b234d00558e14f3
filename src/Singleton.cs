using UnityEngine;

/// <summary>
/// Instance is the live T, or a new GameObject named after T with T added (so its Awake runs),
/// kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T mInstance;

	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType<T>();
				if (mInstance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<T>();
				}
			}
			return mInstance;
		}
	}
}
