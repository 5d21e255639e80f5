/*
 * Shows one event's detail screen: the constructor takes the event from the static CurrentEvent,
 * and OnCreate loads its full data and venues on a background task before filling the views and
 * wiring every button on the UI thread. The Directions button asks the location service for
 * updates with this activity as listener. OnLocationChanged then takes the first fix, stops
 * updates and opens a route to the first venue's first location, and OnPause also stops updates.
 * Favourites are kept as a comma-separated id list in the EventFavs setting, read by GetFavIds and
 * rewritten on each toggle, while venue and category labels carry tags their click handlers use to
 * find what to open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using LocationManager = Android.Locations.LocationManager;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Vici.CoolStorage;

using Com.Google.Ads;

using BraveZa.API;

namespace BraveZa.Droid
{
    /// <summary>
    /// ConfigurationChanges keeps the activity alive across orientation and keyboard changes, so
    /// OnCreate and its background load do not run again for them.
    /// </summary>
    [ Activity (Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.KeyboardHidden))]
    public class EventDetailActivity : Activity, ILocationListener 
    {
        /// <summary>
        /// Set by the caller before starting this activity; the constructor copies the reference,
        /// so reassigning this field later does not change an open screen.
        /// </summary>
        public static Event CurrentEvent;

        AdView bannerView;
        /// <summary>
        /// The event this screen shows; every handler below reads it.
        /// </summary>
        Event _Event;

        /// <summary>
        /// Assigned only when Directions is pressed; OnPause checks it for null before removing
        /// updates.
        /// </summary>
        LocationManager _locMgr;  
        /// <summary>
        /// Shown while waiting for a location fix; dismissed by the first fix, by OnPause, or when
        /// the location request throws.
        /// </summary>
        ProgressDialog  progressDialog;  

        public EventDetailActivity () 
        {
            _Event = CurrentEvent;
        }

        protected override void OnCreate (Bundle bundle)
        {
            // Passed as out to ReadEventVenues from the background task; the continuation shows it.
            String apiError = null;
            
            base.OnCreate (bundle);

            // Points the API wrapper at this activity before any API call below runs.
            APIWrapper.Instance.CurrentContext = this;

            // RequestWindowFeature must come before SetContentView, or Android throws.
            RequestWindowFeature (WindowFeatures.NoTitle);
            SetContentView (Resource.Layout.EventDetail);

            View menuButton = FindViewById (Resource.Id.menuButton);

            menuButton.Click += (sender, e) => {
                // when opening the menu from here we'll return to where we were
                ShowMenu();
            };

            // The reads run on a pool thread; ContinueWith runs after them whether they succeeded
            // or threw, and every view update is posted to the UI thread.
            Task.Factory.
			StartNew(() => {
				// Reads the full event data, asking for the wide thumbnail image type, then the
				// venues; apiError receives any message from the venue read.
				APIWrapper.Instance.ReadFullEventData(_Event, ImageType.wide_thumbnail_image);
                APIWrapper.Instance.ReadEventVenues(_Event, out apiError);
			}).
			ContinueWith((task) => {
				RunOnUiThread(() => {
					// A failed load is told; the views show what the list had already read.
					if (task.IsFaulted || !String.IsNullOrEmpty (apiError))
						Toast.MakeText (this, apiError ?? task.Exception.InnerException.Message, ToastLength.Short).Show ();

					FindViewById<BackgroundedTextView>(Resource.Id.txtTitle).Text = _Event.Name;
					FindViewById<TextView>(Resource.Id.txtDates).Text = _Event.DatesText;
					FindViewById<TextView>(Resource.Id.txtOpeningTimes).Text = _Event.TimesText;

					LinearLayout linVenues = (LinearLayout)FindViewById (Resource.Id.linVenues);

					if (_Event.Venues != null) {
						foreach (Venue ven in _Event.Venues) {
							TextView v = new TextView (this);
							v.Gravity = GravityFlags.Left;
							v.Text = ven.Name;
							// The venue Id rides in Tag so VenueHandleClick can find the venue
							// again.
							v.Tag = ven.Id;
							v.SetBackgroundColor (this.Resources.GetColor (Resource.Color.label_background));
							v.SetTextSize (Android.Util.ComplexUnitType.Sp, 11);
							v.SetTextColor (this.Resources.GetColor (Resource.Color.label_text));
							v.Click += new EventHandler (VenueHandleClick);
							
							linVenues.AddView (v);
						}
					}

                    // Each of the event's category paths goes to the label builder, resolved
                    // against the event root category.
                    CreateRelatedCategoriesLabels(_Event.Categories.Select(ec => ec.CategoryPath), Category.RootCategoryEvent);

					Button btnMoreInfo = (Button)FindViewById (Resource.Id.btnMoreInfo);
					btnMoreInfo.Click += (object sender, EventArgs e) => {
						// Events with this tag open a fixed partner page instead of the event's
						// own Url.
						if (_Event.IsTaggedSummerLikeNoOther)
						{
							WebViewActivity.URL = "http://www.events-partner.example";
						}
						else
						{
							WebViewActivity.URL = _Event.Url;
						}
						
                        // WebViewActivity reads the static URL set just above, so it must be
                        // assigned before StartActivity.
                        StartActivity(new Intent (this, typeof(WebViewActivity)));
                        // Passing (0,0) turns off the transition animation.
                        OverridePendingTransition(0,0);
					};

					// Set Long description
					TextView longDesc = (TextView)FindViewById (Resource.Id.txtDescription);
					longDesc.Text = _Event.LongDescription;

					ExtendedImageView imgMain = FindViewById (Resource.Id.imgMainEvent) as ExtendedImageView;

					// With no image URL a bundled placeholder banner is shown instead.
					if (!String.IsNullOrEmpty (_Event.WideThumbnailImageURL)) {
                        System.Console.WriteLine ("EventDetail.LoadURL: " + _Event.WideThumbnailImageURL);
						imgMain.SetImageBitmapToFitScreenWidth (_Event.WideThumbnailImageURL, this);
					} else {
						imgMain.SetImageResource (Resource.Drawable.temp_event_banner);
					}

					imgMain.SetScaleType (ImageView.ScaleType.FitXy);

					string desc = _Event.DescriptionBasedOnTags;
					TextView txtMainDesc = (TextView)FindViewById (Resource.Id.txtMainDesc);
					txtMainDesc.Text = desc;

					// The description view is collapsed, taking no space, when the tag-based text
					// is empty.
					if (!string.IsNullOrEmpty (desc)) {
						txtMainDesc.Visibility = ViewStates.Visible;
					} else {
						txtMainDesc.Visibility = ViewStates.Gone;
					}

					ActionMenuImageButton btnMap = (ActionMenuImageButton)FindViewById (Resource.Id.btnMenuMap);
					btnMap.Click += (sender, e) => {
	                    // MappingActivity reads the event from this static field, so it is set
	                    // before starting it.
	                    MappingActivity.Event = this._Event;

	                    StartActivity(new Intent (this, typeof(MappingActivity)));
	                    OverridePendingTransition(0,0);
					};

					// Directions button
					ActionMenuImageButton btnDirections = (ActionMenuImageButton)FindViewById (Resource.Id.btnMenuDirections);
					btnDirections.Click += (sender, e) => {
						// Directions target the first venue's first location; without a venue or a
						// location, nothing happens.
						if (_Event.Venues != null && _Event.Venues.Count > 0) {
							Venue venue = _Event.Venues [0];

							if (venue.Locations == null || venue.Locations.Count == 0) {
								return;
							}

							// Turn on Location Finding
							try {
								Criteria criteria = new Criteria ();
								criteria.Accuracy = Accuracy.NoRequirement;
								criteria.PowerRequirement = Power.NoRequirement;

								// GetBestProvider with true returns only an enabled provider
								// matching these loose criteria.
								_locMgr = GetSystemService (Context.LocationService) as LocationManager; // getting the location Manager first.

								string locationProvider = _locMgr.GetBestProvider (criteria, true); // getting the location provider

								progressDialog = new ProgressDialog(this);
							    progressDialog.Indeterminate = true;
							    progressDialog.SetMessage("Please wait...");
							    progressDialog.Show(); 

								// Asks for updates with a minimum interval of 50 ms and a minimum
								// distance of 0.5 m; OnLocationChanged removes them after the
								// first fix.
								_locMgr.RequestLocationUpdates (locationProvider, 50, 0.5f, this);
							} catch {
								// No enabled provider: no fix will come to close the dialog.
								if (progressDialog != null)
									progressDialog.Dismiss ();
							}
						}
					};

					ActionMenuImageButton btnReminder = (ActionMenuImageButton)FindViewById (Resource.Id.btnMenuReminder);
					btnReminder.Click += (sender, e) => {
						// Opens the calendar's event editor prefilled as an all-day entry
						// repeating yearly, from Startdate to Enddate.
						Intent intent = new Intent(Intent.ActionEdit);
						intent.SetType("vnd.android.cursor.item/event");
						intent.PutExtra("beginTime", _Event.Startdate.ToJavaMilliseconds());
						intent.PutExtra("allDay", true);
						intent.PutExtra("rrule", "FREQ=YEARLY");
						intent.PutExtra("endTime", _Event.Enddate.ToJavaMilliseconds());
						intent.PutExtra("title", _Event.Name);
						StartActivity(intent);
							  
					};

					ActionMenuImageButton btnFavourite = (ActionMenuImageButton)FindViewById (Resource.Id.btnMenuFavourites);
					// The button's selected state starts from the stored favourite list.
					btnFavourite.Selected = IsFavourited ();
					btnFavourite.Click += (object sender, EventArgs e) => {
						var action = sender as ActionMenuImageButton;
						// The visual state flips first, then the stored list is toggled on its
						// own, so the two stay in step only while they started equal.
						action.Selected = !action.Selected;

						// Favourite
						var id = _Event.Id;
						var ids = id.ToString ();
						var setting = Setting.GetSetting ("EventFavs");
						// Toggles by string id: with stored "12,40", toggling 40 leaves "12" and
						// toggling 7 gives "12,40,7".
						var favIds = GetFavIds ();
						if (favIds.Contains (ids)) {
							favIds.Remove (ids);
						} else {
							favIds.Add (ids);
						}

						var newValue = string.Empty;
						foreach (var s in favIds) {
							// Empty entries, such as the single one Split returns for an empty
							// setting, are dropped so no stray comma is written.
							if (string.IsNullOrEmpty (s))
								continue;

							if (newValue.Length > 0) {
								newValue += ",";
							}
							newValue += s;
						}

						// The first favourite ever saved creates the setting row.
						if (setting == null) {
							setting = Setting.New ();
							setting.Name = "EventFavs";
						}
						setting.Value = newValue;
						setting.Save ();
					};

					ActionMenuImageButton btnShare =  (ActionMenuImageButton)FindViewById (Resource.Id.btnMenuMore);

					// Sharing uses a context menu opened by a plain click rather than by a long
					// press.
					RegisterForContextMenu (btnShare);
					btnShare.Click += (sender, e) => {
						btnShare.ShowContextMenu ();
					};
					
					// hide the buttons if we don't have the right info
					if (_Event.Venues != null)
					{
						foreach (Venue ven in _Event.Venues)
						{
							// Placeholder venue names mean no single place exists, so map and
							// directions are disabled.
							if (ven.Name == "Various venues" || ven.Name == "Multiple venues" || ven.Name == "Various locations" || ven.Name == "Multiple locations")
							{
								btnMap.Enabled = false;
								btnDirections.Enabled = false;
								break;
							}
						}
					}

                    bannerView = FindViewById<AdView>(Resource.Id.adMobBannerEventDetail);
                    if (bannerView != null) {
                        // Events with any of these tags show no banner ad.
                        if (_Event.IsTaggedFestival2012 || _Event.IsTaggedSummerLikeNoOther || _Event.IsTaggedSupportedByMayor || _Event.IsTaggedLondonCultureDiary) {
                            bannerView.Visibility = ViewStates.Gone;
                        } else {
                            AdRequest request = new AdRequest();
                            bannerView.LoadAd(request);
                        }
                    }
				});
			});
        }

        /// <summary>
        /// The hardware Menu key opens the app menu; other keys keep their default behaviour.
        /// </summary>
        public override bool OnKeyUp (Keycode keyCode, KeyEvent e)
        {
            // for phones with default buttons:
            if (keyCode == Keycode.Menu) {
                // we assume we're returning to the menu
                ShowMenu ();
                return true;
            } else {
                // the other buttons (i.e. back)
                return base.OnKeyUp (keyCode, e);
            }
        }

        void ShowMenu ()
        {
            // MenuActivity reads this flag, so it is set before the intent starts.
            MenuActivity.StartingFromMenuButton = true;
            Intent i = new Intent (this, typeof(MenuActivity));
            i.AddFlags (ActivityFlags.ClearTop); // so if we're ascending an existing stack go back to it
            this.StartActivity (i);
            OverridePendingTransition (0, 0);
        }

        private bool IsFavourited ()
        {
            var favs = GetFavIds ();
            // Exact string match on the split list, so id 4 does not match a stored 40.
            return favs.Contains (_Event.Id.ToString ());
        }

        private List<string> GetFavIds ()
        {
            var fav = Setting.GetSetting ("EventFavs");
            var favs = string.Empty;
            if (fav != null && fav.Value != null) {
                favs = fav.Value;
            }
            // An absent or null setting yields a list holding one empty string, never an empty
            // list.
            return new List<string> (favs.Split (new char[] { ',' }));
        }

        #region ILocationListener Members

        public void OnProviderDisabled (string provider)
        { }

        public void OnProviderEnabled (string provider)
        { }

        public void OnStatusChanged (string provider, Availability status, Bundle extras)
        { }

        /// <summary>
        /// Only the first fix is used: updates are removed at once, and the dialog dismissal is
        /// posted to the UI thread.
        /// </summary>
        public void OnLocationChanged (Location location)
        {
            RunOnUiThread (()=> {
                progressDialog.Dismiss();
            });

            _locMgr.RemoveUpdates (this);

            if (_Event.Venues != null && _Event.Venues.Count > 0) {
				Venue venue = _Event.Venues [0];

				if (venue.Locations == null || venue.Locations.Count == 0) {
					return;
				}

                VenueLocation vl = venue.Locations [0];
	
	            // Invariant culture keeps '.' as the decimal separator, so a pair such as
	            // "51.5,-0.12" stays unambiguous under comma-decimal cultures.
	            string currentLocation = String.Format ("{0},{1}", location.Latitude.ToString (CultureInfo.InvariantCulture), location.Longitude.ToString (CultureInfo.InvariantCulture));
	
	            string placeLocation = String.Format ("{0},{1}", vl.Latitude.ToString (CultureInfo.InvariantCulture), vl.Longitude.ToString (CultureInfo.InvariantCulture));
	
	            // saddr is the device position and daddr the venue; the view intent lets the
	            // system pick a handler for the route.
	            Intent intent = new Intent (Intent.ActionView, Android.Net.Uri.Parse ("http://maps.google.com/maps?saddr=" + currentLocation + "&daddr=" + placeLocation));
	
	            StartActivity (intent);
                OverridePendingTransition(0,0);
            }
        }

        #endregion ILocationListener Members

        protected override void OnStart ()
        {
            base.OnStart ();
			// Each time the screen becomes visible, a view is recorded under "Event Details".
			GAHelper.Instance.TrackView("Event Details");
        }

        protected override void OnStop ()
        {
            base.OnStop ();

        }

        protected override void OnPause ()
        {
            base.OnPause ();
            // Stop listening for location updates
            if (_locMgr != null) {
                // Stops location updates when the screen is paused so none arrive while it is in
                // the background; the dialog waiting for a fix goes with them.
                _locMgr.RemoveUpdates (this);
                if (progressDialog != null)
                    progressDialog.Dismiss ();
            }
        }

        
        public override void OnCreateContextMenu (IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu (menu, v, menuInfo);

            menu.SetHeaderTitle("Share");
            // Item ids 0 and 1 are what OnContextItemSelected dispatches on.
            menu.Add (0, 0, 0, "Twitter");
            menu.Add (1, 1, 1, "Facebook");
        }

        public override bool OnContextItemSelected (IMenuItem item)
        {
            if (item.ItemId == 0) {
                // Both services get the same text, built from the event name, its Url and a
                // handle; the callback receives whether the post succeeded.
                TwitterClient.PostToTwitter (_Event.Name + " " + _Event.Url + " via @braveza",
                    this,
                    result => TwitterSend (result));
            } else if (item.ItemId == 1) {
                FacebookClient.PostToFacebook (_Event.Name + " " + _Event.Url + " via @braveza",
                    this,
                    result => FacebookSend (result));
            }
            return true;
        }

        /// <summary>
        /// The toast shows only when the post succeeded.
        /// </summary>
        public void FacebookSend (bool success)
        {
            if (!success)
                return;
            RunOnUiThread (()=> {
                Toast.MakeText (this, "You shared this", ToastLength.Short).Show ();
            }
            );
        }

        public void TwitterSend (bool success)
        {
            RunOnUiThread (()=> {
                Toast.MakeText (this, "You shared this", ToastLength.Short).Show ();
            }
            );
        }

        protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult (requestCode, resultCode, data);
        }

        void VenueHandleClick (object sender, EventArgs e)
        {
            // Tag was boxed as an int when the label was made, so this unboxing cast matches;
            // Single needs exactly one venue with that id.
            int venueId = (int)((TextView)sender).Tag;
            
            Venue ven = _Event.Venues.Single (v => v.Id == venueId);
            VenueDetailActivity.CurrentVenue = ven;
            
            StartActivity (new Intent (this, typeof(VenueDetailActivity)));
        }

        List<Category> relatedCategories;
        void CreateRelatedCategoriesLabels(IEnumerable<string> categories, Category rootCategory)
        {
            int count = 0;
            // Rebuilt on each call; label Tags index into it.
            relatedCategories = new List<Category>();
            LinearLayout linCategories = (LinearLayout)FindViewById (Resource.Id.linCategories);
                
            foreach (string cat in categories) {
                bool internalCategory = false;
                foreach (string iCat in Category.InternalCategoriesPaths) {
                    // A path is internal if it equals an internal path or lies under it: internal
                    // "a/b" hides "a/b" and "a/b/c" but not "a/bc".
                    if (cat == iCat || cat.StartsWith(iCat + "/")) {
                        internalCategory = true;
                    }
                }
                if (internalCategory)
                    continue;

                Category category = Category.FromPath(cat, rootCategory);
                
                // A category already in the list, by Category's equality, gets no second label.
                if (relatedCategories.Contains(category))
                    continue;

                relatedCategories.Add(category);

                TextView v = new TextView (this);
                v.Gravity = GravityFlags.Left;
                v.Text = category.DisplayNameFullPath (Category.RootCategoryEvent);
                // count grows only for labels actually added, so each Tag equals its category's
                // index in relatedCategories.
                v.Tag = count++;
                v.Click += new EventHandler (CategoryHandleClick);
                v.SetBackgroundColor (this.Resources.GetColor (Resource.Color.label_background));
                v.SetTextSize (Android.Util.ComplexUnitType.Sp, 14);
                v.SetTextColor (this.Resources.GetColor (Resource.Color.label_text));

                linCategories.AddView (v);
            }
        }

        void CategoryHandleClick (object sender, EventArgs e)
        {
            // The Tag index finds the category; a filter holding only it is handed to
            // EventListActivity through a static field before the list starts.
            Category cat = relatedCategories[(int)((TextView)sender).Tag];

            SearchFilter customFilter = new SearchFilter ();
            customFilter.Categories.Add (cat);

            EventListActivity.CustomFilter = customFilter;

            StartActivity (new Intent (this, typeof(EventListActivity)));
        }
    }
}
