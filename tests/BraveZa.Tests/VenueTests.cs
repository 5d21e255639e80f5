/*
 * Drives the Places (venue) screens through Phone command scripts: list tabs, paging, searches
 * with and without a fix, errors, venue detail actions and favourites. Each test starts on a fresh
 * HOME, except where keepHome reuses the last one. ServiceDownShowsTheError stops the shared
 * listings server, so it restarts the server in finally. The Listings assembly attribute turns off
 * parallel test runs, so no other test runs while the server is down.
 */
using Xunit;

namespace BraveZa.Tests
{
	public class VenueTests
	{
		/// <summary>
		/// A device command that sets the GPS fix. The route test expects these same figures as the
		/// trip's start.
		/// </summary>
		const string Trafalgar = "gps 51.50795 -0.12815";
		/// <summary>
		/// A venue row prints the title, the description, the category path and a " Free " tag
		/// padded with spaces. Venues that are not free print no tag.
		/// </summary>
		const string NationalGallery = "\"National Gallery\" \"Western European painting from the 13th to the 20th century.\" \"Museums & Galleries > Galleries\" \" Free \"";

		[Fact]
		public void PlacesTabsSearchWithinFiveKmOfALondonFixByDistanceAndPage()
		{
			var p = Phone.Start();
			// Places opens on the Must See tab. " - Near me" appears because a fix is set.
			var screen = p.Run(Trafalgar, "menu", "item menuListView 2", "screen");
			Assert.Contains("txtPickerTitle TextView \"Must See  - Near me\"", screen);
			Assert.Contains("row 1: " + NationalGallery, screen);
			Assert.Contains("row 2: \"Buckingham Palace\" \"The King's official London residence.\" \"Attractions\"\n", screen);
			Assert.Contains("row 7: \"Natural History Museum\"", screen);
			// Exactly seven rows: the must-see results end at row 7.
			Assert.DoesNotContain("row 8:", screen);

			screen = p.Run("click btnFree", "screen");
			Assert.Contains("txtPickerTitle TextView \"Free  - Near me\"", screen);
			Assert.Contains("row 4: \"Hyde Park\" \"One of London's great royal parks.\" \"Parks & Gardens\" \" Free \"", screen);
			Assert.Contains("row 6: \"Camden Market\"", screen);
			Assert.DoesNotContain("row 7:", screen);

			screen = p.Run("click btnAll", "screen");
			Assert.Contains("txtPickerTitle TextView \"All - Near me\"", screen);
			Assert.Contains("row 1: \"Big Screens London\"", screen);
			Assert.Contains("row 10: \"Sadler's Wells\"", screen);
			// The first page of the All tab holds ten rows, and before any paging no "Pull to load
			// more" row is printed.
			Assert.DoesNotContain("row 11:", screen);
			Assert.DoesNotContain("\"Pull to load more\" [hidden]", screen);

			// Pulling at the bottom loads the next page. The list then starts with a hidden "Pull
			// to load more" row at row 0 and grows to 14 venues.
			screen = p.Run("pull venueListView bottom", "screen");
			Assert.Contains("row 0: \"Pull to load more\" [hidden]", screen);
			Assert.Contains("row 1: \"Big Screens London\"", screen);
			Assert.Contains("row 14: \"Brixton Academy\" \"A legendary south London music venue.\" \"Music Venues\"", screen);
			Assert.DoesNotContain("row 15:", screen);
		}

		[Fact]
		public void AFixOutsideLondonSearchesAllLondon()
		{
			var p = Phone.Start();
			var screen = p.Run("gps 48.8566 2.3522", "menu", "item menuListView 2", "click btnAll", "screen");
			// With this fix the title has no " - Near me" and the list is not limited to nearby
			// places.
			Assert.Contains("txtPickerTitle TextView \"All\"", screen);
			Assert.Contains("row 10: \"The O2 Arena\"", screen);

			// With location off a search by distance is made from the default spot too.
			screen = Phone.Start().Run("gps off", "menu", "item menuListView 2", "click search_button", "item DistanceFilterPicker 1",
				"seek Proximity_SeekBar 2500", "click busy_search_button", "screen");
			// A distance search with location off still returns results, led by the same first
			// venue as the nearby All list.
			Assert.Contains("row 1: \"Big Screens London\"", screen);
		}

		[Fact]
		public void SearchWithoutDatesAndNoMatchListsTheFilter()
		{
			var p = Phone.Start();
			var screen = p.Run("menu", "item menuListView 2", "click search_button", "screen");
			// The date picker is hidden on the venue search screen.
			Assert.Contains("DateRangePicker Spinner [hidden]", screen);
			screen = p.Run("item CategoryPicker 1", "type Keyword_EditText zzzz", "click busy_search_button", "screen");
			// The title joins the category with the quoted keyword, and the All tab is selected.
			Assert.Contains("txtPickerTitle TextView \"All Museums & Galleries - \"zzzz\"\"", screen);
			Assert.Contains("btnAll Button \"All\" [selected]", screen);
			// An empty result lists each part of the filter: the category, the all-of-category
			// entry, area, distance, dates and keywords.
			Assert.Contains("row 1: \"No results found for: \\n\\n- Museums & Galleries\\n- All Museums & Galleries\\n- All London\\n- Any distance. \\n- Anytime\\n- Keywords: zzzz\\n\\nPlease try to update search.\"", screen);
		}

		[Fact]
		public void ServiceDownShowsTheError()
		{
			var p = Phone.Start();
			try
			{
				// The server is stopped after the phone has started, so the failure happens on the
				// search and not at startup.
				Listings.Stop();
				var screen = p.Run("menu", "item menuListView 2", "screen");
				Assert.Contains("row 1: \"Error searching venues.\\nPlease check your internet connection.\"", screen);
			}
			finally { Listings.Start(); }
		}

		[Fact]
		public void VenueDetailShowsTheVenueAndKeepsItsFavourite()
		{
			var p = Phone.Start();
			var screen = p.Run("menu", "item menuListView 2", "item venueListView 2", "screen");
			Assert.StartsWith("VenueDetailActivity", screen);
			Assert.Contains("labelHeader BackgroundedTextView \"British Museum\"", screen);
			Assert.Contains("venueDetailAddressText TextView \"Great Russell Street\\nGreater London\\nWC1B 3DG\\n020 7323 8299\"", screen);
			Assert.Contains("venueDetailDescText TextView \"The world's first national public museum, home of the Rosetta Stone and the Egyptian mummies.\"", screen);
			Assert.Contains("- TextView \"Museums & Galleries > Museums\"", screen);
			Assert.Contains("ActionMenuFav ActionMenuImageButton\n", screen);
			// Tapping the favourite button marks it selected.
			Assert.Contains("ActionMenuFav ActionMenuImageButton [selected]", p.Run("click ActionMenuFav", "screen"));

			// Restarting on the same HOME shows that the favourite is kept across starts.
			p = Phone.Start(null, keepHome: true);
			screen = p.Run("menu", "item menuListView 2", "item venueListView 2", "screen");
			Assert.Contains("labelHeader BackgroundedTextView \"British Museum\"", screen);
			Assert.Contains("ActionMenuFav ActionMenuImageButton [selected]", screen);
		}

		[Fact]
		public void VenueDetailOpensWebsiteMapRouteShareAndCategory()
		{
			var p = Phone.Start();
			var screen = p.Run(Trafalgar, "menu", "item menuListView 2", "click btnAll", "item venueListView 1", "click ActionMenuRoute", "screen");
			Assert.Contains("labelHeader BackgroundedTextView \"Big Screens London\"", screen);
			// The route intent starts the trip at the GPS fix and ends it at the venue's
			// coordinates.
			Assert.Contains("intent android.intent.action.VIEW data=http://maps.google.com/maps?saddr=51.50795,-0.12815&daddr=51.508,-0.1281", screen);

			screen = p.Run("click venueDetailWebsiteButton", "screen");
			Assert.Contains("web_view WebView url=http://www.bigscreens.example", screen);
			screen = p.Run("back", "click ActionMenuMap", "screen");
			Assert.StartsWith("MappingActivity", screen);
			Assert.Contains("\"Big Screens London\"", screen);

			screen = p.Run("back", "click ActionMenuShare", "choose 0", "screen");
			// The share text joins the venue name, its website and a handle, and is URL-encoded
			// into the tweet link.
			Assert.Contains("web_view WebView url=https://twitter.com/intent/tweet?source=webclient&text=Big%20Screens%20London%20http%3A%2F%2Fwww.bigscreens.example%20via%20%40braveza", screen);
			Assert.Contains("toast \"You shared this\"", screen);

			// Tapping the first category on the venue detail screen opens a venue list limited to
			// that category, near the fix. It holds exactly two rows.
			screen = p.Run("back", "click textViewCategories 0", "screen");
			Assert.StartsWith("VenueListActivity", screen);
			Assert.Contains("txtPickerTitle TextView \"Must See Attractions - Near me\"", screen);
			Assert.Contains("row 1: \"Buckingham Palace\"", screen);
			Assert.Contains("row 2: \"Shakespeare's Globe\"", screen);
			Assert.DoesNotContain("row 3:", screen);
		}
	}
}
