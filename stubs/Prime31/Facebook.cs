// Stand-in for the Prime31 Facebook plug-in, a sign-in service that is not rebuilt: log-in opens a
// session with the asked permissions at once, re-authorisation adds the asked ones, and the share
// dialog prints what would be posted and waits for press Post or press Cancel.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
	}

	public enum FacebookSessionDefaultAudience
	{
		Everyone
	}

	public static class FacebookAndroid
	{
		static List<object> permissions;

		internal static void Reset()
		{
			permissions = null;
		}

		public static void init(bool printDebug)
		{
			Engine.Say("Facebook: init");
		}

		public static bool isSessionValid()
		{
			return permissions != null;
		}

		public static object getSessionPermissions()
		{
			return new List<object>(permissions ?? new List<object>());
		}

		public static void loginWithReadPermissions(string[] asked)
		{
			Engine.Say("Facebook: log in with " + string.Join(",", asked));
			permissions = new List<object>(asked);
			FacebookManager.SessionOpened();
		}

		/// <summary>
		/// Always succeeds without asking the player, unlike the real plug-in, so
		/// reauthorizationFailedEvent is never raised here. The audience is only printed.
		/// </summary>
		public static void reauthorizeWithPublishPermissions(string[] asked, FacebookSessionDefaultAudience audience)
		{
			Engine.Say("Facebook: reauthorize with " + string.Join(",", asked) + " for " + audience);
			permissions.AddRange(asked.Where(p => !permissions.Contains(p)));
			FacebookManager.Reauthorized();
		}

		public static void showFacebookShareDialog(Dictionary<string, object> parameters)
		{
			Dialog.Open("Facebook share: " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)), new[] { "Post", "Cancel" },
				label => FacebookManager.Shared(new Dictionary<string, object>
				{
					{ "com.facebook.platform.extra.COMPLETION_GESTURE", label == "Post" ? "post" : "cancel" },
					{ "com.facebook.platform.extra.DID_COMPLETE", "true" }
				}));
		}
	}

	public static class FacebookManager
	{
		public static event Action<P31Error> loginFailedEvent;
		public static event Action sessionOpenedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> reauthorizationFailedEvent;
		public static event Action<Dictionary<string, object>> shareDialogSucceededEvent;
		public static event Action<P31Error> shareDialogFailedEvent;

		internal static void SessionOpened()
		{
			sessionOpenedEvent?.Invoke();
		}

		internal static void Reauthorized()
		{
			reauthorizationSucceededEvent?.Invoke();
		}

		internal static void Shared(Dictionary<string, object> result)
		{
			shareDialogSucceededEvent?.Invoke(result);
		}
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Engine.Say(obj is IDictionary<string, object> d ? string.Join(", ", d.Select(p => p.Key + "=" + p.Value)) : obj?.ToString());
		}
	}
}
