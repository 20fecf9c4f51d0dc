// Stand-in for the Google Mobile Ads SDK's setup types (GoogleMobileAds.Api): MobileAds, AdRequest,
// AdSize, the event arguments and the initialization status of the mediation adapters.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GoogleMobileAds.Common;
using StandIns;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		// The mediation networks whose adapters ship with the game (Android.Mediation clients).
		static readonly string[] adapters = { "AppLovin", "IronSource", "Tapjoy", "UnityAds" };

		// The adapters start on a later frame: ready while the device is online.
		public static void Initialize(Action<InitializationStatus> initCompleteAction)
		{
			Engine.Record("ad", "initialize");
			Stopwatch clock = Stopwatch.StartNew();
			VendorRunner.Later(() =>
			{
				bool online = VendorRunner.Online;
				Dictionary<string, AdapterStatus> map = new Dictionary<string, AdapterStatus>();
				foreach (string adapter in adapters)
					map[adapter] = new AdapterStatus(online ? AdapterState.Ready : AdapterState.NotReady,
						online ? "Ready" : "No network", (int)clock.ElapsedMilliseconds);
				Engine.Record("ad", "initialized, adapters " + (online ? "ready" : "not ready: no network"));
				initCompleteAction(new InitializationStatus(map));
			});
		}
	}

	public class AdapterStatus
	{
		public AdapterState InitializationState { get; private set; }
		public string Description { get; private set; }
		public int Latency { get; private set; }

		internal AdapterStatus(AdapterState state, string description, int latency)
		{
			InitializationState = state;
			Description = description;
			Latency = latency;
		}
	}

	public class InitializationStatus : IInitializationStatusClient
	{
		readonly Dictionary<string, AdapterStatus> map;

		internal InitializationStatus(Dictionary<string, AdapterStatus> map)
		{
			this.map = map;
		}

		public AdapterStatus getAdapterStatusForClassName(string className)
		{
			AdapterStatus status;
			return map.TryGetValue(className, out status) ? status : null;
		}
	}

	public class AdRequest
	{
		readonly Dictionary<string, string> extras = new Dictionary<string, string>();

		// How the request reads in the host's records.
		internal string Describe()
		{
			return extras.Count == 0 ? "" : " (" + string.Join("; ", extras.Select(e => e.Key + "=" + e.Value)) + ")";
		}

		public class Builder
		{
			readonly AdRequest request = new AdRequest();

			public Builder AddExtra(string key, string value)
			{
				request.extras[key] = value;
				return this;
			}

			public AdRequest Build()
			{
				return request;
			}
		}
	}

	public class AdSize
	{
		readonly int width, height;

		public AdSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// A width of -1 is the full width of the screen.
		internal string Describe()
		{
			return (width == -1 ? Screen.width : width) + "x" + height;
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	// Carries a loaded custom native template ad; the game loads none (the Common loader contract names it).
	public class CustomNativeEventArgs : EventArgs
	{
	}
}
