/*
 * Shows a map with pins for the venues of the static Event, or for the static Venue, plus a pin
 * for the device position. OnCreate centres on the default point and calls LoadData, which places
 * the position pin through SetCurrentPosition and then runs LoadEvent or LoadVenue. A background
 * task builds a new PinItemizedOverlay, SetMapLocations turns venue locations into pins,
 * PopulateLocations adds them on the UI thread, and a continuation attaches the overlay and zooms.
 * The shared locations list of "lat-lon" keys keeps a coordinate from being pinned twice. The
 * SetMapCenter helpers go through SetMapRegion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using BraveZa.API;
using Android.GoogleMaps;
using Android.Locations;
using LocationManager = Android.Locations.LocationManager;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using System.Xml;
using System.Xml.XPath;
using System.Threading.Tasks;

namespace BraveZa.Droid
{
	/// <summary>
	/// Locked to portrait; keyboard and orientation changes are declared handled, so they don't
	/// recreate the activity.
	/// </summary>
	[Activity(Label="Map", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait, 
	          ConfigurationChanges=Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation,
	          WindowSoftInputMode=SoftInput.AdjustResize)]
	public class MappingActivity : Android.GoogleMaps.MapActivity
	{
		private class PathOverlay : Overlay
		{
			private List<GeoPoint> points;
			
			public PathOverlay()
			{}
			
			/// <summary>
			/// Reads track points only: each trkpt under trk/trkseg becomes a GeoPoint in
			/// microdegrees, e.g. lat 51.5 gives 51500000, and wpt elements are passed over. A
			/// trkpt without a lat or lon attribute throws.
			/// </summary>
			public List<GeoPoint> PointsFromGPX(string contentGPX)
			{
				XmlDocument doc = new XmlDocument();
				// A null resolver stops the parser from loading external DTDs or entities.
				doc.XmlResolver = null;
				doc.LoadXml(contentGPX);
				
				List<GeoPoint> points = new List<GeoPoint>();
				foreach (XmlNode node in doc.DocumentElement)
				{
					if (node.Name.ToLower() == "wpt")
					{
					}
					else if (node.Name.ToLower() == "trk")
					{
						foreach (XmlNode segNode in node.ChildNodes)
						{
							if (segNode.Name.ToLower() == "trkseg")
							{
								foreach (XmlNode ptNode in segNode.ChildNodes)
								{
									if (ptNode.Name.ToLower() == "trkpt")
									{
										double lat = Conversions.ToDouble(ptNode.Attributes["lat"].Value);
										double lng = Conversions.ToDouble(ptNode.Attributes["lon"].Value);
										GeoPoint point = new GeoPoint((int)(lat * 1E6), (int)(lng * 1E6));
										
										points.Add(point);
									}
								}
							}
						}
					}
				}
				return points;
			}
			
			/// <summary>
			/// Lines are drawn only on the shadow pass, joining consecutive projected points, so n
			/// points give n-1 segments. With points null nothing extra is drawn.
			/// </summary>
			public override bool Draw (Android.Graphics.Canvas canvas, Android.GoogleMaps.MapView mapView, bool shadow, long when)
			{
				if (points != null)
				{
					if (shadow == true)
					{
						IProjection projection = mapView.Projection;
						
						Paint paint = new Paint();
						paint.AntiAlias = true;
						paint.Dither = true;
						paint.SetStyle(Paint.Style.FillAndStroke);
						paint.StrokeJoin = Paint.Join.Round;
						paint.StrokeCap = Paint.Cap.Round;
						paint.Color = Color.Argb(170, 0, 0, 200);
						paint.StrokeWidth = 14;
						
						Android.Graphics.Point lastPx = null;
						foreach (GeoPoint point in points)
						{
							Point px = new Point();
							projection.ToPixels(point, px);
							
							if (lastPx != null)
							{
								canvas.DrawLine(lastPx.X, lastPx.Y, px.X, px.Y, paint);
							}
							lastPx = px;
						}
					}
				}
				
				return base.Draw (canvas, mapView, shadow, when);			
			}
		}
		
		/// <summary>
		/// Carries either an Event or a Venue. A pin with neither is the current-position pin, and
		/// OnTap and SetCurrentPosition recognise it that way.
		/// </summary>
		protected class PinItemOverlay : OverlayItem
		{
			public PinItemOverlay(GeoPoint point, string name, string description) : base(point, name, description)
			{}
			
			public Event Event { get; set; }
			public Venue Venue { get; set; }
		}
		
		/// <summary>
		/// Items backs Size and CreateItem, so after Items changes PopulateAll must run for the
		/// base class to re-read them. The creator has to set mapView for tap centring.
		/// </summary>
		protected class PinItemizedOverlay : ItemizedOverlay
		{
			private Context context;
			public List<PinItemOverlay> Items = new List<PinItemOverlay>();
			public MapView mapView;
			
			public PinItemizedOverlay(Context context, Drawable pin) : base (pin)
			{
				this.context = context;
				
				// this method is responsible for ensuring that ALL drawn markers get placed with their bottom 
				// centre at the geo point. If you'd rather place them with their CENTRE at the geo 
				// point then remove this call (note, there is also a SetBounds method that does specifically what 
				// you want, but I wasn't able to get that to work on Mono.)
				BoundCenterBottom(pin);
			}
			
			public void PopulateAll()
			{
				base.Populate();
			}
			
			protected override Java.Lang.Object CreateItem (int i)
			{
				return Items[i];
			}
		
			/// <summary>
			/// Centres the map on the tapped pin, swallowing any failure there. The position pin
			/// returns false without a popup. Other pins open a translucent dialog with title,
			/// description and thumbnail, and its detail panel starts the matching detail activity
			/// through that activity's static property.
			/// </summary>
			protected override bool OnTap (int index)
			{
				PinItemOverlay pinItem = Items[index];
				System.Console.WriteLine("TAPPED INDEX: {0}", index);
				
				try
				{
					mapView.Controller.SetCenter(pinItem.Point);
					System.Console.WriteLine(string.Format("OnTap.Pin.Point={0},{1}; Index={2}", 
				                   		pinItem.Point.LatitudeE6, 
				                   		pinItem.Point.LongitudeE6,
				                   		index));
				}
				catch
				{
				}
				
				if (pinItem.Event == null && pinItem.Venue == null)
				{
					return false;
				}
				
				//use a dialog to create a custom alert
				Dialog popup = new Dialog(context, Android.Resource.Style.ThemeTranslucentNoTitleBar);
				popup.SetContentView(Resource.Layout.MapPopup);
				
				// handle native back button
				popup.KeyPress += (sender, e) => 
				{
					if (e.Event.KeyCode == Keycode.Back)
					{
						popup.Dismiss();
					}
				};
				
				//set the text within the alert
				TextView lblTitle = popup.FindViewById(Resource.Id.lblTitle) as TextView;
				TextView lblDescription = popup.FindViewById(Resource.Id.lblDescription) as TextView;
				ExtendedImageView imgThumbnail = popup.FindViewById(Resource.Id.imgThumbnail) as ExtendedImageView;
				LinearLayout pnlDetail = popup.FindViewById<LinearLayout>(Resource.Id.pnlDetail);
				LinearLayout btnCloseMap = popup.FindViewById<LinearLayout>(Resource.Id.btnCloseMap);
				
				btnCloseMap.Click += (object sender, EventArgs e) => 
				{
					popup.Dismiss();
				};
				
				pnlDetail.Click += (object sender, EventArgs e) => 
				{
					if (pinItem.Event != null)
					{
						EventDetailActivity.CurrentEvent = pinItem.Event;
						context.StartActivity(new Intent(context, typeof(EventDetailActivity)));
					} else if (pinItem.Venue != null)
					{
						VenueDetailActivity.CurrentVenue = pinItem.Venue;
						context.StartActivity(new Intent(context, typeof(VenueDetailActivity)));
					}
				};
		
				// Events show the short description and venues the long one. A missing thumbnail
				// URL falls back to the placeholder drawable.
				if (pinItem.Event != null)
				{
					lblTitle.Text = pinItem.Title;
					lblDescription.Text = pinItem.Event.ShortDescription;
					
					if (!string.IsNullOrEmpty(pinItem.Event.SmallThumbnailImageURL))
					{
						imgThumbnail.SetImageBitmap(pinItem.Event.SmallThumbnailImageURL, context as Activity);
					}
					else
					{
						imgThumbnail.SetImageResource(Resource.Drawable.eventplaceholdersmall);
					}
				} 
				else if (pinItem.Venue != null)
				{
					lblTitle.Text = pinItem.Title;
					lblDescription.Text = pinItem.Venue.LongDescription;
					
					if (!string.IsNullOrEmpty(pinItem.Venue.SmallThumbnailImageURL))
					{
						imgThumbnail.SetImageBitmap(pinItem.Venue.SmallThumbnailImageURL, context as Activity);
					}
					else
					{
						imgThumbnail.SetImageResource(Resource.Drawable.venueplaceholdersmall);
					}
				}
				
				popup.Show();
				return base.OnTap (index);
			}
		
			public override int Size ()
			{
				return Items.Count();
			}
		}

		protected bool loading = false;

 		
		#region Properties
		/// <summary>
		/// Set before this activity starts. LoadData prefers Event over Venue, and OnBackPressed
		/// clears both.
		/// </summary>
		public static Event Event { get; set; }
		public static Venue Venue { get; set; }
		#endregion
		protected MyLocationOverlay myLocationOverlay;

		/// <summary>
		/// pinOverlays is the overlay of the latest load and each LoadEvent or LoadVenue replaces
		/// it; currentLocationOverlay is created once and reused.
		/// </summary>
		protected PinItemizedOverlay pinOverlays;
		
		protected PinItemizedOverlay currentLocationOverlay;

		/// <summary>
		/// Holds "lat-lon" keys of every pin placed so far, including position pins.
		/// SetMapLocations skips any location whose key is already here, and the list persists
		/// across reloads.
		/// </summary>
		protected List<string> locations = new List<string>();
		protected Category RootCategory = Category.RootCategoryEvent; // or Category.RootCategoryVenue;

		protected ExtendedMapView mapView;

		/// <summary>
		/// MapActivity requires this; no route is shown.
		/// </summary>
		protected override bool IsRouteDisplayed 
		{
			get
			{
				return false;
			}
		}
		
		protected const double ITEM_MARGIN = 0.001;
		
		/// <summary>
		/// Each venue's locations become pins on the background task and are queued to the UI
		/// thread by PopulateLocations. The continuation runs whether or not the task threw: it
		/// attaches the overlay and, if zoomToResult, centres at zoom 16 on the first location of
		/// the first venue. An empty Venues or Locations list throws inside the try and the map
		/// stays put. Because keys persist, a reload pins only locations not seen before.
		/// </summary>
		private void LoadEvent(bool zoomToResult = true)
		{
			RunOnUiThread(() =>Toast.MakeText(this, "Loading event...", ToastLength.Short).Show());
			
			// Kept apart from the field, which an overlapping load replaces.
			PinItemizedOverlay overlay = null;
			Task.Factory.StartNew(() => {
				overlay = pinOverlays = new PinItemizedOverlay(this, this.Resources.GetDrawable(Resource.Drawable.pin));
				pinOverlays.mapView = mapView;

				foreach (Venue venue in Event.Venues)
				{
					PopulateLocations(SetMapLocations(venue, Event));
				}
				}).ContinueWith(task => {
					RunOnUiThread (() => {
						mapView.Overlays.Add(overlay);
						
						try
						{
							if (zoomToResult == true)
							{
								VenueLocation location = Event.Venues[0].Locations[0];
								SetMapCenterAndZoom(
									new GeoPoint((int)(location.Latitude * 1E6), (int)(location.Longitude * 1E6)),
									16
								);
							}
						}
						catch 
						{
						}
					});
				});
		}
		
		/// <summary>
		/// Same flow as LoadEvent for the single Venue, and its pins carry the Venue rather than an
		/// Event.
		/// </summary>
		private void LoadVenue(bool zoomToResult = true)
		{
			RunOnUiThread (() => Toast.MakeText(this, "Loading venue...", ToastLength.Short).Show());
			
			PinItemizedOverlay overlay = null;
			Task.Factory.StartNew(() => {
				overlay = pinOverlays = new PinItemizedOverlay(this, this.Resources.GetDrawable(Resource.Drawable.pin));
				pinOverlays.mapView = mapView;
				
				//create markers for venues.
				PopulateLocations(SetMapLocations(Venue, null));
				}).ContinueWith(task => {
					RunOnUiThread (() => {
						mapView.Overlays.Add(overlay);
						
						// Note: we only want to zoom to the venue on first (entry) page loads,
						//       not on filter updates etc.
						try
						{
							if (zoomToResult == true)
							{
								
								VenueLocation location = Venue.Locations[0];
								SetMapCenterAndZoom(
									new GeoPoint((int)(location.Latitude * 1E6), (int)(location.Longitude * 1E6)),
									16
								);
							}
						}
						catch 
						{
						}
					});
				});
		}
		
		/// <summary>
		/// Clearing the statics stops the next map screen from reopening this selection.
		/// </summary>
		public override void OnBackPressed()
		{
			//terminate any previous Event/Venue selection
			MappingActivity.Event = null;
			MappingActivity.Venue = null;
			//clear any pins
			mapView.Overlays.Clear();
			base.OnBackPressed();
		}
		
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			
			// Create your application here
			Window.RequestFeature(WindowFeatures.NoTitle); 
			SetContentView(Resource.Layout.Map);
			
			View menuButton = FindViewById(Resource.Id.back_button);
			menuButton.Click += (sender, obj) => {
				ShowMenu();
			};
				
			// The shared layout's filter and search buttons are hidden here.
			View filterButton = FindViewById(Resource.Id.search_button);
			filterButton.Visibility = ViewStates.Gone;
			
			View searchButton = FindViewById(Resource.Id.map_button);
			searchButton.Visibility = ViewStates.Gone;
			
			mapView = FindViewById<ExtendedMapView>(Resource.Id.mapview);
			
			try
			{
				SetMapCenter(LocationServices.GeoPoint_Trafalgar);
			}
			catch {}

			// The first load both creates pins and zooms to them.
			LoadData(true, true);
			
			RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
			
			ImageButton locateMe = FindViewById(Resource.Id.locate_me) as ImageButton;
			
			// Fix to double tap event.
			// http://stackoverflow.com/questions/9855252/why-does-my-android-button-event-fire-twice
			locateMe.Touch -= HandleTouchLocateMe;
			// Removing before adding keeps the handler attached only once. Touch fires for each
			// touch event, so the handler acts on the up of a press only.
			locateMe.Touch += HandleTouchLocateMe;
		}
		
		protected override void OnStart()
		{
			base.OnStart();
			
			//tracking (Google Analytics)
			GAHelper.Instance.TrackView("Map");
		}
		
		protected override void OnStop()
		{
			base.OnStop();
		}

		/// <summary>
		/// Acts only on the up of a press. It re-reads the position, recentres on it at zoom 16,
		/// then reloads pins without zooming. That LoadData calls SetCurrentPosition(false), which
		/// returns early if the position overlay already holds a pin.
		/// </summary>
		void HandleTouchLocateMe (object sender, View.TouchEventArgs e)
		{
			if (e.Event.Action != MotionEventActions.Up)
				return;
			SetCurrentPosition(true);
			LoadData(false, false);
		}

		public override bool OnKeyUp (Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Menu)
			{
				ShowMenu();
				return true;
			}
			return base.OnKeyUp (keyCode, e);
		}
		
		void ShowMenu()
		{
			MenuActivity.StartingFromMenuButton = true;
			Intent intent = new Intent(this, typeof(MenuActivity));
			intent.AddFlags(ActivityFlags.ClearTop);   
			StartActivity(intent); 
			
			OverridePendingTransition(0, 0);
		}
		
		
		
		protected void SetCurrentPosition()
		{
			SetCurrentPosition(false);
		}
		
		/// <summary>
		/// Scans the map's overlays for the position overlay, the one whose first item has neither
		/// Event nor Venue. With create false, finding it ends the call so the position isn't
		/// re-read. With create true its items are cleared and a fresh read follows.
		/// </summary>
		private void SetCurrentPosition(bool create)
		{
			PinItemizedOverlay currentOverlay = null;
			bool overlayFound = false;
			
			foreach (Overlay overlay in mapView.Overlays)
			{
				currentOverlay = overlay as PinItemizedOverlay;
				
				if (currentOverlay != null)
				{
					if (currentOverlay.Items.Count > 0)
					{
						if (currentOverlay.Items[0].Event == null && currentOverlay.Items[0].Venue == null)
						{
							//This is the overlay for my location!
							if (create == true)
							{
								overlayFound = true;
								currentOverlay.Items.Clear();
								break;
							}
							else
							{
								return;
							}
						}
					}
				}
			}
			
			double currentLat = 0;
			double currentLong = 0;
			
			// Reads the last known fix from the best enabled fine-accuracy provider, and an
			// enabled MyLocationOverlay overrides it with its microdegrees divided by 1E6. A null
			// fix or a position outside the IsInLondon box, e.g. 48.85, 2.35, falls back to the
			// default point.
			Task.Factory.StartNew(() => {
				try
				{
					System.Console.WriteLine("READING LOCATION");
					
					//Get current position.
					LocationManager locMgr = (LocationManager)ApplicationContext.GetSystemService (LocationService);

					Criteria criteria = new Criteria();
					criteria.Accuracy = Accuracy.Fine;
					string provider = locMgr.GetBestProvider(criteria, true);
					
					Android.Locations.Location location = locMgr.GetLastKnownLocation(provider);
					if (location != null)
					{
						currentLat = location.Latitude;
						currentLong = location.Longitude;
					}
					else
					{
						System.Console.WriteLine("Setting trafalgar");
						currentLat = LocationServices.DefaultLocation_Trafalgar.Latitude;
						currentLong = LocationServices.DefaultLocation_Trafalgar.Longitude;
					}
				
					// Added check for mylocationoverlay being active
					if (myLocationOverlay != null)
					{
						if (myLocationOverlay.IsMyLocationEnabled == true)
						{
							currentLat = myLocationOverlay.MyLocation.LatitudeE6 / 1E6;
							currentLong = myLocationOverlay.MyLocation.LongitudeE6 / 1E6;
						}
					}
				
					if (LocationServices.IsInLondon(currentLat, currentLong) == false)
					{
						currentLat = LocationServices.DefaultLocation_Trafalgar.Latitude;
						currentLong = LocationServices.DefaultLocation_Trafalgar.Longitude;
					}
					
					
					System.Console.WriteLine("READING LOCATION FINISHED");
				}
				catch
				{
					// No enabled provider: the pin goes to the default spot.
					currentLat = LocationServices.DefaultLocation_Trafalgar.Latitude;
					currentLong = LocationServices.DefaultLocation_Trafalgar.Longitude;
				}
				}).ContinueWith(task => {
					// Runs after the read, so the captured latitude and longitude are final. The
					// position overlay holds exactly one pin after each update and is added to the
					// map only if absent. With create true the map centres on it at zoom 16.
					RunOnUiThread(() => {
						// The key also goes into locations, so a venue at exactly these
						// coordinates gets no pin later.
						string locKey = string.Format("{0}-{1}", currentLat, currentLong);
						locations.Add(locKey);
						GeoPoint location = new GeoPoint((int)(currentLat * 1E6), (int)(currentLong * 1E6));
						
						//This is the overlay for my location!
						if (currentLocationOverlay == null)
						{
							currentLocationOverlay = new PinItemizedOverlay(this, this.Resources.GetDrawable(Resource.Drawable.currentLocation));
							currentLocationOverlay.mapView = mapView;
						}
						
						currentLocationOverlay.Items.Clear();
							
						currentLocationOverlay.Items.Add(new PinItemOverlay(location, string.Empty, string.Empty));  //add
						if (!mapView.Overlays.Contains(currentLocationOverlay))
						{
							mapView.Overlays.Add(currentLocationOverlay);
						}
						currentLocationOverlay.PopulateAll();
					
						mapView.Invalidate();
						
						if (create == true)
						{
							try
							{
								SetMapCenterAndZoom(
									location,
									16
								);
							}
							catch {}
						}
					});
				});
		} 
		
		/// <summary>
		/// Enables taps and zoom controls and places the position pin. It then loads pins for Event
		/// if set, otherwise for Venue; with neither, only the position pin shows.
		/// </summary>
		protected virtual void LoadData(bool firstLoad, bool zoomToResult)
		{
			// MapView Properties
			mapView.Clickable = true;
			
			mapView.DisplayZoomControls(true);
			mapView.SetBuiltInZoomControls(true);
			
			SetCurrentPosition();
			
			if (Event != null)
			{
				LoadEvent(zoomToResult);
			} else if (Venue != null)
			{
				LoadVenue(zoomToResult);
			}
		}
		
		#region Location / Marker Methods
		/// <summary>
		/// Turns a venue's locations into pins. Locations with X and Y both 0 are skipped, as are
		/// duplicate keys, e.g. two locations at 51.5/-0.13 give one pin. Pins carry ownerEvent
		/// with its name and short description when it is given, otherwise the venue. An exception
		/// is logged and the pins made so far are returned.
		/// </summary>
		protected List<PinItemOverlay> SetMapLocations(Venue venue, Event ownerEvent)
		{
			//Create a list of locations for the all of the venues
			List<PinItemOverlay> newLocations = new List<PinItemOverlay>();
			
			try
			{
				foreach(VenueLocation location in venue.Locations)
				{
					double latitude = location.Latitude;
					double longitude = location.Longitude;
					
					//ignore invalid locations.
					if (location.X == 0 && location.Y == 0)
					{
						continue;
					}
					
					//clear locations overlapping
					string locKey = string.Format("{0}-{1}", latitude, longitude);
					
					System.Console.WriteLine(string.Format("======== Adding venue: {0}, evt: {1}, Loc={2}", 
						venue.Name, (ownerEvent == null) ? "<null>" : ownerEvent.Name, locKey));
	
					// Keys use the default string form of the doubles, so only coordinates that
					// format identically collide.
					if (locations.Contains(locKey))
					{
						System.Console.WriteLine("======== Location already added, skipping");
						continue;
					}
					locations.Add(locKey);	
					
					GeoPoint point = new GeoPoint((int)(latitude * 1E6), (int)(longitude * 1E6));
					
					if (ownerEvent != null)
					{
						PinItemOverlay pin = new PinItemOverlay(point, ownerEvent.Name, ownerEvent.ShortDescription);
						pin.Event = ownerEvent;
						newLocations.Add(pin);
					}
					else
					{
						PinItemOverlay pin = new PinItemOverlay(point, venue.Name, venue.ShortDescription);
						pin.Venue = venue;
						newLocations.Add(pin);
					}					
				}
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.ToString());
			}
			
			return newLocations;
		}
		
		/// <summary>
		/// Single-location form of SetMapLocations. It returns null for a zero X/Y location, a
		/// duplicate key or any exception, and records the key on success.
		/// </summary>
		protected PinItemOverlay SetMapLocation(VenueLocation location, Venue venue, Event ownerEvent)
		{
			PinItemOverlay pin = null;
			
			try
			{
				double latitude = location.Latitude;
				double longitude = location.Longitude;
				
				//ignore invalid locations.
				if (location.X == 0 && location.Y == 0)
				{
					return null;
				}
			
				//clear locations overlapping
				string locKey = string.Format("{0}-{1}", latitude, longitude);
				
				System.Console.WriteLine(string.Format("======== Adding venue: {0}, evt: {1}, Loc={2}", 
					venue.Name, (ownerEvent == null) ? "<null>" : ownerEvent.Name, locKey));

				if (locations.Contains(locKey))
				{
					System.Console.WriteLine("======== Location already added, skipping");
					return null;
				}
				locations.Add(locKey);	

				GeoPoint point = new GeoPoint((int)(latitude * 1E6), (int)(longitude * 1E6));
				
				if (ownerEvent != null)
				{
					pin = new PinItemOverlay(point, ownerEvent.Name, ownerEvent.ShortDescription);
					pin.Event = ownerEvent;
				}
				else
				{
					pin = new PinItemOverlay(point, venue.Name, venue.ShortDescription);
					pin.Venue = venue;
				}					
			}
			catch (Exception ex)
			{
				System.Console.WriteLine(ex.ToString());
				pin = null;
			}
			
			return pin;
		}
		
		/// <summary>
		/// Posted to the UI thread. The action uses whatever overlay pinOverlays holds when it
		/// runs, then repopulates and redraws.
		/// </summary>
		protected void PopulateLocation(PinItemOverlay location)
		{
			RunOnUiThread(() => {
				//add the locations to the map
				pinOverlays.Items.Add(location);  
				
				pinOverlays.PopulateAll();

				mapView.Invalidate();
			});
		}
		
		/// <summary>
		/// List form of PopulateLocation with the same UI-thread posting; its parameter hides the
		/// locations key field.
		/// </summary>
		protected void PopulateLocations(List<PinItemOverlay> locations)
		{
			RunOnUiThread(() => {
				//add the locations to the map
				pinOverlays.Items.AddRange(locations);  
				
				pinOverlays.PopulateAll();

				mapView.Invalidate();
			});
		}
		#endregion
	
		#region Map Control Methods		
		/// <summary>
		/// A zero span or zoom means leave it unchanged, so this only moves the centre.
		/// </summary>
		protected void SetMapCenter(GeoPoint centerE6)
		{
			SetMapRegion(centerE6, 0, 0, 0);
		}
		
		protected void SetMapCenterAndSpan(GeoPoint centerE6, int latSpanE6, int longSpanE6)
		{
			SetMapRegion(centerE6, latSpanE6, longSpanE6, 0);
		}
		
		protected void SetMapCenterAndZoom(GeoPoint centerE6, int zoom)
		{
			SetMapRegion(centerE6, 0, 0, zoom);
		}
		
		/// <summary>
		/// Cancels any pending timer and calls StopEvents on the map view. Then, on the UI thread,
		/// it applies centre, span and zoom and starts a 2000 ms timer. When that fires, OnTimer
		/// disposes it and calls StartEvents(true), so events resume 2 s after the last move. A
		/// move within that time restarts the wait.
		/// </summary>
		private void SetMapRegion(GeoPoint centerE6, int latSpanE6, int longSpanE6, int zoom)
		{			
			//test fix for android 4.1
			if (timer != null)
			{
				timer.Stop();
				timer.Elapsed -= OnTimer;
				timer.Dispose();
				timer = null;
			}
			mapView.StopEvents();
			
			RunOnUiThread(() => {
				mapView.Controller.SetCenter(centerE6);

				if (latSpanE6 != 0 || longSpanE6 != 0)
				{
					mapView.Controller.ZoomToSpan(latSpanE6, longSpanE6);
				}
				
				if (zoom != 0)
				{
					mapView.Controller.SetZoom(zoom);
				}
				
				//test fix for android 4.1	
				timer = new System.Timers.Timer();
				timer.Interval = 2000;
				timer.Elapsed += OnTimer;
				timer.Start();
			});
		}
		
		/// <summary>
		/// Pending restart timer; null when none is waiting.
		/// </summary>
		System.Timers.Timer timer;

		private void OnTimer(object sender, System.Timers.ElapsedEventArgs e)
		{
			//test fix for android 4.1	
			if (timer != null)
			{
				timer.Stop();
				timer.Elapsed -= OnTimer;
				timer.Dispose();
				timer = null;
			}
			mapView.StartEvents(true);
		}
		#endregion
		
		/// <summary>
		/// My-location updates run only while the activity is resumed; OnPause turns them off
		/// before the base call.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();
			
			if (myLocationOverlay != null)
			{
				myLocationOverlay.EnableMyLocation();
			}
		}
		
		protected override void OnPause()
		{
			if (myLocationOverlay != null)
			{
				myLocationOverlay.DisableMyLocation();
			}
			
			base.OnPause();
		}
	}
}
