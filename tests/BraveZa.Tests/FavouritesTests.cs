/*
 * Tests the favourites screen. On a first start it shows only the Events and Places headers. After
 * event 1 and venues 2 and 3 are favourited and the app restarts, they are listed from the
 * database under their headers. Clicking a header stays on the screen, and unfavouriting a place
 * removes it from the list.
 */
using Xunit;

namespace BraveZa.Tests
{
	public class FavouritesTests
	{
		[Fact]
		public void FavouritesListTheFavouritedEventsAndPlacesFromTheDatabase()
		{
			var p = Phone.Start();
			var screen = p.Run("menu", "item menuListView 4", "screen");
			Assert.Contains("row 0: \"Events\"\n  row 1: \"Places\"", screen);
			Assert.DoesNotContain("row 2:", screen);

			p.Run("menu", "item menuListView 1", "item eventListView 1", "click btnMenuFavourites",
				"menu", "item menuListView 2", "item venueListView 2", "click ActionMenuFav",
				"menu", "item menuListView 2", "item venueListView 3", "click ActionMenuFav");

			p = Phone.Start(null, keepHome: true);
			screen = p.Run("menu", "item menuListView 4", "screen");
			Assert.Contains("row 0: \"Events\"\n  row 1: \"Monet and the Thames\"", screen);
			Assert.Contains("row 2: \"Places\"\n  row 3: \"British Museum\" \"Two million years of human history and culture.\"\n  row 4: \"Tate Modern\"", screen);

			Assert.StartsWith("FavouritesActivity", p.Run("item favouritesList 2", "screen"));
			Assert.Contains("txtTitle BackgroundedTextView \"Monet and the Thames\"", p.Run("item favouritesList 1", "screen"));

			screen = p.Run("back", "item favouritesList 3", "screen");
			Assert.Contains("labelHeader BackgroundedTextView \"British Museum\"", screen);
			Assert.Contains("ActionMenuFav ActionMenuImageButton [selected]", screen);
			screen = p.Run("click ActionMenuFav", "back", "screen");
			Assert.Contains("row 2: \"Places\"\n  row 3: \"Tate Modern\"", screen);
			Assert.DoesNotContain("row 4:", screen);
		}
	}
}
