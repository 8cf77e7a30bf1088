// Stand-in for the Prime31 device dialogs (Etcetera plug-in): prints each dialog with its buttons
// and waits for the player's answer (press LABEL), then raises the matching event.
using System;
using UnityEngine;

namespace Prime31
{
	/// <summary>The one dialog open on the device, if any.</summary>
	public static class Dialog
	{
		static string[] buttons;
		static Action<string> answer;

		internal static void Reset()
		{
			buttons = null;
			answer = null;
		}

		internal static void Open(string text, string[] labels, Action<string> onPress)
		{
			Engine.Say(text.Replace("\n", " ") + " [" + string.Join("] [", labels) + "]");
			buttons = labels;
			answer = onPress;
		}

		/// <summary>Answers the open dialog; false when no open dialog has that button.</summary>
		public static bool Press(string label)
		{
			if (buttons == null || Array.IndexOf(buttons, label) < 0)
			{
				return false;
			}
			Action<string> onPress = answer;
			Reset();
			try
			{
				onPress(label);
			}
			catch (Exception e)
			{
				Engine.Error(e);
			}
			return true;
		}
	}

	public static class EtceteraAndroid
	{
		public static void showAlert(string title, string message, string positiveButton)
		{
			Dialog.Open("Alert: " + title + ": " + message, new[] { positiveButton }, EtceteraAndroidManager.AlertButtonClicked);
		}

		public static void showAlert(string title, string message, string positiveButton, string negativeButton)
		{
			Dialog.Open("Alert: " + title + ": " + message, new[] { positiveButton, negativeButton }, EtceteraAndroidManager.AlertButtonClicked);
		}

		public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
		{
			Dialog.Open("Review: " + title + ": " + message, new[] { "Rate", "Later", "Never" }, EtceteraAndroidManager.ReviewAnswered);
		}

		public static void showProgressDialog(string title, string message)
		{
			Engine.Say("Progress: " + title + ": " + message);
		}

		public static void hideProgressDialog()
		{
			Engine.Say("Progress: hidden");
		}
	}

	public static class EtceteraAndroidManager
	{
		public static event Action<string> alertButtonClickedEvent;
		public static event Action askForReviewWillOpenMarketEvent;
		public static event Action askForReviewRemindMeLaterEvent;
		public static event Action askForReviewDontAskAgainEvent;

		internal static void AlertButtonClicked(string label)
		{
			alertButtonClickedEvent?.Invoke(label);
		}

		internal static void ReviewAnswered(string label)
		{
			(label == "Rate" ? askForReviewWillOpenMarketEvent : label == "Later" ? askForReviewRemindMeLaterEvent : askForReviewDontAskAgainEvent)?.Invoke();
		}
	}
}
