/*
 * Provides a default map position and a latitude/longitude box test that decides whether a
 * position is accepted.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Locations;
using Android.GoogleMaps;

namespace BraveZa.Droid
{
	public class LocationServices
	{
		public static Android.Locations.Location DefaultLocation_Trafalgar = new Android.Locations.Location("gps") 
			{ Latitude = 51.50795, Longitude = -0.12815 };
		
		/// <summary>
		/// The same default spot as integer microdegrees, as GeoPoint takes.
		/// </summary>
		public static GeoPoint GeoPoint_Trafalgar = new GeoPoint(51507950, -128149);
		
		public static bool IsInLondon(Android.Locations.Location location)
		{
			return IsInLondon(location.Latitude, location.Longitude);
		}
		
		public static bool IsInLondon(double lat, double lon)
		{
			// Bounds are inclusive: 51.5, -0.13 passes, while latitude 51.9 or longitude 0.5
			// fails.
			if (lat < 51.2 || lat > 51.8 || lon < -0.6 || lon > 0.4)
			{
				return false;
			}
			return true;
		}
	}
}
