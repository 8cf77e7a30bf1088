// Stand-in for the Prime31 ad plug-ins (Fuse analytics and ads, Chartboost interstitials): prints
// each call. Fuse has no ad of its own; Chartboost keeps which places are cached.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FuseAPI
{
	public static event Action<int, int> AdAvailabilityResponse;

	public static void StartSession(string appId)
	{
		Engine.Say("Fuse: session " + appId);
	}

	/// <summary>Prints the event with its pairs, sorted by key.</summary>
	public static void RegisterEvent(string name, Hashtable values)
	{
		Engine.Say("Fuse: event " + name + " {" + string.Join(", ", values.Keys.Cast<object>().Select(k => k + "=" + values[k]).OrderBy(s => s, StringComparer.Ordinal)) + "}");
	}

	public static void ShowAd()
	{
		Engine.Say("Fuse: show ad");
	}

	/// <summary>Answers at once with 0: no ad available.</summary>
	public static void CheckAdAvailable()
	{
		Engine.Say("Fuse: no ad available");
		AdAvailabilityResponse?.Invoke(0, 0);
	}
}

namespace Prime31
{
	public static class ChartboostAndroid
	{
		static readonly HashSet<string> cached = new HashSet<string>();

		internal static void Reset()
		{
			cached.Clear();
		}

		public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
		{
			Engine.Say("Chartboost: init " + appId);
		}

		public static void setImpressionsUseActivities(bool useActivities)
		{
			Engine.Say("Chartboost: impressions use activities " + useActivities);
		}

		public static void cacheInterstitial(string location)
		{
			Engine.Say("Chartboost: cache interstitial " + location);
			cached.Add(location);
		}

		public static bool hasCachedInterstitial(string location)
		{
			return cached.Contains(location);
		}

		/// <summary>Shows the cached interstitial and uses up the cache.</summary>
		public static void showInterstitial(string location)
		{
			Engine.Say("Chartboost: show interstitial " + location);
			cached.Remove(location);
		}
	}
}
