/*
 * Two generic lazy singletons, one over GameEventHandler and one over MonoBehaviour, share the
 * same lookup. On first access to Instance, each reuses a T component already in the scene or
 * creates a GameObject named after T that carries a new T.
 */
using UnityEngine;

public abstract class EventSingleton<T> : GameEventHandler where T : EventSingleton<T>
{
	/// <summary>
	/// Each closed type T keeps its own cached instance.
	/// </summary>
	private static volatile T _instance;

	protected EventSingleton() { }

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(T)) as T;
				if (_instance == null)
				{
					GameObject singleton = new GameObject(typeof(T).Name, typeof(T));
					_instance = singleton.GetComponent<T>();
				}
			}

			return _instance;
		}
	}
}

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static volatile T _instance;

	protected MonoSingleton() { }

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(T)) as T;
				if (_instance == null)
				{
					GameObject singleton = new GameObject(typeof(T).Name, typeof(T));
					_instance = singleton.GetComponent<T>();
				}
			}

			return _instance;
		}
	}
}
