/*
 * Posts a text message to Facebook and reports the outcome through a bool callback. If a token is
 * already held, it posts straight away. Otherwise it opens WebViewActivity at the authorization
 * URI. The nested handler catches the redirect that carries a code, exchanges the code for a
 * token, posts, and returns to the calling activity. The callback, activity, message, token and
 * progress dialog are static fields shared by every call, so a second post started before the
 * first ends overwrites the first one's message and callback.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;

namespace BraveZa.Droid
{
	public class FacebookClient
	{
		public const string AppId = "YOUR_FACEBOOK_APP_ID";
		public const string AppSecret = "YOUR_FACEBOOK_APP_SECRET";

		public const string CallbackUrl = "http://www.cityguide.example"; 
		public const string LogoutCallbackUrl = "http://www.cityguide.example"; 
		/// <summary>
		/// Invoked with true when a post succeeds and false from ReportError.
		/// </summary>
		private static Action<bool> BackAction;
						
		/// <summary>
		/// Kept for the life of the process and reused by later posts.
		/// </summary>
		public static string AccessToken = null;

		private static FacebookUser CachedUser = null;
		private static Activity contextActivity = null;
		private static Intent webViewActivity = null;

		private static string _Message="";

		public FacebookClient()
		{
			
		}
		/// <summary>
		/// Returns false so the web view does not load the redirect that carries the code. Any URL
		/// containing "code=" is stopped, whether or not the exchange starts.
		/// </summary>
		private class NavigateHandler : INavigateHandler
		{
			public FacebookService FacebookService = null;

			public bool AllowNavigate (string url)
			{
				if (url.Contains ("code=")) {
					FacebookClient.TryStartAsyncVerifyUser (new Uri (url), FacebookService);
					return false;
				} else {
					return true;
				}
			}
		}

		public static void PostToFacebook(string message, 
			Activity context, Action<bool> backAction)
		{
			BackAction = backAction;
			contextActivity = context;
			_Message = message;
			FacebookService facebookService = new FacebookService (AppId, AppSecret);
			// With a token already held the web sign-in is skipped; without one the message is
			// posted once sign-in has given a token, as the app returns to the calling activity.
			if (AccessToken != null) {
				facebookService.AuthenticateWith (AccessToken);
				facebookService.BeginAsyncPostMessage (message, (postResponse) => MessageSend (postResponse), (error) => ReportError (error));
			} else {
				Uri authorizationUri = facebookService.GetAuthorizationUri (CallbackUrl);
				WebViewActivity.URL = authorizationUri.ToString ();
				WebViewActivity.NavigateHandler = new NavigateHandler () { 
					FacebookService = facebookService 
				};
				context.StartActivity (typeof(WebViewActivity));	
			}

		}
		private static ProgressDialog progressDialog;

		/// <summary>
		/// Returns false with no side effects when the query has no "code" key. True means only
		/// that the exchange was started, not that it succeeded.
		/// </summary>
		public static bool TryStartAsyncVerifyUser (Uri userVerificationUrl, FacebookService service)
		{
			var uriParams = userVerificationUrl.SimpleGetQueryParameters ();
			string code;
			var result = uriParams.TryGetValue ("code", out code);
			if (!result)
				return false;

			contextActivity.RunOnUiThread (() => {
				// A dialog is created only if none is showing, so repeated redirects do not stack
				// dialogs.
				if (progressDialog == null) {
					progressDialog = new ProgressDialog (WebViewActivity.CurrentActivity);
					progressDialog.Indeterminate = true;
					progressDialog.SetMessage ("Authorizing Facebook...");
					progressDialog.Show ();
				}
			});

			service.BeginAsyncGetAccessToken (CallbackUrl, code, (accessToken) => {
				// A null token is treated as an authentication failure, so nothing is posted and
				// the callback gets false.
				if (accessToken == null) {
					ReportError (FacebookServiceError.AuthenticationError);
					return;
				} else {
					AccessToken = accessToken;
					service.AuthenticateWith (AccessToken);	
					service.BeginAsyncPostMessage (_Message, (postResponse) => MessageSend (postResponse), (error) => ReportError (error));
					if (contextActivity != null) {
						Console.WriteLine ("Authorized, navigating back.");
						WebViewActivity.CurrentActivity.RunOnUiThread(() => {
							if(progressDialog!=null)
							{
								progressDialog.Dismiss();
								progressDialog = null;
							}
						// ClearTop brings back the calling activity's type and removes the web
						// view above it. OverridePendingTransition(0,0) suppresses the animation.
						var intent = new Intent (WebViewActivity.CurrentActivity, contextActivity.GetType ());
						intent.AddFlags(ActivityFlags.ClearTop);
						WebViewActivity.CurrentActivity.StartActivity(intent);
						WebViewActivity.CurrentActivity.OverridePendingTransition(0,0);
						});
					}
				}
					
			}, error => ReportError (error));

			return true;

		}

		public static void MessageSend(FacebookPostResponse response)
		{
			BackAction.Invoke (true);
		}

		/// <summary>
		/// Dismisses any open dialog on the UI thread, then invokes the callback with false.
		/// </summary>
		private static void ReportError (FacebookServiceError error)
		{
			Console.WriteLine ("error: " + error.ToString()); 
			contextActivity.RunOnUiThread (() => {
				if (progressDialog != null) {
					progressDialog.Dismiss ();
					progressDialog = null;
				}
			});
			BackAction.Invoke (false);
		}
	}
}
