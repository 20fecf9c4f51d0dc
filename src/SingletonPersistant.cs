/*
 * Generic base for one object per derived type that survives scene loads; instance and i share a
 * single lazily found static field.
 */
using UnityEngine;

public class SingletonPersistant<Instance> : MonoBehaviour where Instance: SingletonPersistant<Instance>
{
	private static Instance _instance;

	public static Instance instance {
		
		get{ if (SingletonPersistant<Instance>._instance == null) SingletonPersistant<Instance>._instance = GameObject.FindObjectOfType<Instance>(); return SingletonPersistant<Instance>._instance; }
		set { SingletonPersistant<Instance>._instance = value; }
	}

	public static Instance i {

		get{ if (SingletonPersistant<Instance>._instance == null) SingletonPersistant<Instance>._instance = GameObject.FindObjectOfType<Instance>(); return SingletonPersistant<Instance>._instance; }
		set { SingletonPersistant<Instance>._instance = value; }
	}

	protected virtual void Awake()
	{
		// The first object claims the slot and any other one destroys its GameObject, so after a
		// scene reload the original survives.
		if (!(instance))
		{
			instance = this as Instance;
		}
		else if (instance != this)
		{
			DestroyObject(gameObject);
		}
		DontDestroyOnLoad(gameObject);
	}

}
