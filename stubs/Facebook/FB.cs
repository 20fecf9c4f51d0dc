// Stand-in for the Facebook SDK's Facebook.Unity.FB: initialisation and app-activation events,
// recorded for the host (no network, no Facebook app on this device).
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			Engine.Record("facebook", "initialized");
			onInitComplete?.Invoke();
		}

		public static void ActivateApp()
		{
			Engine.Record("facebook", "app activated");
		}
	}
}
