// Stand-in helper shared by the vendor stand-ins (no vendor type): a hidden object on the frame loop
// that lets a store, ad or SDK stand-in answer on a later frame, as the device's services do.
using System;
using System.Collections;
using UnityEngine;

namespace StandIns
{
	internal class VendorRunner : MonoBehaviour
	{
		static VendorRunner runner;

		// Runs the routine on the runner; its first step waits for the next frame.
		internal static void Run(IEnumerator routine)
		{
			if (runner == null)
			{
				GameObject go = new GameObject("VendorRunner");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<VendorRunner>();
			}
			runner.StartCoroutine(NextFrame(routine));
		}

		internal static void Later(Action act)
		{
			Run(Once(act));
		}

		static IEnumerator Once(Action act)
		{
			act();
			yield break;
		}

		static IEnumerator NextFrame(IEnumerator routine)
		{
			yield return null;
			while (routine.MoveNext()) yield return routine.Current;
		}

		internal static bool Online
		{
			get { return Application.internetReachability != NetworkReachability.NotReachable; }
		}
	}
}
