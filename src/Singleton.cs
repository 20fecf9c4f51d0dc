/*
 * Generic base that keeps one static instance per derived type, found lazily with
 * FindObjectOfType; instance and i are the same accessor. With isPersistent, the first awakened
 * object survives scene loads and later duplicates destroy their GameObject; otherwise each Awake
 * takes over the slot.
 */
using UnityEngine;

public class Singleton<Instance> : MonoBehaviour where Instance: Singleton<Instance>
{
	private static Instance _instance;
	[SerializeField]
	public bool isPersistent;

	public static Instance instance {
		
		get{ if (Singleton<Instance>._instance == null) Singleton<Instance>._instance = GameObject.FindObjectOfType<Instance>(); return Singleton<Instance>._instance; }
		set { Singleton<Instance>._instance = value; }
	}

	public static Instance i {

		get{ if (Singleton<Instance>._instance == null) Singleton<Instance>._instance = GameObject.FindObjectOfType<Instance>(); return Singleton<Instance>._instance; }
		set { Singleton<Instance>._instance = value; }
	}

	public virtual void Awake()
	{
		if (isPersistent)
		{
			if (!instance)
			{
				instance = this as Instance;
			}
			
			else if (instance != this)
			{
				DestroyObject(gameObject);
			}
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			instance = this as Instance;
		}
	}

}
