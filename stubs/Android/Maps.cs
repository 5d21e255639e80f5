// Stand-in for Android.GoogleMaps (a renderer: nothing is drawn), Android.Locations (the device's fix) and Com.Google.Ads (ads are only recorded).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Locations;

namespace Android.GoogleMaps
{
	public class GeoPoint : Java.Lang.Object
	{
		public GeoPoint(int latitudeE6, int longitudeE6) { LatitudeE6 = latitudeE6; LongitudeE6 = longitudeE6; }
		public int LatitudeE6 { get; private set; }
		public int LongitudeE6 { get; private set; }
		public override bool Equals(object o) { var p = o as GeoPoint; return p != null && p.LatitudeE6 == LatitudeE6 && p.LongitudeE6 == LongitudeE6; }
		public override int GetHashCode() { return LatitudeE6 ^ LongitudeE6; }
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000000},{1:0.000000}", LatitudeE6 / 1E6, LongitudeE6 / 1E6); }
	}

	public abstract class MapActivity : Activity
	{
		protected abstract bool IsRouteDisplayed { get; }
	}

	public interface IProjection
	{
		Point ToPixels(GeoPoint @in, Point @out);
	}

	public class MapView : ViewGroup, IProjection
	{
		public MapView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			MapCenter = new GeoPoint(0, 0);
			ZoomLevel = 1;
			Controller = new MapController(this);
			Overlays = new List<Overlay>();
		}

		public MapView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }

		public GeoPoint MapCenter { get; internal set; }
		public int ZoomLevel { get; internal set; }
		public MapController Controller { get; private set; }
		public IList<Overlay> Overlays { get; private set; }
		public IProjection Projection { get { return this; } }

		// A zoom level shows 2^zoom tiles of 256 px around the world; the screen is 480 x 800 px.
		public int LongitudeSpan { get { return (int)(360E6 * 480 / 256 / Math.Pow(2, ZoomLevel)); } }
		public int LatitudeSpan { get { return (int)(LongitudeSpan * 800 / 480 * Math.Cos(MapCenter.LatitudeE6 / 1E6 * Math.PI / 180)); } }

		/// <summary>
		/// Both of these are empty here, while Android shows the map's zoom buttons.
		/// </summary>
		public void DisplayZoomControls(bool takeFocus) { }
		public void SetBuiltInZoomControls(bool on) { }

		Point IProjection.ToPixels(GeoPoint p, Point o)
		{
			o = o ?? new Point();
			// Android projects into the view's own size, but this assumes a 480 x 800 px view
			// centred on pixel (240, 400), whatever Width and Height are.
			o.X = 240 + (int)((long)(p.LongitudeE6 - MapCenter.LongitudeE6) * 480 / Math.Max(1, LongitudeSpan));
			o.Y = 400 - (int)((long)(p.LatitudeE6 - MapCenter.LatitudeE6) * 800 / Math.Max(1, LatitudeSpan));
			return o;
		}
	}

	public class MapController : Java.Lang.Object
	{
		readonly MapView map;
		internal MapController(MapView map) { this.map = map; }

		public void SetCenter(GeoPoint point) { map.MapCenter = point; Moved(); }

		public int SetZoom(int zoomLevel)
		{
			map.ZoomLevel = Math.Max(1, Math.Min(21, zoomLevel));
			Moved();
			return map.ZoomLevel;
		}

		// The closest zoom that still shows both spans.
		public void ZoomToSpan(int latSpanE6, int lonSpanE6)
		{
			int z = 21;
			while (z > 1) { map.ZoomLevel = z; if (map.LatitudeSpan >= latSpanE6 && map.LongitudeSpan >= lonSpanE6) break; z--; }
			SetZoom(z);
		}

		// The device is busy until the app's map timers (events restart 2 s after a move, then a 0.5 s poll) can have noticed the move.
		void Moved()
		{
			UiThread.Busy(1);
			Task.Delay(2300).ContinueWith(t => UiThread.Busy(-1), TaskScheduler.Default);
		}
	}

	public class Overlay : Java.Lang.Object
	{
		public virtual bool Draw(Canvas canvas, MapView mapView, bool shadow, long when) { return false; }
	}

	public class OverlayItem : Java.Lang.Object
	{
		/// <summary>
		/// The snippet is dropped here, whereas Android's OverlayItem keeps it.
		/// </summary>
		public OverlayItem(GeoPoint point, string title, string snippet) { Point = point; Title = title; }
		public GeoPoint Point { get; private set; }
		public string Title { get; private set; }
	}

	public abstract class ItemizedOverlay : Overlay
	{
		internal readonly List<OverlayItem> Items = new List<OverlayItem>();

		/// <summary>
		/// The default marker is ignored here.
		/// </summary>
		protected ItemizedOverlay(Drawable defaultMarker) { }

		/// <summary>
		/// Android sets the marker's bounds so that its bottom centre sits on the point, but this
		/// returns it unchanged.
		/// </summary>
		protected static Drawable BoundCenterBottom(Drawable balloon) { return balloon; }
		protected internal abstract Java.Lang.Object CreateItem(int i);
		public abstract int Size();
		protected internal virtual bool OnTap(int index) { return false; }

		protected void Populate()
		{
			Items.Clear();
			for (int i = 0, n = Size(); i < n; i++) Items.Add((OverlayItem)CreateItem(i));
		}
	}

	public class MyLocationOverlay : Overlay
	{
		public MyLocationOverlay(Context context, MapView mapView) { }

		public bool IsMyLocationEnabled { get; private set; }
		public bool EnableMyLocation() { IsMyLocationEnabled = true; return true; }
		public void DisableMyLocation() { IsMyLocationEnabled = false; }

		public GeoPoint MyLocation
		{
			get
			{
				var f = LocationManager.Fix;
				return IsMyLocationEnabled && f != null ? new GeoPoint((int)(f.Latitude * 1E6), (int)(f.Longitude * 1E6)) : null;
			}
		}
	}
}

namespace Android.Locations
{
	public enum Accuracy { NoRequirement = 0, Fine = 1 }
	public enum Power { NoRequirement = 0 }
	public enum Availability { Available = 2 }

	public class Location : Java.Lang.Object
	{
		public Location(string provider) { }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	public class Criteria : Java.Lang.Object
	{
		public Accuracy Accuracy { get; set; }
		public Power PowerRequirement { get; set; }
	}

	public interface ILocationListener
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, Availability status, Bundle extras);
	}

	// One device-wide fix, set with the device's gps command.
	public class LocationManager : Java.Lang.Object
	{
		static readonly List<ILocationListener> listeners = new List<ILocationListener>();
		internal static Location Fix;
		internal static bool Off;

		/// <summary>
		/// The criteria are ignored, so the answer is gps unless the provider is off.
		/// </summary>
		public string GetBestProvider(Criteria criteria, bool enabledOnly) { return Off ? null : "gps"; }

		public Location GetLastKnownLocation(string provider)
		{
			if (provider == null) throw new ArgumentException("invalid provider: null");
			var f = Fix;
			return f == null ? null : new Location(provider) { Latitude = f.Latitude, Longitude = f.Longitude };
		}

		/// <summary>
		/// minTime and minDistance are ignored. The listener gets the current fix at once if there
		/// is one, and then each new fix.
		/// </summary>
		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
			if (provider == null) throw new ArgumentException("invalid provider: null");
			lock (listeners) if (!listeners.Contains(listener)) listeners.Add(listener);
			if (Fix != null) Deliver(listener);
		}

		public void RemoveUpdates(ILocationListener listener) { lock (listeners) listeners.Remove(listener); }

		internal static void Reset()
		{
			Fix = null;
			Off = false;
			lock (listeners) listeners.Clear();
		}

		internal static void SetFix(double latitude, double longitude)
		{
			Off = false;
			Fix = new Location("gps") { Latitude = latitude, Longitude = longitude };
			lock (listeners) listeners.ForEach(Deliver);
		}

		static void Deliver(ILocationListener l)
		{
			UiThread.Post(() =>
			{
				bool on;
				lock (listeners) on = listeners.Contains(l);
				if (on) l.OnLocationChanged(new LocationManager().GetLastKnownLocation("gps"));
			});
		}
	}
}

namespace Com.Google.Ads
{
	public class AdRequest : Java.Lang.Object { }

	public class AdView : View
	{
		internal bool Requested;
		public AdView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public void LoadAd(AdRequest request) { Requested = true; }
	}
}
