/*
 * Lazily provides one instance of T: the first Instance read searches the scene, otherwise spawns
 * a GameObject named after T, and OnDestroy clears the cached reference.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = create();
			}
			return instance;
			
		}
	}
	
	protected static T create()
	{
		T comp = FindObjectOfType<T>();
		if (comp == null)
		{
			comp = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
		}
		return comp;
	}

	protected virtual void OnDestroy()
	{
		instance = null;
	}
}
