/*
 * Tests the API layer and the database against the Listings service by calling APIWrapper directly
 * and checking the events, venues, categories and areas that come back. xUnit makes a new instance
 * of the class for every test, so the constructor gives each test its own context and an opened
 * database. Saves made by the API are posted to the UI thread, so a test calls Drain before it
 * reads stored rows back with ReadSafe. One test stops the service to check the error texts and
 * restarts it in a finally block, so later tests still reach it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using BraveZa.API;
using Vici.CoolStorage;
using Xunit;

namespace BraveZa.Tests
{
	public class ApiTests
	{
		/// <summary>
		/// Serves as the context for both the database and the API during one test.
		/// </summary>
		readonly Activity context = new Activity();

		/// <summary>
		/// Runs before every test: Listings.FreshHome comes first, then the database must open,
		/// then the API is pointed at this context so later calls use it.
		/// </summary>
		public ApiTests()
		{
			Listings.FreshHome();
			Assert.True(DBConnection.InitDatabase(context));
			APIWrapper.Instance.CurrentContext = context;
		}

		/// <summary>Waits for the saves the API posted to the UI thread.</summary>
		void Drain()
		{
			// Posts a marker action and waits for it to run. This only proves that earlier posted
			// saves are done if the UI thread runs its actions in the order they were posted. The
			// ten-second limit makes a stuck UI thread fail the assert instead of hanging the
			// test.
			var done = new ManualResetEventSlim();
			context.RunOnUiThread(() => done.Set());
			Assert.True(done.Wait(10000));
		}

		static SearchFilter Today()
		{
			// Ten results per page, and the second entry of DateRange.AllRanges; the tests below
			// expect today's events from it.
			return new SearchFilter { Limit = 10, DateRange = DateRange.AllRanges[1] };
		}

		static int[] Ids(System.Collections.Generic.IEnumerable<Event> events)
		{
			// Sorted, so the assertions compare sets of ids and do not depend on the order the
			// service returns them in.
			return events.Select(e => e.Id).OrderBy(i => i).ToArray();
		}

		[Fact]
		public void InitDatabaseCreatesKeepsUpgradesAndResets()
		{
			// Four rounds: a first open writes DBVersion 1; reopening after SetDB(null) keeps a
			// saved setting; a deleted DBVersion row is written again without losing data; and a
			// file that is not a database gives a fresh one at version 1 with none of the old
			// settings.
			string path = DBConnection.GetDBPath();
			Assert.Equal("1", Setting.GetSetting(Setting.DBVersionKey).Value);
			new Setting { Name = "EventFavs", Value = "101;" }.Save();

			CSConfig.SetDB(null);
			Assert.True(DBConnection.InitDatabase(context));
			Assert.Equal("101;", Setting.GetSetting("EventFavs").Value);

			CSDatabase.ExecuteNonQuery("DELETE FROM Setting WHERE Name = 'DBVersion'");
			CSConfig.SetDB(null);
			Assert.True(DBConnection.InitDatabase(context));
			Assert.Equal("1", Setting.GetSetting(Setting.DBVersionKey).Value);
			Assert.Equal("101;", Setting.GetSetting("EventFavs").Value);

			CSConfig.SetDB(null);
			File.WriteAllText(path, "not a database at all, just some text that is long enough");
			Assert.True(DBConnection.InitDatabase(context));
			Assert.Equal("1", Setting.GetSetting(Setting.DBVersionKey).Value);
			Assert.Null(Setting.GetSetting("EventFavs"));
		}

		[Fact]
		public void SearchEventsSendsEveryFilterAndPages()
		{
			string error;
			// Offset and Limit page the results: the first page holds 10 of 26 matches, and the
			// must-see search from offset 10 gets the last 5 of its 15.
			var page = APIWrapper.Instance.SearchEvents(Today(), out error);
			Assert.Null(error);
			Assert.Equal(10, page.Count);
			Assert.Equal(26, page[0].EventSet.TotalCount);

			var mustSee = Today();
			mustSee.EditorialTag = "must-see";
			mustSee.Offset = 10;
			var rest = APIWrapper.Instance.SearchEvents(mustSee, out error);
			Assert.Equal(15, rest[0].EventSet.TotalCount);
			Assert.Equal(5, rest.Count);

			var free = Today();
			free.EditorialTag = Tags.FreeAttractions;
			Assert.Equal(new[] { 104, 117, 120, 131 }, Ids(APIWrapper.Instance.SearchEvents(free, out error)));

			var jazz = new SearchFilter();
			jazz.Categories.Add(Category.FromPath("/event/music/jazz", Category.RootCategoryEvent));
			Assert.Equal(new[] { 106, 126 }, Ids(APIWrapper.Instance.SearchEvents(jazz, out error)));

			var westminster = Today();
			westminster.Area = new Area { Name = "westminster", Level = Area.AreaLevel.MinorArea };
			Assert.Equal(new[] { 101, 108, 117, 118, 120 }, Ids(APIWrapper.Instance.SearchEvents(westminster, out error)));

			// A one-day range 44 days ahead finds only the festival that starts that day, and its
			// start date comes back as that day.
			var later = new SearchFilter { DateRange = new DateRange(DateTime.Today.AddDays(44), DateTime.Today.AddDays(44)) };
			later.Categories.Add(Category.FromPath("/event/festivals-and-outdoor", Category.RootCategoryEvent));
			var lantern = APIWrapper.Instance.SearchEvents(later, out error);
			Assert.Equal(new[] { 128 }, Ids(lantern));
			Assert.Equal("Lantern Parade", lantern[0].Name);
			Assert.Equal(DateTime.Today.AddDays(44), lantern[0].Startdate.Date);

			var words = new SearchFilter();
			// The keywords match whatever their case, and an unknown word next to a known one
			// still returns the known match.
			words.Keywords.Add("MUMMIES");
			words.Keywords.Add("zzzz");
			Assert.Equal(new[] { 102 }, Ids(APIWrapper.Instance.SearchEvents(words, out error)));

			var ampersand = new SearchFilter();
			// A keyword that contains an ampersand must not break the request; the result is the
			// same as searching for Mummies alone.
			ampersand.Keywords.Add("Rock & Pop");
			ampersand.Keywords.Add("Mummies");
			Assert.Equal(new[] { 102 }, Ids(APIWrapper.Instance.SearchEvents(ampersand, out error)));

			// When nothing matches, the result is an empty list with no error text, unlike the
			// service-down case.
			var none = new SearchFilter();
			none.Keywords.Add("zzzz");
			Assert.Empty(APIWrapper.Instance.SearchEvents(none, out error));
			Assert.Null(error);
		}

		[Fact]
		public void FullDataAndVenuesAreReadAndSaved()
		{
			string error;
			var filter = new SearchFilter();
			filter.Keywords.Add("Family Art Workshops");
			// Single also asserts that exactly one event matches. A search result starts with
			// Loaded false until its full data is read.
			var evt = APIWrapper.Instance.SearchEvents(filter, out error).Single();
			Assert.False(evt.Loaded);

			APIWrapper.Instance.ReadEventVenues(evt, out error);
			Assert.Null(error);
			Assert.True(evt.Loaded);
			Assert.Equal(new[] { "1", "3" }, evt.VenueIds);
			Assert.Equal(new[] { "National Gallery", "Tate Modern" }, evt.Venues.Select(v => v.Name).ToArray());
			Assert.True(evt.IsTaggedFree);
			Assert.Equal("Free.", evt.TimesText);
			Drain();

			// Drain comes first so that the saves posted by ReadEventVenues are in the database
			// before event 120 and venue 1 are read back.
			var stored = Event.ReadSafe(120);
			Assert.Equal("Family Art Workshops", stored.Name);
			Assert.Equal(2, stored.Categories.Count);
			Assert.Equal("/event/family/kids-activities", stored.DefaultCategory.Path);
			var gallery = Venue.ReadSafe(1);
			Assert.Equal("WC2N 5DN", gallery.Locations[0].Postcode);
			Assert.Equal(51.5089, gallery.Locations[0].Latitude, 4);
			Assert.Contains("020 7747 2885", gallery.AddressText);

			// Stored ones read again in full, as a favourite is opened after a restart
			APIWrapper.Instance.ReadFullEventData(stored);
			APIWrapper.Instance.ReadFullVenueData(gallery);
			Drain();
			// The counts do not change after the second full read, which shows the stored children
			// are not added a second time.
			Assert.Equal(2, Event.ReadSafe(120).Categories.Count);
			Assert.Equal(1, Venue.ReadSafe(1).Categories.Count);
			Assert.Equal(1, Venue.ReadSafe(1).Locations.Count);

			// The empty collection initializer adds no keywords, and Limit 50 lets venue 15 appear
			// in the result.
			var venues = APIWrapper.Instance.SearchVenues(new SearchFilter { Keywords = { }, Limit = 50 }, out error);
			var kew = venues.Single(v => v.Id == 15);
			Assert.False(kew.Loaded);
			APIWrapper.Instance.ReadFullVenueData(kew);
			Assert.True(kew.Loaded);
			Assert.True(kew.IsTaggedSummerLikeNoOther); // outdoors
			Drain();
			Assert.Equal("/venue/parks-and-gardens", Venue.ReadSafe(15).DefaultCategory.Path);

			// ReadVenues takes ids as strings. The Olympic tag read here must also survive the
			// save, as ReadSafe(19) checks.
			var park = APIWrapper.Instance.ReadVenues(new[] { "19" }, out error).Single();
			Assert.True(park.IsTaggedOlympicVenue);
			Assert.False(park.IsTaggedSupportedByMayor);
			Drain();
			Assert.True(Venue.ReadSafe(19).IsTaggedOlympicVenue);
		}

		[Fact]
		public void SearchVenuesFiltersByTagFacilityPartnerAndDistance()
		{
			string error;
			// Tag, facility and partner filters together are expected to leave only venues 8, 9
			// and 19.
			var free = new SearchFilter { Limit = 50, EditorialTag = Tags.FreeAttractions, Partner = SearchFilter.PartnerType.Consumer };
			free.Facilities.Add(Facilities.Outdoors);
			var found = APIWrapper.Instance.SearchVenues(free, out error);
			Assert.Null(error);
			Assert.Equal(new[] { 8, 9, 19 }, found.Select(v => v.Id).OrderBy(i => i).ToArray());

			// Coordinates and a radius switch SortBy to Distance by the time the search returns.
			// At the National Gallery's coordinates venue 1 comes first, and fewer than 19 venues
			// come back.
			var near = new SearchFilter { Limit = 50, Latitude = 51.5089, Longitude = -0.1283, Radius = 1000 };
			var close = APIWrapper.Instance.SearchVenues(near, out error);
			Assert.Equal(SearchFilter.SortOrder.Distance, near.SortBy);
			Assert.Equal(1, close[0].Id);
			Assert.True(close.Count < 19);
		}

		[Fact]
		public void CategoriesAndAreasLoad()
		{
			// Sub-categories come back in the service's order with their display names. The North
			// areas start with an All North entry, followed only by minor areas.
			var top = APIWrapper.Instance.ReadSubCategories(Category.RootCategoryEvent);
			Assert.Contains(top, c => c.Path == "/event/music" && c.DisplayName == "Music");
			var music = top.Single(c => c.Path == "/event/music");
			var sub = APIWrapper.Instance.ReadSubCategories(music);
			Assert.Equal(new[] { "/event/music/jazz", "/event/music/classical", "/event/music/rock-and-pop" }, sub.Select(c => c.Path).ToArray());
			Assert.Equal("Rock & Pop", sub[2].DisplayName);

			APIWrapper.Instance.LoadAreas(context);
			var north = APIWrapper.Instance.GetAreas(Area.LondonArea.North);
			Assert.Equal("All North", north[0].DisplayName);
			Assert.Equal(new[] { "camden", "islington", "haringey", "barnet", "enfield" }, north.Skip(1).Select(a => a.Name).ToArray());
			Assert.All(north.Skip(1), a => Assert.Equal(Area.AreaLevel.MinorArea, a.Level));
		}

		[Fact]
		public void ServiceDownGivesTheErrorText()
		{
			// Stops the service for this test only. The searches return empty lists with their
			// error texts, and ReadSubCategories, which has no error output, just returns an empty
			// list.
			Listings.Stop();
			try
			{
				string error;
				Assert.Empty(APIWrapper.Instance.SearchEvents(Today(), out error));
				Assert.StartsWith("Error searching events.", error);
				Assert.Empty(APIWrapper.Instance.SearchVenues(new SearchFilter(), out error));
				Assert.StartsWith("Error searching venues.", error);
				Assert.Empty(APIWrapper.Instance.ReadSubCategories(Category.RootCategoryVenue));
			}
			finally
			{
				Listings.Start();
			}
		}
	}
}
