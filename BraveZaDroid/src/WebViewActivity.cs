/*
 * Shows the page in the static URL inside a WebView, with JavaScript on and a SimpleWebViewClient
 * that keeps every link inside the view. Callers set URL, and optionally NavigateHandler, before
 * starting the activity. CurrentActivity holds the most recently created instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;


namespace BraveZa.Droid
{
	[Activity(Label = "", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, ScreenOrientation = ScreenOrientation.Portrait)]
	public class WebViewActivity : Activity
	{
		public static string URL;
		public static INavigateHandler NavigateHandler;
		public static Activity CurrentActivity;
		
		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);

			CurrentActivity = this;

			this.Window.RequestFeature(WindowFeatures.NoTitle);
			SetContentView(Resource.Layout.WebView);
			
			var headerButton = FindViewById(Resource.Id.button_menu);
			headerButton.Click += (sender, e) => ShowMenu();

			WebView webView = (WebView)FindViewById(Resource.Id.web_view);
			webView.Settings.JavaScriptEnabled = true;

			var client = new SimpleWebViewClient(NavigateHandler);

			webView.SetWebViewClient(client);
			webView.LoadUrl(URL);
		}

		protected override void OnStart()
		{
			base.OnStart();
            GAHelper.Instance.TrackView("Browser");
		}

		protected override void OnStop()
		{
			base.OnStop();
		}

		public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Menu)
			{
				ShowMenu();

				return true;
			}

			return base.OnKeyUp(keyCode, e);
		}

		void ShowMenu()
		{
			MenuActivity.StartingFromMenuButton = true;
			var menu = new Intent(this, typeof(MenuActivity));
			menu.AddFlags(ActivityFlags.ClearTop);
			StartActivity(menu);
			OverridePendingTransition(0, 0);
		}
		
		/// <summary>
		/// Lets the optional navigate handler veto a URL, which hides the view and stops loading.
		/// The view is made visible after the first page finishes. On a page whose URL contains the
		/// tweet-compose address, it runs script that submits the page's second form.
		/// </summary>
		private class SimpleWebViewClient : WebViewClient
		{
			INavigateHandler _navigateHandler;
			List<string> _recentUrls;
			bool _firstPage = true;

			public SimpleWebViewClient(INavigateHandler navigateHandler)
				: base()
			{
				this._navigateHandler = navigateHandler;
				_recentUrls = new List<string>();
			}

			public override void OnPageStarted(Android.Webkit.WebView view, string url, Android.Graphics.Bitmap favicon)
			{
				if (_navigateHandler != null && !_navigateHandler.AllowNavigate(url))
				{
					view.Visibility = ViewStates.Invisible;
					view.StopLoading();
				}
				else
				{
					// A URL containing this sign-in address makes the view visible again, after a
					// previous veto may have hidden it.
					if (url.Contains("https://twitter.com/intent/session?return_to="))
					{
						view.Visibility = ViewStates.Visible;
					}

					base.OnPageStarted(view, url, favicon);
				}
			}

			public override void OnPageFinished(WebView view, string url)
			{
				// Only the first finished page forces visibility. Later pages leave the visibility
				// set by OnPageStarted.
				if (_firstPage)
				{
					view.Visibility = ViewStates.Visible;
					_firstPage = false;
				}


				if (url.Contains("https://twitter.com/intent/tweet?source=webclient&text="))
				{
					view.LoadUrl("javascript:(function() { document.getElementsByTagName('form')[1].submit(); })()");
				}

				base.OnPageFinished(view, url);
			}

			public override bool ShouldOverrideUrlLoading(WebView view, string url)
			{
				// Every link is loaded in this same WebView. Returning true means the WebView does
				// not handle the URL itself, so OnPageStarted's check runs for each navigation.
				view.LoadUrl(url);

				return true;
			}
		}

	}
}
