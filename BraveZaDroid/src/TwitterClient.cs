using System;
using Android.App;

namespace BraveZa.Droid
{
	/// <summary>
	/// Shares text by opening Twitter's tweet page in WebViewActivity, whose client submits the
	/// tweet form once the page has loaded.
	/// </summary>
	public static class TwitterClient
	{
		const string TweetUrl = "https://twitter.com/intent/tweet?source=webclient&text=";

		public static void PostToTwitter(string text, Activity activity, Action<bool> backAction)
		{
			WebViewActivity.URL = TweetUrl + Uri.EscapeDataString(text);
			WebViewActivity.NavigateHandler = new NavigateHandler { BackAction = backAction };
			activity.StartActivity(typeof(WebViewActivity));
		}

		/// <summary>
		/// Allows every page; the first navigation away from the tweet page, the form being
		/// submitted, reports the share once.
		/// </summary>
		class NavigateHandler : INavigateHandler
		{
			public Action<bool> BackAction;

			public bool AllowNavigate(string url)
			{
				if (BackAction != null && !url.StartsWith(TweetUrl))
				{
					BackAction(true);
					BackAction = null;
				}
				return true;
			}
		}
	}
}
