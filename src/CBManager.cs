/*
 * Starts the ad, analytics and leaderboard services at launch, sends launch, download and update
 * events to FuseAPI, and shows interstitial ads when other code calls ShowAds. Ad requests
 * alternate between showing a cached ChartboostAndroid interstitial directly and asking FuseAPI
 * for one. The FuseAPI answer comes back through HandleAdAvailabilityResponse, which falls back to
 * ChartboostAndroid when no ad is available. Every event payload is built in the shared static
 * FuseData table, which each sender clears first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class CBManager : MonoBehaviour
{
	/// <summary>
	/// Subscribed here and removed in OnDisable, so re-enabling the object does not add the handler
	/// a second time.
	/// </summary>
	private void OnEnable()
	{
		FuseAPI.AdAvailabilityResponse += this.HandleAdAvailabilityResponse;
	}

	/// <summary>
	/// A positive arg1 shows a FuseAPI ad. Zero tries the cached ChartboostAndroid interstitial and
	/// recaches it either way. A negative value does nothing.
	/// </summary>
	private void HandleAdAvailabilityResponse(int arg1, int arg2)
	{
		if (arg1 > 0)
		{
			Debug.Log("AD AVAILABLE");
			CBManager.FuseData.Clear();
			CBManager.FuseData.Add("Meditation Network", "Fusebox");
			FuseAPI.RegisterEvent("Ad Show", CBManager.FuseData);
			FuseAPI.ShowAd();
		}
		else if (arg1 == 0)
		{
			Debug.Log("AD NOT AVAILABLE");
			if (ChartboostAndroid.hasCachedInterstitial("GameOver"))
			{
				ChartboostAndroid.showInterstitial("GameOver");
				CBManager.FuseData.Clear();
				CBManager.FuseData.Add("Meditation Network", "Chartboost");
				FuseAPI.RegisterEvent("Ad Show", CBManager.FuseData);
			}
			else
			{
				Debug.Log("Cache not Interstitialed");
			}
			CBManager.cacheInterstitial();
		}
	}

	private void OnDisable()
	{
		FuseAPI.AdAvailabilityResponse -= this.HandleAdAvailabilityResponse;
	}

	private void Awake()
	{
		// The tutorial stays active until TutCount reaches GD.TUTORIALLIMIT.
		GD.tutorialMode = PlayerPrefs.GetInt("TutCount", 0) < GD.TUTORIALLIMIT;
		// An existing TutCount marks the game as already downloaded, so SendLaunchInfo will not
		// send a "Game Download" event.
		if (PlayerPrefs.HasKey("TutCount"))
		{
			PlayerPrefs.SetInt("IsDownloaded", 1);
		}
		// With no saved version the current one is assumed, so a fresh install is never reported
		// as an update.
		if (PlayerPrefs.HasKey("CurrentVersion"))
		{
			this.version = PlayerPrefs.GetFloat("CurrentVersion");
		}
		else
		{
			this.version = CBManager.APP_VERSION;
		}
	}

	private void Start()
	{
		FuseAPI.StartSession("YOUR_FUSE_APP_ID");
		ChartboostAndroid.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE", true);
		ChartboostAndroid.setImpressionsUseActivities(true);
		Swarm.init(0, "YOUR_SWARM_APP_KEY");
		CBManager.cacheInterstitial();
		// SendLaunchInfo runs before UpdateVersion because it may reset version to APP_VERSION on
		// the first launch, which makes UpdateVersion return early.
		this.SendLaunchInfo();
		this.UpdateVersion();
	}

	public void SendLaunchInfo()
	{
		CBManager.FuseData.Clear();
		CBManager.FuseData.Add("Device", SystemInfo.deviceModel);
		CBManager.FuseData.Add("OS", SystemInfo.operatingSystem);
		CBManager.FuseData.Add("Language", Application.systemLanguage.ToString());
		CBManager.FuseData.Add("Day", DateTime.Now.DayOfWeek.ToString());
		CBManager.FuseData.Add("Version", this.version);
		// On the first launch "Version" is replaced with APP_VERSION; Remove comes first because
		// Hashtable.Add throws on an existing key. The same payload is then sent as both "Game
		// Download" and "Game Launch".
		if (PlayerPrefs.GetInt("IsDownloaded", 0) == 0)
		{
			CBManager.FuseData.Remove("Version");
			CBManager.FuseData.Add("Version", CBManager.APP_VERSION);
			FuseAPI.RegisterEvent("Game Download", CBManager.FuseData);
			this.version = CBManager.APP_VERSION;
			PlayerPrefs.SetInt("IsDownloaded", 1);
		}
		FuseAPI.RegisterEvent("Game Launch", CBManager.FuseData);
	}

	private void UpdateVersion()
	{
		// Example: a saved 7 with APP_VERSION 8 sends "v7 - v8" and saves 8, so the next launch
		// returns here.
		if (CBManager.APP_VERSION <= this.version)
		{
			return;
		}
		CBManager.FuseData.Clear();
		CBManager.FuseData.Add("Device", SystemInfo.deviceModel);
		CBManager.FuseData.Add("OS", SystemInfo.operatingSystem);
		CBManager.FuseData.Add("Language", Application.systemLanguage.ToString());
		CBManager.FuseData.Add("Day", DateTime.Now.DayOfWeek.ToString());
		CBManager.FuseData.Add("Update from", "v" + this.version);
		CBManager.FuseData.Add("Update to", "v" + CBManager.APP_VERSION);
		CBManager.FuseData.Add("Update from - to", "v" + this.version + " - v" + CBManager.APP_VERSION);
		FuseAPI.RegisterEvent("Game Update", CBManager.FuseData);
		PlayerPrefs.SetFloat("CurrentVersion", CBManager.APP_VERSION);
	}

	public static void ShowAds()
	{
		if (PlayerPrefs.GetInt("RemoveAds", 0) == 1)
		{
			return;
		}
		CBManager.ShowChartboostAds();
	}

	/// <summary>
	/// adCount alternates the two paths: odd counts ask FuseAPI and even counts show
	/// ChartboostAndroid directly, so the first call goes to FuseAPI. The counter is static and is
	/// not saved, so it restarts each session.
	/// </summary>
	private static void ShowChartboostAds()
	{
		CBManager.adCount++;
		if (CBManager.adCount % 2 == 0)
		{
			if (ChartboostAndroid.hasCachedInterstitial("GameOver"))
			{
				ChartboostAndroid.showInterstitial("GameOver");
				CBManager.FuseData.Clear();
				CBManager.FuseData.Add("Meditation Network", "Chartboost");
				FuseAPI.RegisterEvent("Ad Show", CBManager.FuseData);
			}
			else
			{
				Debug.Log("Cache not Interstitialed");
			}
			CBManager.cacheInterstitial();
		}
		else
		{
			FuseAPI.CheckAdAvailable();
		}
	}

	private static void cacheInterstitial()
	{
		ChartboostAndroid.cacheInterstitial("GameOver");
	}

	private void OnApplicationQuit()
	{
	}

	public static Hashtable FuseData = new Hashtable();

	public const float APP_VERSION = 8f;

	private float version;

	public static int adCount;
}
