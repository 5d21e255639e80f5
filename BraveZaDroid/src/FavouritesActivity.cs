using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BraveZa.API;

namespace BraveZa.Droid
{
	/// <summary>
	/// Lists the events and venues whose ids the EventFavs and VenueFavs settings hold, as the
	/// detail pages store them. The list is read again on each resume, so a favourite removed in a
	/// detail page is gone on return.
	/// </summary>
	[Activity(Label = "", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, ScreenOrientation = ScreenOrientation.Portrait)]
	public class FavouritesActivity : Activity
	{
		ListView listView;
		FavouritesAdapter adapter;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			APIWrapper.Instance.CurrentContext = this;

			RequestWindowFeature(WindowFeatures.NoTitle);
			SetContentView(Resource.Layout.Favourites);

			listView = FindViewById<ListView>(Resource.Id.favouritesList);
			listView.ItemClick += HandleItemClick;
		}

		protected override void OnStart()
		{
			base.OnStart();
			GAHelper.Instance.TrackView("Favourites");
		}

		protected override void OnResume()
		{
			base.OnResume();

			var events = new List<Event>();
			foreach (string id in GetFavIds("EventFavs"))
			{
				Event evt = Event.ReadSafe(int.Parse(id));
				if (evt != null)
					events.Add(evt);
			}

			var venues = new List<Venue>();
			foreach (string id in GetFavIds("VenueFavs"))
			{
				Venue venue = Venue.ReadSafe(int.Parse(id));
				if (venue != null)
					venues.Add(venue);
			}

			adapter = new FavouritesAdapter(this, events, venues);
			listView.Adapter = adapter;
		}

		/// <summary>
		/// The setting holds comma-separated ids; empty entries are skipped.
		/// </summary>
		List<string> GetFavIds(string settingName)
		{
			var ids = new List<string>();
			Setting setting = Setting.GetSetting(settingName);

			if (setting != null && setting.Value != null)
			{
				foreach (string id in setting.Value.Split(','))
				{
					if (!string.IsNullOrEmpty(id))
						ids.Add(id);
				}
			}

			return ids;
		}

		/// <summary>
		/// A row opens its detail page; a header row does nothing.
		/// </summary>
		void HandleItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			object item = adapter.GetItemAtPosition(e.Position);

			if (item is Event)
			{
				EventDetailActivity.CurrentEvent = (Event)item;
				StartActivity(new Intent(this, typeof(EventDetailActivity)));
				OverridePendingTransition(0, 0);
			}
			else if (item is Venue)
			{
				VenueDetailActivity.CurrentVenue = (Venue)item;
				StartActivity(new Intent(this, typeof(VenueDetailActivity)));
				OverridePendingTransition(0, 0);
			}
		}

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
