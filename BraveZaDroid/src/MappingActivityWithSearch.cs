/*
 * Shows events or venues near the center of the map as pins. The Events and Venues buttons switch
 * RootCategory and reload. The filter button opens SearchActivity, and an OK result clears the
 * pins and reloads with zoom-to-fit. ExtendedMapView's region events start a reload when the
 * center moves far enough from the last loaded point. LoadData searches on a background Task and
 * adds pins through the base class. A UI-thread continuation then clears the loading flag and runs
 * any load queued in the meantime. Region events run only between OnResume and OnPause.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Android.GoogleMaps;
using Android.Graphics;

using BraveZa.API;

using Vici.CoolStorage;
using System.Drawing;
using System.Diagnostics;
using System.Threading.Tasks;


namespace BraveZa.Droid
{
    [Activity(Label = "EventMap", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation)]
    public class MappingActivityWithSearch : MappingActivity
    {


        protected SearchFilter filter;

        /// <summary>
        /// Set by the two buttons. It chooses the venue search or the event search in
        /// PopulateDataFromAPI.
        /// </summary>
        private bool venuesMap;
        /// <summary>
        /// Written by the background task and read by the UI-thread continuation.
        /// </summary>
        private string apiError;

        /// <summary>
        /// Starts at 0,0, so the first reported move almost always passes the distance test. It
        /// changes only when a move triggers a load; button and filter loads leave it as it is.
        /// </summary>
        private GeoPoint lastLoadedPoint = new GeoPoint(0, 0);
        /// <summary>
        /// Starts at MinValue, so the first load always passes the 500 ms check.
        /// </summary>
        private DateTime lastLoadData = DateTime.MinValue;
        // A load asked for while another runs, made when that one ends.
        private bool reloadPending;
        /// <summary>
        /// Holds the zoom flag of the latest queued request, because a later request overwrites an
        /// earlier one.
        /// </summary>
        private bool reloadZoom;

        protected override void OnCreate(Bundle bundle)
        {
			// Opens the database only if CoolStorage has none configured yet.
			if (!CSConfig.HasDB ()) {
				CSConfig.SetDB (null);
				DBConnection.InitDatabase (this);
			}
            filter = new SearchFilter();
            filter.SortBy = SearchFilter.SortOrder.Date;
            filter.Radius = 5000;
            filter.Limit = 50;

            // Default
            RootCategory = Category.RootCategoryEvent;
			base.OnCreate (bundle);
            APIWrapper.Instance.CurrentContext = this;

            this.FindViewById(Resource.Id.filter).Visibility = ViewStates.Visible;
            this.FindViewById(Resource.Id.filter_layout).Visibility = ViewStates.Visible;
            
            View filter_img = this.FindViewById(Resource.Id.filter);
            
            // Passes the current category and filter through SearchActivity's static fields. The
            // result comes back to OnActivityResult under the SearchFilters request code.
            filter_img.Click += delegate {

                SearchActivity.RootCategory = RootCategory;
                SearchActivity.SearchFilter = filter;
                
                StartActivityForResult(new Intent(this, typeof(SearchActivity)), (int)SearchActivity.RequestCodes.SearchFilters);
                OverridePendingTransition(0, 0);

            };
            LinearLayout logoLayout = this.FindViewById (Resource.Id.topLayout) as LinearLayout;
            View logoView = Android.Views.View.Inflate (this, Resource.Layout.main_header_top, null);
            logoLayout.AddView (logoView);

            this.mapView.MapRegionChanged += new ExtendedMapView.MapViewRegionChangeDelegate(this.HandleMapRegionChanged);

            View btnEvents = this.FindViewById(Resource.Id.event_btn);
            View btnVenues = this.FindViewById(Resource.Id.venue_btn);


            btnEvents.Selected = true;
            // Clears the pins of the other kind before loading at the current center. With the pin
            // count at zero, the 500 ms check cannot drop this load.
            btnEvents.Click += delegate
            {
                btnEvents.Selected = true;
                btnVenues.Selected = false;
                RootCategory = Category.RootCategoryEvent;
                venuesMap = false;
                locations.Clear();
                pinOverlays.Items.Clear();
                LoadData(false, false);

            };

            btnVenues.Selected = false;
            btnVenues.Click += delegate
            {
                btnEvents.Selected = false;
                btnVenues.Selected = true;
                RootCategory = Category.RootCategoryVenue;
                venuesMap = true;
                locations.Clear();
                pinOverlays.Items.Clear();
                LoadData(false, false);
            };



        }

        protected override void OnStart()
        {
            base.OnStart();
            GAHelper.Instance.TrackView("Map");
        }
        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            // Only an OK result from the filter screen reloads the pins; a cancel keeps the
            // current ones.
            if (requestCode == (int)SearchActivity.RequestCodes.SearchFilters && resultCode == Result.Ok)
            {
                HandleFilterUpdated();
            }
        }

        protected void HandleFilterUpdated()
        {
            locations.Clear();
            pinOverlays.Items.Clear();
            // Zooms to the result so the map refits to the newly filtered pins.
            LoadData(false, true);
        }

        private void HandleMapRegionChanged(GeoPoint newCenter, GeoPoint oldCenter, int newZoom, int oldZoom)
        {
            if (this.lastLoadedPoint == null || this.mapView == null)
                return;

            this.RunOnUiThread(delegate
            {
                // only reload if the map moved far enough....
                if (Math.Abs(newCenter.LatitudeE6 - this.lastLoadedPoint.LatitudeE6) > mapView.LatitudeSpan / 4 || Math.Abs(newCenter.LongitudeE6 - this.lastLoadedPoint.LongitudeE6) > mapView.LongitudeSpan / 3)
                {
                    if (!loading)
                    {
                        lastLoadedPoint = newCenter;
                        // The pins are not cleared, so new results are added to the ones already
                        // shown.
                        LoadData(false, false);
                    }
                }
            });



        }

        /// <summary>
        /// A call during a load is queued and made when that load ends. For example, a call 300 ms
        /// after the previous start, with pins shown, is dropped.
        /// </summary>
        protected override void LoadData(bool firstLoad, bool zoomToResult)
        {
            if (loading)
            {
                reloadPending = true;
                reloadZoom = zoomToResult;
                return;
            }
            // Loads within 500 ms of the previous start are dropped, not queued, unless the pins
            // were cleared for them.
            var ts = TimeSpan.FromTicks(DateTime.Now.Ticks - lastLoadData.Ticks);
            // avoid multiple requests made too close....
            if (ts.TotalMilliseconds < 500 && pinOverlays.Items.Count > 0)
                return;
            // Cleared in the UI-thread continuation, or in the catch blocks if the start or the
            // search throws.
            loading = true;
            lastLoadData = DateTime.Now;
			try{
            // The first load builds the pin and location overlays, attaches them on the UI thread
            // and sets zoom 16.
            if (firstLoad)
            {
                this.pinOverlays = new PinItemizedOverlay(this, this.Resources.GetDrawable(Resource.Drawable.pin));
                this.pinOverlays.mapView = mapView;
                myLocationOverlay = new MyLocationOverlay(this, mapView);
                this.RunOnUiThread(delegate
                {
                    //now attach the overlays to our map.
                    mapView.Overlays.Add(myLocationOverlay);
                    mapView.Overlays.Add(pinOverlays);
                    mapView.Clickable = true;
   
                        // Zoom
                    mapView.DisplayZoomControls(true);
                    mapView.SetBuiltInZoomControls(true);
                    mapView.Controller.SetZoom(16);
					
                });

            }

            Stopwatch sw = new Stopwatch();
            sw.Start();
            this.RunOnUiThread(delegate{

                Toast.MakeText(this, "Loading...", ToastLength.Long).Show();
            });
            // The first load searches around the fixed default location; later loads use the map
            // center. E6 values are divided by a million, so 51507000 becomes 51.507.
            Task.Factory.StartNew(delegate
            {
                if (firstLoad)
                {
                    this.filter.Latitude = LocationServices.DefaultLocation_Trafalgar.Latitude;
                    this.filter.Longitude = LocationServices.DefaultLocation_Trafalgar.Longitude;
                }
                else
                {
                    this.filter.Latitude = mapView.MapCenter.LatitudeE6 / 1000000d;
                    this.filter.Longitude = mapView.MapCenter.LongitudeE6 / 1000000d;
                }
                    try
                    {
                        PopulateDataFromAPI(out this.apiError, zoomToResult);
                    }
                    catch (Exception ex)
                    {
                        // The exception message is shown in place of the success toast.
                        this.apiError = ex.Message;
                        loading = false;
                        // Discard error
                    }


                sw.Stop();
                System.Console.WriteLine("Map load data events in:" + sw.ElapsedMilliseconds);
                // The stopwatch restarts so the second timing covers the time from the end of the
                // task to the continuation.
                sw.Reset();
                sw.Start();

            }).ContinueWith(delegate(Task task)
            {
                // Runs whether or not the task faulted, so the loading flag is always cleared
                // here.
                this.RunOnUiThread(delegate
                {

                    loading = false;
                    if (String.IsNullOrEmpty(this.apiError))
                        Toast.MakeText(this, "Loaded.", ToastLength.Short).Show();
                    else
                        Toast.MakeText(this, this.apiError, ToastLength.Short).Show();
                    // The pins the ended load added are of the old kind or filter.
                    if (reloadPending)
                    {
                        // Cleared before the recursive call so the new load does not queue itself
                        // again. Clearing the pins lets it pass the 500 ms check.
                        reloadPending = false;
                        locations.Clear();
                        pinOverlays.Items.Clear();
                        LoadData(false, reloadZoom);
                    }
                    sw.Stop();
                    System.Console.WriteLine("Map data added to the map in:" + sw.ElapsedMilliseconds);
                    sw.Reset();
                });
            });
			}catch{
				loading=false;
			}

        }

        /// <summary>
        /// Runs on the background thread. Venues get no date range, while events are limited to
        /// today and tomorrow. A loaded venue is pinned at once, and any other venue is pinned when
        /// its DataUpdated event fires.
        /// </summary>
        protected void PopulateDataFromAPI(out string error, bool zoomToResult)
        {
            RectangleF locationRect = RectangleF.Empty;

            if (venuesMap)
            {
                System.Console.WriteLine("VENUES - FILTER LOCATION: {0}-{1}", filter.Latitude, filter.Longitude);
                filter.DateRange = null;
                List<Venue> venuesList = APIWrapper.Instance.SearchVenues(filter, out error);
                if (String.IsNullOrEmpty(error))
                {
                    foreach (Venue v in venuesList)
                    {
                        if (v.Loaded)
                        {
                            PopulateLocations(SetMapLocations(v, null));
                        }
                        else
                        {
                            // HandleVenueDataUpdated unsubscribes itself, so each venue is pinned
                            // from here at most once.
                            v.DataUpdated += this.HandleVenueDataUpdated;
                        }
                    }
                    this.RunOnUiThread(delegate
                    {

                        Toast.MakeText(this, "Loading...", ToastLength.Long).Show();
                    });
				APIWrapper.Instance.ReadFullVenueData (venuesList, BraveZa.API.ImageType.small_thumbnail_image);
                    // Venue bounds are computed even when zoomToResult is false, but the map moves
                    // only if it is true.
                    locationRect = BraveZa.API.LocationManager.GetRectangleFromVenues(venuesList, MappingActivity.ITEM_MARGIN);
                }
            }
            else
            {
                System.Console.WriteLine("EVENTS - FILTER LOCATION: {0}-{1}", filter.Latitude, filter.Longitude);
                System.Console.WriteLine("======== PopulateDataFromAPI - 1");
	                filter.DateRange = new DateRange (DateTime.Today, DateTime.Today.AddDays (1));

                List<Event> eventsList = APIWrapper.Instance.SearchEvents(filter, out error);
                if (String.IsNullOrEmpty(error))
                {
                    System.Console.WriteLine("======== PopulateDataFromAPI - 2, Events: " + eventsList.Count);
                    this.RunOnUiThread(delegate
                    {

                        Toast.MakeText(this, "Loading...", ToastLength.Long).Show();
                    });
					APIWrapper.Instance.ReadFullEventData (eventsList, BraveZa.API.ImageType.small_thumbnail_image);
                    System.Console.WriteLine("======== PopulateDataFromAPI - 3");

                    this.RunOnUiThread(delegate
                    {

                        Toast.MakeText(this, "Loading...", ToastLength.Long).Show();
                    });
                    string venueReadError;
                    APIWrapper.Instance.ReadEventVenues(eventsList, out venueReadError);
                    System.Console.WriteLine("======== PopulateDataFromAPI - 4");
                    if (!String.IsNullOrEmpty(venueReadError))
                    {
                        System.Console.WriteLine(venueReadError);
                    }
                    List<VenueLocation> locationList = new List<VenueLocation>();
                    System.Console.WriteLine("======== PopulateDataFromAPI - 5");
                    // Each event gets a single pin, at its venue location closest to the search
                    // center. Events with no locations get none.
                    foreach (Event e in eventsList)
                    {
                        VenueLocation closestLoc = null;
                        Venue closestVenue=null;
                        double dist = Double.MaxValue;
                        foreach (Venue v in e.Venues)
                        {
                            foreach (VenueLocation loc in v.Locations)
                            {
                                // Squared difference in degrees without latitude scaling, used
                                // only for ordering. For example, offsets (0.01,0.01) give 0.0002
                                // and (0.02,0) give 0.0004, so the first location wins.
                                double d = Math.Pow(loc.Latitude-filter.Latitude, 2)+Math.Pow(loc.Longitude-filter.Longitude, 2);
                                if(d<dist){
                                    dist = d;
                                    closestLoc = loc;
                                    closestVenue = v;
                                }
                            }
                        }
                        if (closestLoc != null)
                        {
                            System.Console.WriteLine("======== PopulateDataFromAPI - 6");
                            locationList.Add(closestLoc);
                            MappingActivity.PinItemOverlay pinOverlay = SetMapLocation(closestLoc, closestVenue, e);
                            if (pinOverlay != null)
                                PopulateLocation(pinOverlay);
                        }
                    }
                    if (zoomToResult)
                        locationRect = BraveZa.API.LocationManager.GetRectangleFromLocations(locationList, MappingActivity.ITEM_MARGIN);
                }
            }
            // An Empty rectangle, as after a failed search, leaves the map where it is.
            if (zoomToResult && locationRect != RectangleF.Empty)
            {
                // X and Width become latitude, and Y and Height become longitude. The span is 70%
                // of the bounds, so a width of 0.02° gives 14000 E6.
                GeoPoint mapPoint = new GeoPoint((int)((locationRect.X + locationRect.Width / 2f) * 1E6), (int)((locationRect.Y + locationRect.Height / 2f) * 1E6));
                this.SetMapCenterAndSpan(mapPoint, (int)(locationRect.Width * 1E6 * 0.7), (int)(locationRect.Height * 1E6 * 0.7));
            }
        }

        private void HandleVenueDataUpdated(Venue venue)
        {
            // Unsubscribes first so a later update of the same venue does not add its pins again.
            venue.DataUpdated -= HandleVenueDataUpdated;
            PopulateLocations(SetMapLocations(venue, null));
        }

		protected override void OnResume ()
		{
			base.OnResume ();
			// Passes false, keeping the stored position, so a move made while paused is reported
			// on the first tick.
			this.mapView.StartEvents (false);
		}

		protected override void OnPause ()
		{
			// Stops the timer before the base pause, so no region event arrives while the activity
			// is in the background.
			this.mapView.StopEvents ();
			base.OnPause ();
		}
    }
}
