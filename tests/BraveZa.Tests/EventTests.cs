/*
 * Tests the What's On screens through Phone: the event list with its tabs and paging, the search
 * screen and its rules, the event detail and its buttons, favourites kept across restarts, and
 * sharing to Facebook and Twitter. Expected dates are built with D relative to today.
 * Listings.Stop and FacebookService.NoToken are undone in finally blocks, so a failing test does
 * not spill into the others.
 */
using System;
using System.Globalization;
using System.IO;
using BraveZa.Droid;
using Xunit;

namespace BraveZa.Tests
{
	public class EventTests
	{
		/// <summary>
		/// The page of event 101, Monet and the Thames. The tests expect it as the More info URL
		/// and inside the text shared to Facebook and Twitter.
		/// </summary>
		const string Monet = "http://www.citylistings.example/events/101";

		/// <summary>The day n days from today, as the listings stand-in dates its events.</summary>
		static string D(int n, string format)
		{
			// Invariant culture keeps the expected month names the same whatever the machine's
			// culture is.
			return DateTime.Today.AddDays(n).ToString(format, CultureInfo.InvariantCulture);
		}

		static Phone WhatsOn()
		{
			var p = Phone.Start();
			// Menu entry 1 is the event list, where every test here starts.
			p.Run("menu", "item menuListView 1");
			return p;
		}

		[Fact]
		public void TabsSearchTodayAndTheBottomPullAppendsTheNextPage()
		{
			var p = WhatsOn();
			var s = p.Screen();
			Assert.Contains("txtPickerTitle TextView \"Must See Today\"", s);
			Assert.Contains("btnMustSee Button \"Must See\" [selected]", s);
			// Row 0 is the Pull to load more row, shown while more pages remain. Events start at
			// row 1, so a page of ten ends at row 10.
			Assert.Contains("row 0: \"Pull to load more\"\n", s);
			Assert.Contains("row 4: \"Dinosaurs After Dark\" \"" + D(-20, "d MMM") + " - " + D(30, "d MMM") + "\" \"Exhibitions > History & Science\" \" Free \"", s);
			Assert.Contains("row 10: \"Planetarium Shows\"", s);
			Assert.DoesNotContain("row 11:", s);

			// The must-see search totals 15, so one pull adds rows 11 to 15 and hides row 0.
			s = p.Run("pull eventListView bottom", "screen");
			Assert.Contains("row 0: \"Pull to load more\" [hidden]", s);
			Assert.Contains("row 10: \"Planetarium Shows\"", s);
			Assert.Contains("row 11: \"Shakespeare Sonnets Marathon\"", s);
			Assert.Contains("row 15: \"Changing the Guard\"", s);
			Assert.DoesNotContain("row 16:", s);

			// The nine free events fit on one page, so row 0 stays hidden.
			s = p.Run("click btnFree", "screen");
			Assert.Contains("txtPickerTitle TextView \"Free Today\"", s);
			Assert.Contains("row 0: \"Pull to load more\" [hidden]", s);
			Assert.Contains("row 9: \"Olympic Park Family Trail\" \"" + D(-20, "d MMM") + " - " + D(40, "d MMM") + "\" \"Family > Kids Activities\" \" Free \"", s);
			Assert.DoesNotContain("row 10:", s);

			s = p.Run("click btnAll", "screen");
			Assert.Contains("txtPickerTitle TextView \"Today\"", s);
			Assert.Contains("row 0: \"Pull to load more\"\n", s);
			Assert.Contains("row 10: \"Stadium Pop Night\"", s);
			// Today's events total 26: pages of 10, 10 and 6 fill rows 1 to 26 after two pulls.
			s = p.Run("pull eventListView bottom", "pull eventListView bottom", "screen");
			Assert.Contains("row 26: \"Olympic Park Family Trail\"", s);
			Assert.DoesNotContain("row 27:", s);
		}

		[Fact]
		public void TheServiceDownGivesTheErrorRow()
		{
			var p = WhatsOn();
			// The service is stopped after the list has loaded. The detail still shows the title
			// from the list but reports the error in a toast, and reopening What's On shows the
			// error text as row 1.
			Listings.Stop();
			try
			{
				var s = p.Run("item eventListView 1", "screen");
				Assert.Contains("txtTitle BackgroundedTextView \"Monet and the Thames\"", s);
				Assert.Contains("toast \"Error", s);
				s = p.Run("menu", "item menuListView 1", "screen");
				Assert.Contains("row 1: \"Error searching events.\\nPlease check your internet connection.\"", s);
			}
			finally { Listings.Start(); }
		}

		[Fact]
		public void SearchFiltersFillFromTheServiceAndReloadTheList()
		{
			var p = WhatsOn();
			// The subcategory and minor area spinners stay disabled until a category and a major
			// area are picked.
			var s = p.Run("click search_button", "screen");
			Assert.StartsWith("SearchActivity", s);
			Assert.Contains("entry 7: \"Tours & Walks\"", s);
			Assert.Contains("SubcategoryPicker Spinner [disabled]", s);
			Assert.Contains("MinorAreaPicker Spinner [disabled]", s);
			Assert.Contains("entry 1: \"Today\" [selected]", s);

			s = p.Run("item CategoryPicker 1", "item MajorAreaPicker 1", "screen");
			Assert.Contains("entry 3: \"Rock & Pop\"", s);
			Assert.Contains("entry 1: \"Westminster\"", s);

			// Distance entry 1 shows the seek bar, where 2500 reads as 2.5 km; entry 2 swaps the
			// seek bar for the postcode box.
			s = p.Run("item DistanceFilterPicker 1", "seek Proximity_SeekBar 2500", "screen");
			Assert.Contains("ProximityLayout LinearLayout\n", s);
			Assert.Contains("Proximity_TextView TextView \"2.5 km\"", s);
			Assert.Contains("Postcode_EditText EditText [hidden]", s);
			s = p.Run("item DistanceFilterPicker 2", "screen");
			Assert.Contains("ProximityLayout LinearLayout [hidden]", s);
			Assert.Contains("Postcode_EditText EditText\n", s);

			// Searching returns to the list with the title built from area, subcategory, quoted
			// keywords and date, selects the All tab, and the search screen keeps the picks when
			// it is opened again.
			s = p.Run("item DistanceFilterPicker 0", "item SubcategoryPicker 1", "type Keyword_EditText jazz", "click busy_search_button", "screen");
			Assert.StartsWith("EventListActivity", s);
			Assert.Contains("txtPickerTitle TextView \"All Central - Jazz - \"jazz\" - Today\"", s);
			Assert.Contains("btnAll Button \"All\" [selected]", s);
			Assert.Contains("row 1: \"Late Night Jazz Sessions\"", s);
			Assert.DoesNotContain("row 2:", s);

			s = p.Run("click search_button", "screen");
			Assert.Contains("entry 1: \"Jazz\" [selected]", s);
			Assert.Contains("entry 1: \"Central\" [selected]", s);
		}

		[Fact]
		public void SearchRulesResetBlankKeywordsPostcodeAndNoMatch()
		{
			var p = WhatsOn();
			// When nothing matches, row 1 lists every filter that was applied, including the 2.5
			// km distance.
			var s = p.Run("click search_button", "item CategoryPicker 1", "item SubcategoryPicker 1", "item DistanceFilterPicker 1", "seek Proximity_SeekBar 2500",
				"type Keyword_EditText zzz qqq", "click busy_search_button", "screen");
			Assert.Contains("txtPickerTitle TextView \"Jazz - \"zzz qqq\" - Today - Near me\"", s);
			Assert.Contains("row 1: \"No results found for: \\n\\n- Music\\n- Jazz\\n- All London\\n- within 2.5km from me\\n- Today\\n- Keywords: zzz qqq\\n\\nPlease try to update search.\"", s);

			// The reset button sets every picker back to entry 0.
			s = p.Run("click search_button", "click eventFilterRestButton", "screen");
			Assert.Contains("entry 0: \"All What's On\" [selected]", s);
			Assert.Contains("SubcategoryPicker Spinner [disabled]", s);
			Assert.Contains("entry 0: \"Any distance\" [selected]", s);
			Assert.Contains("entry 0: \"Anytime\" [selected]", s);

			// Keywords made only of a comma and a semicolon count as none, so the title is just
			// All What's On. A postcode is kept as its upper-case first part: sw1a 1aa gives SW1A,
			// se1 9tg gives SE1, and wc2n5dn, written with no space, gives WC2N.
			s = p.Run("type Keyword_EditText , ;", "item DistanceFilterPicker 2", "type Postcode_EditText sw1a 1aa", "click busy_search_button", "screen");
			Assert.Contains("txtPickerTitle TextView \"All What's On\"", s);
			Assert.Contains("row 1: \"Changing the Guard\"", s);
			Assert.Contains("row 2: \"State Rooms Summer Opening\"", s);
			Assert.DoesNotContain("row 3:", s);
			Assert.Contains("Postcode_EditText EditText \"SW1A\"\n", p.Run("click search_button", "screen"));
			Assert.Contains("Postcode_EditText EditText \"SE1\"\n", p.Run("type Postcode_EditText se1 9tg", "click busy_search_button", "click search_button", "screen"));
			Assert.Contains("Postcode_EditText EditText \"WC2N\"\n", p.Run("type Postcode_EditText wc2n5dn", "click busy_search_button", "click search_button", "screen"));
		}

		[Fact]
		public void DetailShowsTheEventAndItsButtonsWork()
		{
			var p = WhatsOn();
			var s = p.Run("item eventListView 1", "screen");
			Assert.Contains("txtTitle BackgroundedTextView \"Monet and the Thames\"", s);
			Assert.Contains("txtDates TextView \"" + D(-40, "d MMMM yyyy") + " to " + D(50, "d MMMM yyyy") + "\"", s);
			Assert.Contains("txtOpeningTimes TextView \"Adults 18 pounds, under-12s free.\"", s);
			Assert.Contains("txtDescription TextView \"Views of Parliament and the river painted from the Savoy between 1899 and 1901.\"", s);
			Assert.Contains("- TextView \"National Gallery\"", s);
			Assert.Contains("- TextView \"Exhibitions > Art\"\n- TextView \"Exhibitions\"", s);

			// Calendar times in milliseconds since 1970, with no time-zone shift. The start is 40
			// days ago at 10:00. The end adds 90 days (day -40 to day 50) and 8 hours, which turns
			// 10:00 into 18:00.
			long ms = (long)(DateTime.Today.AddDays(-40).AddHours(10) - new DateTime(1970, 1, 1)).TotalMilliseconds;
			s = p.Run("click btnMenuReminder", "screen");
			Assert.Contains("intent android.intent.action.EDIT type=vnd.android.cursor.item/event beginTime=" + ms + " allDay=true rrule=FREQ=YEARLY endTime=" + (ms + 90 * 86400000L + 8 * 3600000L) + " title=Monet and the Thames", s);

			// Each button opens its own screen and back returns to the detail: the venue, the
			// category list shown as Must See Art, the web page, and the map centred on the venue.
			Assert.Contains("labelHeader BackgroundedTextView \"National Gallery\"", p.Run("click linVenues 0", "screen"));
			s = p.Run("back", "click linCategories 0", "screen");
			Assert.Contains("txtPickerTitle TextView \"Must See Art\"", s);
			Assert.Contains("row 2: \"Picasso Prints\"", s);
			Assert.DoesNotContain("row 3:", s);
			Assert.Contains("web_view WebView url=" + Monet, p.Run("back", "click btnMoreInfo", "screen"));
			s = p.Run("back", "click btnMenuMap", "screen");
			Assert.StartsWith("MappingActivity", s);
			Assert.Contains("centre=51.508900,-0.128300", s);
			Assert.Matches("pin \\d \"Monet and the Thames\"", s);
			// With GPS off, directions must not leave a progress dialog. With a fix, the maps URL
			// runs from the fix to the venue at 51.5089,-0.1283.
			Assert.DoesNotContain("progress \"", p.Run("back", "gps off", "click btnMenuDirections", "screen"));
			s = p.Run("gps 51.5 -0.12", "click btnMenuDirections", "screen");
			Assert.Contains("intent android.intent.action.VIEW data=http://maps.google.com/maps?saddr=51.5,-0.12&daddr=51.5089,-0.1283", s);
		}

		[Fact]
		public void FavouriteTogglesAndIsKeptAcrossRestarts()
		{
			// Each restart with keepHome: true shows whether the last toggle was stored: first as
			// selected, then as cleared.
			var p = WhatsOn();
			Assert.Contains("btnMenuFavourites ActionMenuImageButton [selected]", p.Run("item eventListView 1", "click btnMenuFavourites", "screen"));
			p = Phone.Start(null, keepHome: true);
			Assert.Contains("btnMenuFavourites ActionMenuImageButton [selected]", p.Run("item eventListView 1", "screen"));
			p.Run("click btnMenuFavourites");
			p = Phone.Start(null, keepHome: true);
			Assert.Contains("btnMenuFavourites ActionMenuImageButton\n", p.Run("item eventListView 1", "screen"));
		}

		[Fact]
		public void MoreInfoOfASummerEventOpensThePartnerPageAndItsMenuButtonTheMenu()
		{
			var p = WhatsOn();
			// Row 8 is a summer event. Its More info opens the partner page, and the menu button
			// there goes to the menu.
			var s = p.Run("item eventListView 8", "screen");
			Assert.Contains("txtMainDesc TextView \"Part of Mayor of London presents a summer like no other.\"", s);
			s = p.Run("click btnMoreInfo", "screen");
			Assert.StartsWith("WebViewActivity", s);
			Assert.Contains("web_view WebView url=http://www.events-partner.example\n", s);
			Assert.StartsWith("MenuActivity", p.Run("click button_menu", "screen"));
		}

		[Fact]
		public void FacebookSignsInFirstThenPosts()
		{
			// A null token forces a sign-in before the first post. Console output is captured
			// because the sign-in and the posts are checked in the log, and it is restored in the
			// finally block.
			FacebookClient.AccessToken = null;
			var log = new StringWriter();
			var stdout = Console.Out;
			Console.SetOut(log);
			try
			{
				var p = WhatsOn();
				var s = p.Run("item eventListView 1", "click btnMenuMore", "screen");
				Assert.Contains("context menu \"Share\"\n  0 \"Twitter\"\n  1 \"Facebook\"", s);
				s = p.Run("choose 1", "screen");
				Assert.StartsWith("EventDetailActivity", s);
				Assert.Contains("txtTitle BackgroundedTextView \"Monet and the Thames\"", s);
				Assert.Contains("Authorized, navigating back.", log.ToString());
				Assert.Contains("toast \"You shared this\"", s);
				Assert.Contains("Facebook post: Monet and the Thames " + Monet + " via @braveza", log.ToString());

				s = p.Run("click btnMenuMore", "choose 1", "screen");
				Assert.Contains("toast \"You shared this\"", s);
				// Splitting the log on the post prefix gives one more part than there are posts,
				// so two posts give three parts.
				Assert.Equal(2, log.ToString().Split("Facebook post:").Length - 1);
				Assert.StartsWith("EventListActivity", p.Run("back", "screen"));
			}
			finally { Console.SetOut(stdout); }
		}

		[Fact]
		public void FacebookSignInWithoutATokenClosesItsProgressDialog()
		{
			// NoToken makes the sign-in end without a token. The web page must then show no
			// progress dialog and no toast, and NoToken is cleared in finally for later tests.
			FacebookClient.AccessToken = null;
			FacebookService.NoToken = true;
			try
			{
				var s = WhatsOn().Run("item eventListView 1", "click btnMenuMore", "choose 1", "screen");
				Assert.StartsWith("WebViewActivity", s);
				Assert.DoesNotContain("progress", s);
				Assert.DoesNotContain("toast", s);
			}
			finally { FacebookService.NoToken = false; }
		}

		[Fact]
		public void TwitterOpensTheTweetPage()
		{
			var p = WhatsOn();
			var s = p.Run("item eventListView 1", "click btnMenuMore", "choose 0", "screen");
			Assert.StartsWith("WebViewActivity", s);
			// Choice 0 opens the tweet page, with the share text escaped as a single query value.
			Assert.Contains("web_view WebView url=https://twitter.com/intent/tweet?source=webclient&text=" + Uri.EscapeDataString("Monet and the Thames " + Monet + " via @braveza") + "\n", s);
			Assert.Contains("toast \"You shared this\"", s);
		}
	}
}
