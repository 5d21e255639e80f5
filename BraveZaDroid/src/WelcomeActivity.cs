/*
 * Shows the welcome page with a fixed title, and a tap on the video preview hands the bundled
 * welcome video to whatever app views video. The video's address is an android.resource uri built
 * from the package name and the raw resource id. The Menu key opens the menu, with ClearTop so
 * that an existing MenuActivity is brought back and the activities above it are closed, rather
 * than a second one being stacked.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace BraveZa.Droid
{
	/// <summary>
	/// The welcome page; tapping the preview plays the welcome video in the device's video player.
	/// </summary>
	[Activity(Label = "", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, ScreenOrientation = ScreenOrientation.Portrait)]
	public class WelcomeActivity : Activity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			RequestWindowFeature(WindowFeatures.NoTitle);
			SetContentView(Resource.Layout.Welcome);

			FindViewById<TextView>(Resource.Id.welcomeTitle).Text = "Welcome to London";

			FindViewById(Resource.Id.videoPreview).Click += (sender, e) =>
			{
				var video = Android.Net.Uri.Parse("android.resource://" + PackageName + "/" + Resource.Raw.welcomeVideo);
				var intent = new Intent(Intent.ActionView);
				intent.SetDataAndType(video, "video/*");
				StartActivity(intent);
			};
		}

		protected override void OnStart()
		{
			base.OnStart();
			GAHelper.Instance.TrackView("Welcome");
		}

		/// <summary>
		/// Only the Menu key is handled here; every other key keeps the base behaviour.
		/// </summary>
		public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Menu)
			{
				MenuActivity.StartingFromMenuButton = true;
				var menu = new Intent(this, typeof(MenuActivity));
				menu.AddFlags(ActivityFlags.ClearTop);
				StartActivity(menu);
				OverridePendingTransition(0, 0);
				return true;
			}

			return base.OnKeyUp(keyCode, e);
		}
	}
}
