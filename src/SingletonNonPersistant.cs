/*
 * Generic base holding one static instance per derived type; instance and i read the same field
 * and fall back to FindObjectOfType when it is empty.
 */
using UnityEngine;

public class SingletonNonPersistant<Instance> : MonoBehaviour where Instance: SingletonNonPersistant<Instance>
{
	private static Instance _instance;

	public static Instance instance {
		
		get{ if (SingletonNonPersistant<Instance>._instance == null) SingletonNonPersistant<Instance>._instance = GameObject.FindObjectOfType<Instance>(); return SingletonNonPersistant<Instance>._instance; }
		set { SingletonNonPersistant<Instance>._instance = value; }
	}

	public static Instance i {

		get{ if (SingletonNonPersistant<Instance>._instance == null) SingletonNonPersistant<Instance>._instance = GameObject.FindObjectOfType<Instance>(); return SingletonNonPersistant<Instance>._instance; }
		set { SingletonNonPersistant<Instance>._instance = value; }
	}

	protected virtual void Awake()
	{
		// Checks the field directly rather than the getter, so the first object to wake keeps the
		// slot; later ones are neither registered nor destroyed.
		if (SingletonNonPersistant<Instance>._instance == null)
		{
			instance = this as Instance;
		}
	}

}
