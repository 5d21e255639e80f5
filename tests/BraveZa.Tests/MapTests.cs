/*
 * Drives the app's map screens through Phone command scripts and checks the printed screen. The
 * checks cover pin titles, map centre and zoom, pin popups, opening detail screens, the search
 * map's What's on and Places modes, and reloading after a pan. Pins and Pin parse the printout, so
 * a test can find a pin by its title instead of by its position. Each test starts a Phone on a
 * fresh HOME.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace BraveZa.Tests
{
	public class MapTests
	{
		/// <summary>
		/// These are the ordinal-sorted event titles expected on the search map at its opening
		/// centre. They are compared against Sorted, so the entries must stay in ordinal order.
		/// </summary>
		static readonly string[] NearTrafalgar = { "A Midsummer Night's Dream", "Big Screen Opera", "Camden Street Food Weekend", "Changing the Guard",
			"Contemporary Dance Season", "Dinosaurs After Dark", "Egyptian Mummies Revealed", "Late Night Jazz Sessions", "Monet and the Thames",
			"Open-Air Cinema in the Park", "Picasso Prints", "Reggae Legends Live", "Shakespeare Sonnets Marathon", "The Proms Summer Season" };

		/// <summary>The titles of the map's pins, in pin order.</summary>
		static string[] Pins(string screen)
		{
			// Each pin is printed on its own line, indented by two spaces, with its index and its
			// quoted title. The Multiline option lets ^ and $ match at each line.
			return Regex.Matches(screen, "^  pin \\d+ \"(.*)\"$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
		}

		/// <summary>The app adds the current-location overlay and the venue overlay from two tasks, so pins are found by title.</summary>
		static string Pin(string screen, string title)
		{
			// IndexOf returns the first match, so for a title with two pins this always picks the
			// lower index.
			int i = Array.IndexOf(Pins(screen), title);
			Assert.True(i >= 0, "no pin " + title + " in\n" + screen);
			// The result is the command text that taps that pin, such as "pin 2".
			return "pin " + i;
		}

		/// <summary>
		/// Under ordinal order the current-location pin, whose title is empty, sorts first.
		/// </summary>
		static string[] Sorted(string screen) { return Pins(screen).OrderBy(t => t, StringComparer.Ordinal).ToArray(); }

		[Fact]
		public void EventMapPinsEachLocationAndItsPopupOpensTheEvent()
		{
			var p = Phone.Start();
			// Menu item 1, then the Free tab, then event row 4 opens the map for that event.
			var s = p.Run("menu", "item menuListView 1", "click btnFree", "item eventListView 4", "click btnMenuMap", "screen");
			Assert.StartsWith("MappingActivity\n", s);
			Assert.Contains("mapview ExtendedMapView centre=51.508000,-0.128099 zoom=16\n", s);
			// An empty current-location pin plus one pin for each of the event's two locations.
			Assert.Equal(new[] { "", "Big Screen Opera", "Big Screen Opera" }, Sorted(s));

			// Tapping the pin opens a dialog with the thumbnail, title and description.
			// btnCloseMap closes it without leaving the map.
			s = p.Run(Pin(s, "Big Screen Opera"), "screen");
			Assert.Contains("dialog\npnlDetail LinearLayout\nimgThumbnail ExtendedImageView image=bitmap\nlblTitle TextView \"Big Screen Opera\"\n"
				+ "lblDescription TextView \"Live opera relayed free to two squares.\"\n", s);
			s = p.Run("click btnCloseMap", "screen");
			Assert.DoesNotContain("dialog", s);

			// Tapping the dialog panel opens the event's detail screen.
			s = p.Run(Pin(s, "Big Screen Opera"), "click pnlDetail", "screen");
			Assert.StartsWith("EventDetailActivity\n", s);
			Assert.Contains("txtTitle BackgroundedTextView \"Big Screen Opera\"", s);

			// The two backs return to the event list. A new fix and locate_me reopen the same map,
			// now centred on the fix.
			s = p.Run("back", "back", "gps 51.5194 -0.127", "click locate_me", "screen");
			Assert.StartsWith("MappingActivity\n", s);
			Assert.DoesNotContain("dialog", s);
			Assert.Contains("centre=51.519400,-0.127000 zoom=16\n", s);
			Assert.Equal(new[] { "", "Big Screen Opera", "Big Screen Opera" }, Sorted(s));
			// Exactly one loading toast must appear in the printout after the map is reopened.
			Assert.Single(Regex.Matches(s, "toast \"Loading event...\""));

			// With location off the pin and centre go to the default spot.
			Assert.Contains("centre=51.507950,-0.128149 zoom=16\n", p.Run("gps off", "click locate_me", "screen"));
		}

		[Fact]
		public void VenueMapSkipsNoLocationUsesTheDefaultSpotAndBackClearsTheEvent()
		{
			var p = Phone.Start();
			// Ghost Walk's only venue is at 0,0: no pin but the current location.
			var s = p.Run("menu", "item menuListView 1", "click btnFree", "item eventListView 6", "click btnMenuMap", "screen");
			// Only the empty current-location pin is shown.
			Assert.Equal(new[] { "" }, Pins(s));
			s = p.Run("gps 48.85 2.35", "click locate_me", "screen");
			// With that fix, locate_me still centres on the same spot asserted at the end of the
			// event test.
			Assert.Contains("centre=51.507950,-0.128149 zoom=16\n", s);

			s = p.Run("back", "back", "item eventListView 7", "click btnMenuMap", "screen");
			Assert.Equal(new[] { "", "Family Art Workshops", "Family Art Workshops" }, Sorted(s));
			// Venue row 0 on the event detail screen, then the action-bar map, shows a map for
			// that one venue.
			s = p.Run("back", "click linVenues 0", "click ActionMenuMap", "screen");
			Assert.StartsWith("MappingActivity\n", s);
			Assert.Contains("centre=51.508900,-0.128300 zoom=16\n", s);
			Assert.Equal(new[] { "", "National Gallery" }, Sorted(s));

			s = p.Run(Pin(s, "National Gallery"), "screen");
			Assert.Contains("lblTitle TextView \"National Gallery\"\nlblDescription TextView \"One of the greatest collections of paintings in the world, free to visit on Trafalgar Square.\"\n", s);
			s = p.Run("click pnlDetail", "screen");
			Assert.StartsWith("VenueDetailActivity\n", s);
			Assert.Contains("labelHeader BackgroundedTextView \"National Gallery\"", s);
		}

		[Fact]
		public void SearchMapShowsTodaysEventsSwitchesToPlacesAndReloadsWithTheFilter()
		{
			var p = Phone.Start();
			var s = p.Run("menu", "item menuListView 3", "screen");
			Assert.StartsWith("MappingActivityWithSearch\n", s);
			Assert.Contains("event_btn Button \"What's on\" [selected]\n", s);
			// The search map opens in What's on mode, at its own centre and at zoom 13 instead of
			// 16.
			Assert.Contains("mapview ExtendedMapView centre=51.503349,-0.135600 zoom=13\n", s);
			Assert.Equal(NearTrafalgar, Sorted(s));
			Assert.Contains("toast \"Loaded.\"", s);

			s = p.Run("click venue_btn", "screen");
			Assert.Contains("venue_btn Button \"Places\" [selected]\n", s);
			// Places mode shows 15 pins, with no event titles. Big Screens London shows twice.
			Assert.Equal(15, Pins(s).Length);
			Assert.Contains("Buckingham Palace", Pins(s));
			Assert.Equal(2, Pins(s).Count(t => t == "Big Screens London"));
			Assert.DoesNotContain("Monet and the Thames", Pins(s));

			s = p.Run("click event_btn", "screen");
			Assert.Contains("event_btn Button \"What's on\" [selected]\n", s);
			Assert.Equal(NearTrafalgar, Sorted(s));

			s = p.Run("click filter", "screen");
			Assert.StartsWith("SearchActivity\n", s);
			// A category chosen in SearchActivity reloads the map with only that category's
			// events. This list has no empty title, so no current-location pin is shown.
			s = p.Run("item CategoryPicker 1", "click busy_search_button", "screen");
			Assert.StartsWith("MappingActivityWithSearch\n", s);
			Assert.Equal(new[] { "Big Screen Opera", "Chamber Music Lunchtimes", "Late Night Jazz Sessions", "Reggae Legends Live", "The Proms Summer Season" }, Sorted(s));
			s = p.Run(Pin(s, "Chamber Music Lunchtimes"), "click pnlDetail", "screen");
			Assert.StartsWith("EventDetailActivity\n", s);
			Assert.Contains("txtTitle BackgroundedTextView \"Chamber Music Lunchtimes\"", s);
		}

		[Fact]
		public void PanningFarReloadsAroundTheNewCentreAndANearPanDoesNot()
		{
			var p = Phone.Start();
			p.Run("menu", "item menuListView 3", "screen");
			// A pan far from the start reloads around the new centre, as the "Loaded." toast
			// shows. The result holds pins from both areas.
			var s = p.Run("map 51.5430 -0.0166", "screen");
			Assert.Contains("centre=51.543000,-0.016600 zoom=13\n", s);
			Assert.Contains("toast \"Loaded.\"", s);
			Assert.Contains("Olympic Park Family Trail", Pins(s));
			Assert.Contains("Monet and the Thames", Pins(s));
			int n = Pins(s).Length;

			s = p.Run("map 51.5440 -0.0170", "screen");
			// A pan this small gives no toast and leaves the pin count unchanged, so no reload
			// took place.
			Assert.DoesNotContain("toast", s);
			Assert.Equal(n, Pins(s).Length);

			// A second far pan reloads again and adds that area's events.
			s = p.Run("map 51.4769 -0.0005", "screen");
			Assert.Contains("toast \"Loaded.\"", s);
			Assert.Contains("Planetarium Shows", Pins(s));
		}
	}
}
