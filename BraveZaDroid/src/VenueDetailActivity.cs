/*
 * Shows one venue's details, taken from the static CurrentVenue that the caller sets before
 * starting the activity. OnCreate loads the full venue data on a background task, then fills the
 * views and wires the action buttons on the UI thread. The route button asks for a location fix,
 * and OnLocationChanged turns the first fix into a directions URL. The favourite button toggles
 * the venue id in a comma-separated "VenueFavs" setting. Category labels open a filtered venue
 * list, and the share button opens a context menu handled by the context-menu overrides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using LocationManager = Android.Locations.LocationManager;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using BraveZa.API;
using Com.Google.Ads;


namespace BraveZa.Droid
{
	[Activity(Label = "", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, ScreenOrientation = ScreenOrientation.Portrait)]
	public class VenueDetailActivity : Activity, ILocationListener
	{
		public static Venue CurrentVenue;
		private AdView bannerView;

		private Venue _Venue;
		private LocationManager _locMgr;
		private ProgressDialog progressDialog;
		private List<Category> relatedCategories;

		public VenueDetailActivity()
			: base()
		{
			// The venue is captured when the activity is constructed, so CurrentVenue has to be
			// assigned before the activity is started.
			_Venue = CurrentVenue;
		}

		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);

			APIWrapper.Instance.CurrentContext = this;

            // Android requires window features to be requested before SetContentView, so this
            // order must stay.
            this.Window.RequestFeature(WindowFeatures.NoTitle);
			SetContentView(Resource.Layout.VenueDetail);

			var headerButton = FindViewById(Resource.Id.button_menu);
			headerButton.Click += (sender, e) => ShowMenu();

			// load all data here
			Task.Factory.StartNew(() => APIWrapper.Instance.ReadFullVenueData(_Venue, ImageType.wide_thumbnail_image)).ContinueWith((task) =>
			{
				// The continuation runs off the UI thread, so all view updates are posted back
				// with RunOnUiThread.
				RunOnUiThread(() =>
				{
					((BackgroundedTextView)FindViewById(Resource.Id.labelHeader)).Text = _Venue.Name;
					((TextView)FindViewById(Resource.Id.venueDetailAddressText)).Text = _Venue.AddressText;

					// Each venue category contributes its path string, and the labels are built
					// from those paths.
					CreateRelatedCategoriesLabels(_Venue.Categories.Select(vc => vc.CategoryPath), Category.RootCategoryEvent);

					FindViewById<Button>(Resource.Id.venueDetailWebsiteButton).Click += (sender, e) =>
					{
						WebViewActivity.URL = _Venue.Url;
						StartActivity(new Intent(this, typeof(WebViewActivity)));
						OverridePendingTransition(0, 0);
					};


					((TextView)FindViewById(Resource.Id.venueDetailDescText)).Text = _Venue.LongDescription;

					var icon = FindViewById(Resource.Id.venueDetailImageView) as ExtendedImageView;

					if (!string.IsNullOrEmpty(_Venue.WideThumbnailImageURL))
					{
						icon.SetImageBitmapToFitScreenWidth(_Venue.WideThumbnailImageURL, this);
					}
					else
					{
						icon.SetImageResource(Resource.Drawable.community);
					}

					icon.SetScaleType(ImageView.ScaleType.FitXy);

					FindViewById(Resource.Id.ActionMenuMap).Click += (sender, e) =>
					{
						MappingActivity.Venue = _Venue;
						StartActivity(new Android.Content.Intent(this, typeof(MappingActivity)));
						OverridePendingTransition(0, 0);
					};

					FindViewById(Resource.Id.ActionMenuRoute).Click += (sender, e) =>
					{
						// A route needs a destination, so venues with no locations ignore the tap.
						if (_Venue.Locations == null || _Venue.Locations.Count == 0)
							return;

						try
						{
							Criteria criteria = new Criteria();

							criteria.Accuracy = Accuracy.NoRequirement;
							criteria.PowerRequirement = Power.NoRequirement;

							_locMgr = GetSystemService(LocationService) as LocationManager;
							string locationProvider = _locMgr.GetBestProvider(criteria, true);

							progressDialog = new ProgressDialog(this);
							progressDialog.Indeterminate = true;
							progressDialog.SetMessage("Please wait...");
							progressDialog.Show();

							// Asks for updates at least 50 ms and 0.5 m apart. OnLocationChanged
							// removes the listener after the first fix, so only one fix is used.
							_locMgr.RequestLocationUpdates(locationProvider, 50, 0.5f, this);
						}
						catch
						{
							// No enabled provider: no fix will come to close the dialog.
							if (progressDialog != null)
								progressDialog.Dismiss();
						}
					};

					FindViewById(Resource.Id.ActionMenuCalendar).Enabled = false;

					FindViewById(Resource.Id.ActionMenuFav).Selected = IsFavourited();
					FindViewById(Resource.Id.ActionMenuFav).Click += (object sender, EventArgs e) =>
					{
						var favButton = sender as ActionMenuImageButton;
						// The button's selected state is flipped right away, while the stored list
						// below is updated to match.
						favButton.Selected = !favButton.Selected;

						string id = _Venue.Id.ToString();

						// Keep a track of fav venues
						Setting setting = Setting.GetSetting("VenueFavs");
						List<string> favIds = GetFavIds();

						// Toggles membership. If the id is present it is removed, otherwise it is
						// added.
						if (favIds.Contains(id))
							favIds.Remove(id);
						else
							favIds.Add(id);

						string joinedFavIds = string.Empty;

						// Rebuilds the comma-separated value and skips empty entries, such as the
						// single empty string that splitting an empty setting produces. For
						// example, with a stored value of "12,40", toggling 40 saves "12", and
						// toggling 7 from empty saves "7".
						foreach (string favId in favIds)
						{
							if (string.IsNullOrEmpty(favId))
								continue;

							if (joinedFavIds.Length > 0)
								joinedFavIds += ",";

							joinedFavIds += favId;
						}

						// The setting is created the first time a favourite is saved.
						if (setting == null)
						{
							setting = Setting.New();
							setting.Name = "VenueFavs";
						}

						setting.Value = joinedFavIds;
						setting.Save();
					};

					ActionMenuImageButton shareButton = (ActionMenuImageButton)FindViewById(Resource.Id.ActionMenuShare);
					RegisterForContextMenu(shareButton);

					shareButton.Click += (sender, e) =>
					{
						shareButton.ShowContextMenu();
					};

					// Look up the AdView as a resource and load a request.
					bannerView = FindViewById<AdView>(Resource.Id.adBanner);

					if (bannerView != null)
					{
						// No ad is shown for venues carrying any of these tags. Every other venue
						// gets a banner ad request.
						if (_Venue.IsTaggedFestival2012 ||
							_Venue.IsTaggedSummerLikeNoOther ||
							_Venue.IsTaggedLondonCultureDiary ||
							_Venue.IsTaggedSupportedByMayor ||
							_Venue.IsTaggedOlympicVenue)
						{
							bannerView.Visibility = ViewStates.Gone;
						}
						else
						{
							var adRequest = new AdRequest();
							bannerView.LoadAd(adRequest);
						}
					}

				});

			});
		}

		protected override void OnStart()
		{
			base.OnStart();
			GAHelper.Instance.TrackView("Venue Details");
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
			// Sets a static flag that tells MenuActivity it was opened from the menu button.
			// ClearTop reuses an existing menu activity in the task instead of stacking another
			// one.
			MenuActivity.StartingFromMenuButton = true;
			var menu = new Intent(this, typeof(MenuActivity));
			menu.AddFlags(ActivityFlags.ClearTop);
			StartActivity(menu);
			OverridePendingTransition(0, 0);
		}

		/// <summary>
		/// Reads the same comma-separated "VenueFavs" value that the favourite button writes, and
		/// checks for an exact id match among the split parts. A missing setting becomes an empty
		/// string, which never matches a real id.
		/// </summary>
		bool IsFavourited()
		{
			// Keep a track of fav venues
			Setting setting = Setting.GetSetting("VenueFavs");
			string favIdsCombined = string.Empty;

			if (setting != null && setting.Value != null)
				favIdsCombined = setting.Value;

			List<string> favIds = new List<string>(favIdsCombined.Split(','));
			string id = _Venue.Id.ToString();
			return favIds.Contains(id);
		}

		/// <summary>
		/// Returns an editable list. An empty or missing setting yields a list with one empty
		/// string, which the save loop skips.
		/// </summary>
		List<string> GetFavIds()
		{
			// Keep a track of fav venues
			Setting setting = Setting.GetSetting("VenueFavs");
			string favIdsCombined = string.Empty;

			if (setting != null && setting.Value != null)
				favIdsCombined = setting.Value;

			return new List<string>(favIdsCombined.Split(','));
		}

		private void CreateRelatedCategoriesLabels(IEnumerable<string> categories, Category rootCategory)
		{
			int i = 0;
			this.relatedCategories = new List<Category>();

			LinearLayout linearLayoutList = (LinearLayout)FindViewById(Resource.Id.textViewCategories);

			foreach (string categoryPath in categories)
			{
				// skip internal tags
				var internalTag = false;
				// A path counts as internal when it equals an internal path or sits beneath one.
				// The trailing "/" stops "abc" from matching a sibling path such as "abcd".
				foreach (string internalTagPath in Category.InternalCategoriesPaths)
				{
					if (categoryPath == internalTagPath || categoryPath.StartsWith(internalTagPath + "/"))
						internalTag = true;
				}

				if (internalTag)
					continue;

				Category category = Category.FromPath(categoryPath, rootCategory);

				// Duplicate categories are skipped by the list's Contains check, so each category
				// gets one label.
				if (relatedCategories.Contains(category))
					continue;

				relatedCategories.Add(category);

				var catLabel = new TextView(this);
				catLabel.Gravity = GravityFlags.Left;
				catLabel.Text = category.DisplayNameFullPath(Category.RootCategoryEvent);
				// The tag is the label's index in relatedCategories. It is incremented only when a
				// label is added, so it stays aligned with that list when paths are skipped.
				catLabel.Tag = i++;
				catLabel.Click += CategoryHandleClick;

				catLabel.SetBackgroundColor(Resources.GetColor(Resource.Color.white));
				catLabel.SetTextSize(ComplexUnitType.Dip, 14);
				catLabel.SetTextColor(Resources.GetColor(Resource.Color.rupert));

				linearLayoutList.AddView(catLabel);
			}
		}

		private void CategoryHandleClick(object sender, EventArgs e)
		{
			// Reads back the index stored in the label's tag to find its category.
			var index = (int)((TextView)sender).Tag;
			Category category = relatedCategories[index];

			var filter = new SearchFilter();
			filter.Categories.Add(category);
			// The filter reaches VenueListActivity through a static field, set before the activity
			// starts.
			VenueListActivity.CustomFilter = filter;

			StartActivity(new Intent(this, typeof(VenueListActivity)));
		}

		# region ILocationListener implementation

		public void OnProviderDisabled(string provider)
		{
		}

		public void OnProviderEnabled(string provider)
		{
		}

		public void OnStatusChanged(string provider, Availability status, Bundle extras)
		{
		}

		public void OnLocationChanged(Android.Locations.Location location)
		{
			// The dialog is dismissed on the UI thread, and updates are removed so that only this
			// first fix is acted on.
			RunOnUiThread(() => progressDialog.Dismiss());

			_locMgr.RemoveUpdates(this);

			if (_Venue.Locations == null || _Venue.Locations.Count == 0)
				return;

			// Only the venue's first location is used as the destination.
			var venueLocation = _Venue.Locations[0];

			// Coordinates are formatted with the invariant culture so the URL always uses "." as
			// the decimal separator. For example, 51.5 stays "51.5" instead of "51,5" under some
			// locales.
			var from = string.Format("{0},{1}", location.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), location.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
			var to = string.Format("{0},{1}", venueLocation.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), venueLocation.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));

			Intent intent = new Android.Content.Intent(Android.Content.Intent.ActionView,
				Android.Net.Uri.Parse("http://maps.google.com/maps?saddr=" + from + "&daddr=" + to));
			StartActivity(intent);
			OverridePendingTransition(0, 0);
		}

		# endregion

		protected override void OnPause()
		{
			base.OnPause();

			// Stops pending location updates, and the dialog waiting for them, when the activity
			// leaves the foreground.
			if (_locMgr != null)
			{
				_locMgr.RemoveUpdates(this);
				if (progressDialog != null)
					progressDialog.Dismiss();
			}
		}
		
		#region Context menus
		public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
		{
		    base.OnCreateContextMenu(menu, v, menuInfo);
		    menu.SetHeaderTitle("Share");
		    menu.Add(0, 0, 0, "Twitter");
		    menu.Add(1, 1, 1, "Facebook");
		}

		public override bool OnContextItemSelected(IMenuItem item)
		{
			// Only item id 0 posts a share. The text is the venue name, its URL and a fixed
			// suffix. The handler returns true for every item, which marks the selection as
			// handled.
			if (item.ItemId == 0)
			{
		        TwitterClient.PostToTwitter(_Venue.Name + " " + _Venue.Url + " via @braveza", this, result => TwitterSend(result));
			}

			return true;
		}

		public void TwitterSend(bool success)
		{
			// The toast is posted through RunOnUiThread so it runs on the UI thread whichever
			// thread invokes the callback.
			if (success)
				RunOnUiThread(() => { Toast.MakeText(this, "You shared this", ToastLength.Short).Show(); });
		}
		#endregion
	}
}
