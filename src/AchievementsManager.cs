/*
 * Unlocks and announces achievements from a fixed table of entries, each keyed by a dotted string
 * ID. Gameplay code calls the int overload of CheckAchievement with a value, a mode number and a
 * type. That overload snaps the value to a threshold, builds the key and starts a coroutine. The
 * coroutine looks the key up, reports the entry to SwarmAchievement and FuseAPI, slides in a
 * banner with its message and marks it achieved. Achieved state is kept in PlayerPrefs under each
 * entry's PrefKey and copied into IsAchieved by FetchStatus at Start, so later calls skip an entry
 * that is already marked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementsManager : MonoBehaviour
{
	/// <summary>
	/// Sets the static INST reference; if more than one instance exists, the last one to wake
	/// overwrites it.
	/// </summary>
	private void Awake()
	{
		AchievementsManager.INST = this;
	}

	/// <summary>
	/// Loads the saved flags when the object starts; until then every entry's IsAchieved keeps its
	/// default of false.
	/// </summary>
	private void Start()
	{
		this.FetchStatus();
	}

	/// <summary>
	/// Refreshes each entry's IsAchieved from PlayerPrefs: only a stored 1 counts as achieved, and
	/// a missing key reads as 0.
	/// </summary>
	public void FetchStatus()
	{
		foreach (AchievementsManager.AchievementsData achievementsData in this.achivements)
		{
			achievementsData.IsAchieved = (PlayerPrefs.GetInt(achievementsData.PrefKey, 0) == 1);
		}
	}

	/// <summary>
	/// Maps a raw value to the single achievement key it can unlock and starts the lookup
	/// coroutine. Score and Bank values are rounded down to the highest threshold reached, so only
	/// that tier is checked: banking 75 in mode 30 gives "bank.60.mode30", and the 30 and 40 tiers
	/// are not checked by that call. Join, GameOver and Bankable values pass through unchanged, so
	/// the caller must pass the exact number in the ID, such as 58 for "join.58.mode20". mode must
	/// be 20, 30 or 40 to match any entry.
	/// </summary>
	public void CheckAchievement(int score, int mode, AchievementsManager.AchievementsType t)
	{
		// While the tutorial is active, no achievement is checked at all.
		if (GD.tutorialMode)
		{
			return;
		}
		switch (t)
		{
		// Score thresholds are 5000, 10000, 25000, 50000 and 100000, and anything under 5000
		// returns without a check. Example: 30000 becomes 25000.
		case AchievementsManager.AchievementsType.Score:
			if (score >= 100000)
			{
				score = 100000;
			}
			else if (score >= 50000)
			{
				score = 50000;
			}
			else if (score >= 25000)
			{
				score = 25000;
			}
			else if (score >= 10000)
			{
				score = 10000;
			}
			else
			{
				if (score < 5000)
				{
					return;
				}
				score = 5000;
			}
			break;
		// Bank thresholds run 20, 30, 40, 60, 100, 160, 240, 360 and 480, and anything under 20
		// returns. A tier with no entry for that mode, such as 20 in mode 40, ends in the "not
		// available" log.
		case AchievementsManager.AchievementsType.Bank:
			if (score >= 480)
			{
				score = 480;
			}
			else if (score >= 360)
			{
				score = 360;
			}
			else if (score >= 240)
			{
				score = 240;
			}
			else if (score >= 160)
			{
				score = 160;
			}
			else if (score >= 100)
			{
				score = 100;
			}
			else if (score >= 60)
			{
				score = 60;
			}
			else if (score >= 40)
			{
				score = 40;
			}
			else if (score >= 30)
			{
				score = 30;
			}
			else
			{
				if (score < 20)
				{
					return;
				}
				score = 20;
			}
			break;
		}
		// The key is the lowercased type name, the snapped value, and "mode" followed by the mode
		// number. Example: Score, 12000 and mode 20 give "score.10000.mode20". Renaming an
		// AchievementsType member changes every key built for it.
		string text = t.ToString().ToLower() + "." + score + ".mode" + mode;
		// The first five Bank tiers in mode 20 are stored under IDs of a different shape, so their
		// built keys are rewritten to match those entries exactly.
		if (text.Equals("bank.20.mode20"))
		{
			text = "bank20.openac";
		}
		else if (text.Equals("bank.30.mode20"))
		{
			text = "bank30.premiumac";
		}
		else if (text.Equals("bank.40.mode20"))
		{
			text = "bank40.silveacc";
		}
		else if (text.Equals("bank.60.mode20"))
		{
			text = "bank60.goldenacc";
		}
		else if (text.Equals("bank.100.mode20"))
		{
			text = "bank100.platinumacc";
		}
		// The lookup runs as a coroutine, so the report and the banner come half a second after
		// this call.
		base.StartCoroutine(this.CheckAchievement(text));
	}

	/// <summary>
	/// Finds the entry whose IOSID equals the key, then reports, shows and saves it if it is not
	/// yet achieved. The scan covers the whole list without stopping, so if two entries shared an
	/// ID the later one would be used.
	/// </summary>
	public IEnumerator CheckAchievement(string iOSID)
	{
		yield return new WaitForSeconds(0.5f);
		AchievementsManager.AchievementsData data = null;
		foreach (AchievementsManager.AchievementsData achievementsData in this.achivements)
		{
			if (achievementsData.IOSID.Equals(iOSID))
			{
				data = achievementsData;
			}
		}
		// An unknown key is only logged, and an already achieved entry is logged and skipped; in
		// both cases nothing is reported or saved.
		if (data == null)
		{
			UnityEngine.Debug.Log("Achievement: " + iOSID + " not available");
		}
		else if (data.IsAchieved)
		{
			UnityEngine.Debug.Log("Achievement " + iOSID + " all ready reported");
		}
		else
		{
			// The platform report uses the numeric AndroidID, while the lookup uses IOSID and the
			// saved flag uses PrefKey.
			this.ReportAchievement(data.AndroidID);
			// Builds a readable mode label for analytics from the third dotted part of the ID. The
			// five mode-20 bank IDs have only two parts ("bank20.openac" splits into "bank20" and
			// "openac"), so they fall back to "Bank 20".
			string[] modes = iOSID.Split('.');
			string mode = string.Empty;
			if (modes.Length > 2)
			{
				mode = modes[2];
			}
			else
			{
				mode = "Bank 20";
			}
			// A third part other than mode20, mode30 or mode40 is passed on unchanged.
			switch (mode.ToLower())
			{
			case "mode20":
				mode = "Bank 20";
				break;
			case "mode30":
				mode = "Bank 30";
				break;
			case "mode40":
				mode = "Bank 40";
				break;
			}
			this.ReportAchievementFusebox(mode, data.NameForAnalytics);
			// The message goes into a field because ShowAchievement takes no arguments and reads
			// it from there.
			this.msg = data.Message;
			this.ShowMessage();
			// FetchStatus reads this stored 1 back on the next start, and the in-memory flag makes
			// later calls in this session skip the entry.
			PlayerPrefs.SetInt(data.PrefKey, 1);
			data.IsAchieved = true;
		}
		yield break;
	}

	/// <summary>
	/// Unlocks on SwarmAchievement by the entry's numeric ID.
	/// </summary>
	private void ReportAchievement(int achievementID)
	{
		SwarmAchievement.unlockAchievement(achievementID);
	}

	/// <summary>
	/// Sends two FuseAPI events with the same pair reversed: first keyed by the analytics name with
	/// the mode label as value, then keyed by the mode label with the name as value. FuseData is a
	/// static table shared with CBManager, so it is cleared before each fill; Hashtable.Add throws
	/// if a key is already present.
	/// </summary>
	private void ReportAchievementFusebox(string mode, string achievement)
	{
		CBManager.FuseData.Clear();
		CBManager.FuseData.Add(achievement, mode);
		FuseAPI.RegisterEvent("Achievements", CBManager.FuseData);
		CBManager.FuseData.Clear();
		CBManager.FuseData.Add(mode, achievement);
		FuseAPI.RegisterEvent("Achievements-Vice Versa", CBManager.FuseData);
	}

	/// <summary>
	/// Does nothing when there is no message; otherwise it starts ShowAchievement by its name as a
	/// string, so renaming that method breaks the banner without a compile error.
	/// </summary>
	public void ShowMessage()
	{
		if (string.IsNullOrEmpty(this.msg))
		{
			return;
		}
		base.StartCoroutine("ShowAchievement");
	}

	/// <summary>
	/// Slides this object to y 0 over half a second, holds it there, then slides it to y 5 over
	/// half a second. The two waits add up to 2.5 seconds before the exit move starts. The text is
	/// set before the first move, so the banner arrives already showing the new message.
	/// </summary>
	private IEnumerator ShowAchievement()
	{
		this.AchievementMsg.text = this.msg;
		iTween.MoveTo(base.gameObject, iTween.Hash("y", 0, "time", 0.5f, "easeType", iTween.EaseType.easeInOutCubic));
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForSeconds(2f);
		iTween.MoveTo(base.gameObject, iTween.Hash("y", 5, "time", 0.5f, "easeType", iTween.EaseType.easeInOutCubic));
		yield break;
	}

	/// <summary>
	/// Set in Awake and stays null until an AchievementsManager wakes.
	/// </summary>
	public static AchievementsManager INST;

	/// <summary>
	/// Each entry takes an index, the key matched by CheckAchievement, the numeric ID sent by
	/// ReportAchievement, the analytics name, the banner text and an optional PrefKey. The
	/// constructor does not store the index. Only the first five entries set their own PrefKey; the
	/// rest save their flag under their key. New entries must follow the "type.value.modeN" format
	/// that CheckAchievement builds, or they can never be matched.
	/// </summary>
	public List<AchievementsManager.AchievementsData> achivements = new List<AchievementsManager.AchievementsData>
	{
		new AchievementsManager.AchievementsData(0, "bank20.openac", 22531, "Bank 20+", "Wow! you have banked 20+\nin Easy Level", "AccountOpened"),
		new AchievementsManager.AchievementsData(1, "bank30.premiumac", 22533, "Bank 30+", "Wow! you have banked 30+\nin Easy Level", "PremiumAccount"),
		new AchievementsManager.AchievementsData(2, "bank40.silveacc", 22535, "Bank 40+", "Wow! you have banked 40+\nin Easy Level", "SilverAccount"),
		new AchievementsManager.AchievementsData(3, "bank60.goldenacc", 22537, "Bank 60+", "Wow! you have banked 60+\nin Easy Level", "GoldenAccount"),
		new AchievementsManager.AchievementsData(4, "bank100.platinumacc", 22539, "Bank 100+", "Wow! you have banked 100+\nin Easy Level", "PlatinumAccount"),
		new AchievementsManager.AchievementsData(5, "bank.160.mode20", 22709, "Bank 160+", "Wow! you have banked 160+\nin Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(6, "bank.240.mode20", 22711, "Bank 240+", "Wow! you have banked 240+\nin Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(7, "bank.360.mode20", 22713, "Bank 360+", "Wow! you have banked 360+\nin Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(8, "bank.480.mode20", 22715, "Bank 480+", "Wow! you have banked 480+\nin Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(9, "score.5000.mode20", 22717, "Score 5000+", "Wow! you scored 5000+\nin Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(10, "score.10000.mode20", 22719, "Score 10000+", "Wow! you scored 10000+\nin Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(11, "score.25000.mode20", 22721, "Score 25000+", "Wow! you scored 25000+\nin Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(12, "score.50000.mode20", 22723, "Score 50000+", "Wow! you scored 50000+\nin Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(13, "score.100000.mode20", 22725, "Score 100000+", "Wow! you scored 100000+\nin Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(14, "join.54.mode20", 22707, "Join 5 4's", "Superb, you joined 5 4's in\nEasy Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(15, "join.58.mode20", 22727, "Join 5 8's", "Superb, you joined 5 8's in\nEasy Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(16, "join.516.mode20", 22729, "Join 5 16's", "Superb, you joined 5 16's in\nEasy Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(17, "join.532.mode20", 22731, "Join 5 32's", "Superb, you joined 5 32's in\nEasy Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(18, "join.564.mode20", 22733, "Join 5 64's", "Superb, you joined 5 64's in\nEasy Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(19, "join.84.mode20", 22735, "Join 8 4's", "Superb, you joined 8 4's in\nEasy Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(20, "join.88.mode20", 22737, "Join 8 8's", "Superb, you joined 8 8's in\nEasy Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(21, "join.816.mode20", 22739, "Join 8 16's", "Superb, you joined 8 16's in\nEasy Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(22, "gameover.5.mode20", 22741, "Gameover in 5 move", "Oops you failed Easy Mode\nin just 5 moves", string.Empty),
		new AchievementsManager.AchievementsData(23, "bankable.5.mode20", 22743, "5 Bankable", "Fantastic, you have 5 bankable tile\non board in Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(24, "bankable.6.mode20", 22745, "6 Bankable", "Fantastic, you have 6 bankable tile\non board in Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(25, "bankable.7.mode20", 22747, "7 Bankable", "Fantastic, you have 7 bankable tile\non board in Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(26, "bankable.8.mode20", 22749, "8 Bankable", "Fantastic, you have 8 bankable tile\non board in Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(27, "bankable.9.mode20", 22751, "9 Bankable", "Fantastic, you have 9 bankable tile\non board in Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(28, "bankable.10.mode20", 22753, "10 Bankable", "Fantastic, you have 10 bankable tile\non board in Easy Mode", string.Empty),
		new AchievementsManager.AchievementsData(29, "bank.30.mode30", 22755, "Bank 30+", "Wow! you have banked 30+\nin Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(30, "bank.40.mode30", 22757, "Bank 40+", "Wow! you have banked 40+\nin Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(31, "bank.60.mode30", 22759, "Bank 60+", "Wow! you have banked 60+\nin Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(32, "bank.100.mode30", 22761, "Bank 100+", "Wow! you have banked 100+\nin Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(33, "bank.160.mode30", 22765, "Bank 160+", "Wow! you have banked 160+\nin Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(34, "bank.240.mode30", 22767, "Bank 240+", "Wow! you have banked 240+\nin Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(35, "bank.360.mode30", 22769, "Bank 360+", "Wow! you have banked 360+\nin Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(36, "bank.480.mode30", 22771, "Bank 480+", "Wow! you have banked 480+\nin Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(37, "score.5000.mode30", 22773, "Score 5000+", "Wow! you scored 5000+\nin Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(38, "score.10000.mode30", 22775, "Score 10000+", "Wow! you scored 10000+\nin Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(39, "score.25000.mode30", 22777, "Score 25000+", "Wow! you scored 25000+\nin Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(40, "score.50000.mode30", 22779, "Score 50000+", "Wow! you scored 50000+\nin Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(41, "score.100000.mode30", 22781, "Score 100000+", "Wow! you scored 100000+\nin Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(42, "join.54.mode30", 22783, "Join 5 4's", "Superb, you joined 5 4's in\nModerate Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(43, "join.58.mode30", 22785, "Join 5 8's", "Superb, you joined 5 8's in\nModerate Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(44, "join.516.mode30", 22787, "Join 5 16's", "Superb, you joined 5 16's in\nModerate Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(45, "join.532.mode30", 22789, "Join 5 32's", "Superb, you joined 5 32's in\nModerate Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(46, "join.564.mode30", 22791, "Join 5 64's", "Superb, you joined 5 64's in\nModerate Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(47, "join.84.mode30", 22793, "Join 8 4's", "Superb, you joined 8 4's in\nModerate Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(48, "join.88.mode30", 22795, "Join 8 8's", "Superb, you joined 8 8's in\nModerate Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(49, "join.816.mode30", 22797, "Join 8 16's", "Superb, you joined 8 16's in\nModerate Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(50, "gameover.5.mode30", 22799, "Gameover in 5 moves", "Oops you failed Moderate Mode\nin just 5 moves", string.Empty),
		new AchievementsManager.AchievementsData(51, "bankable.5.mode30", 22801, "5 Bankable", "Fantastic, you have 5 bankable tile\non board in Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(52, "bankable.6.mode30", 22803, "6 Bankable", "Fantastic, you have 6 bankable tile\non board in Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(53, "bankable.7.mode30", 22805, "7 Bankable", "Fantastic, you have 7 bankable tile\non board in Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(54, "bankable.8.mode30", 22807, "8 Bankable", "Fantastic, you have 8 bankable tile\non board in Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(55, "bankable.9.mode30", 22809, "9 Bankable", "Fantastic, you have 9 bankable tile\non board in Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(56, "bankable.10.mode30", 22811, "10 Bankable", "Fantastic, you have 10 bankable tile\non board in Moderate Mode", string.Empty),
		new AchievementsManager.AchievementsData(57, "bank.40.mode40", 22813, "Bank 40+", "Wow! you have banked 40+\nin Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(58, "bank.60.mode40", 22815, "Bank 60+", "Wow! you have banked 60+\nin Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(59, "bank.100.mode40", 22817, "Bank 100+", "Wow! you have banked 100+\nin Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(60, "bank.160.mode40", 22819, "Bank 160+", "Wow! you have banked 160+\nin Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(61, "bank.240.mode40", 22821, "Bank 240+", "Wow! you have banked 240+\nin Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(62, "bank.360.mode40", 22823, "Bank 360+", "Wow! you have banked 360+\nin Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(63, "bank.480.mode40", 22825, "Bank 480+", "Wow! you have banked 480+\nin Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(64, "score.5000.mode40", 22827, "Score 5000+", "Wow! you scored 5000+\nin Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(65, "score.10000.mode40", 22829, "Score 10000+", "Wow! you scored 10000+\nin Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(66, "score.25000.mode40", 22831, "Score 25000+", "Wow! you scored 25000+\nin Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(67, "score.50000.mode40", 22833, "Score 50000+", "Wow! you scored 50000+\nin Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(68, "score.100000.mode40", 22835, "Score 100000+", "Wow! you scored 100000+\nin Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(69, "join.54.mode40", 22837, "Join 5 4's", "Superb, you joined 5 4's in\nDifficult Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(70, "join.58.mode40", 22839, "Join 5 8's", "Superb, you joined 5 8's in\nDifficult Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(71, "join.516.mode40", 22841, "Join 5 16's", "Superb, you joined 5 16's in\nDifficult Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(72, "join.532.mode40", 22843, "Join 5 32's", "Superb, you joined 5 32's in\nDifficult Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(73, "join.564.mode40", 22845, "Join 5 64's", "Superb, you joined 5 64's in\nDifficult Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(74, "join.84.mode40", 22847, "Join 8 4's", "Superb, you joined 8 4's in\nDifficult Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(75, "join.88.mode40", 22849, "Join 8 8's", "Superb, you joined 8 8's in\nDifficult Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(76, "join.816.mode40", 22851, "Join 8 16's", "Superb, you joined 8 16's in\nDifficult Mode with one move", string.Empty),
		new AchievementsManager.AchievementsData(77, "gameover.5.mode40", 22853, "Gameover in 5 move", "Oops you failed Difficult Mode\nin just 5 moves", string.Empty),
		new AchievementsManager.AchievementsData(78, "bankable.5.mode40", 22855, "5 Bankable", "Fantastic, you have 5 bankable tile\non board in Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(79, "bankable.6.mode40", 22857, "6 Bankable", "Fantastic, you have 6 bankable tile\non board in Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(80, "bankable.7.mode40", 22859, "7 Bankable", "Fantastic, you have 7 bankable tile\non board in Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(81, "bankable.8.mode40", 22861, "8 Bankable", "Fantastic, you have 8 bankable tile\non board in Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(82, "bankable.9.mode40", 22863, "9 Bankable", "Fantastic, you have 9 bankable tile\non board in Difficult Mode", string.Empty),
		new AchievementsManager.AchievementsData(83, "bankable.10.mode40", 22865, "10 Bankable", "Fantastic, you have 10 bankable tile\non board in Difficult Mode", string.Empty)
	};

	public static bool AccountOpened;

	public static bool PremiumAccount;

	public static bool SilverAccount;

	public static bool GoldenAccount;

	public static bool PlatinumAccount;

	/// <summary>
	/// Holds the message for the next banner; an empty value makes ShowMessage do nothing.
	/// </summary>
	private string msg = string.Empty;

	/// <summary>
	/// Assigned in the Inspector; it shows the banner text.
	/// </summary>
	[SerializeField]
	private TextMesh AchievementMsg;

	/// <summary>
	/// Member names are lowercased to form the first part of each key, so they must match the ID
	/// prefixes "bank", "score", "join", "gameover" and "bankable".
	/// </summary>
	public enum AchievementsType
	{
		Bank,
		Score,
		Join,
		GameOver,
		Bankable
	}

	/// <summary>
	/// Per-achievement record with public fields; FetchStatus and the unlock coroutine change
	/// IsAchieved in place.
	/// </summary>
	public class AchievementsData
	{
		public AchievementsData(int ID, string ios, int android, string analyticName, string message, string prefKey = "")
		{
			this.IOSID = ios;
			this.AndroidID = android;
			this.Message = message;
			this.NameForAnalytics = analyticName;
			// A null or empty prefKey makes the key itself the PlayerPrefs key.
			if (string.IsNullOrEmpty(prefKey))
			{
				this.PrefKey = this.IOSID;
			}
			else
			{
				this.PrefKey = prefKey;
			}
		}

		public string IOSID;

		public int AndroidID;

		public string Message;

		public bool IsAchieved;

		public string PrefKey;

		public string NameForAnalytics;
	}
}
