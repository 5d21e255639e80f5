// Stand-in for the Facebook sign-in and posting service: sign-in succeeds at once, posts go to the console log.
using System;
using System.Threading.Tasks;

namespace BraveZa.Droid
{
	public class FacebookUser
	{
	}

	public class FacebookPostResponse
	{
	}

	public class FacebookService
	{
		/// <summary>Set by a test: the token exchange then gives no token.</summary>
		public static bool NoToken;

		string accessToken;

		public FacebookService(string appId, string appSecret)
		{
		}

		/// <summary>
		/// The sign-in page is skipped: the callback url comes back at once with a fresh code.
		/// </summary>
		public Uri GetAuthorizationUri(string callbackUrl)
		{
			return new Uri(callbackUrl + "?code=" + Guid.NewGuid().ToString("N"));
		}

		public void AuthenticateWith(string token)
		{
			accessToken = token;
		}

		public void BeginAsyncGetAccessToken(string callbackUrl, string code, Action<string> onToken, Action<FacebookServiceError> onError)
		{
			Task.Run(() => onToken(NoToken ? null : "token-" + code));
		}

		public void BeginAsyncPostMessage(string message, Action<FacebookPostResponse> onPosted, Action<FacebookServiceError> onError)
		{
			Task.Run(() =>
			{
				if (accessToken == null)
				{
					onError(FacebookServiceError.AuthenticationError);
					return;
				}
				Console.WriteLine("Facebook post: " + message);
				onPosted(new FacebookPostResponse());
			});
		}
	}
}
