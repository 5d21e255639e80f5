/*
 * Drives the app through Phone. Start launches the app; Run sends commands such as menu, back,
 * click and item, and when the last command is screen its result begins with the activity on top.
 * The tests check which screen opens on a first start and on a later start made with keepHome:
 * true, what each menu entry opens, and how back moves between screens.
 */
using System.IO;
using BraveZa.API;
using Xunit;

namespace BraveZa.Tests
{
	public class AppTests
	{
		[Fact]
		public void FirstStartOpensWelcomeLaterStartsGoOnToWhatsOn()
		{
			// A first start shows the welcome screen and creates the database at version 1, and
			// back goes from there to the menu. A later start opens What's On directly.
			var p = Phone.Start();
			Assert.StartsWith("WelcomeActivity", p.Screen());
			Assert.True(File.Exists(DBConnection.GetDBPath()));
			Assert.Equal("1", Setting.GetSetting(Setting.DBVersionKey).Value);
			Assert.StartsWith("MenuActivity", p.Run("back", "screen"));

			p = Phone.Start(null, keepHome: true);
			Assert.StartsWith("EventListActivity", p.Screen());
			Assert.StartsWith("MenuActivity", p.Run("back", "screen"));
		}

		[Fact]
		public void MenuEntriesOpenTheirScreensAndTheMenuKeyReturnsToTheOneMenu()
		{
			var p = Phone.Start();
			// Entry i of menuListView must open screens[i]. The menu key is pressed before each
			// pick, and row 4 must read Favourites every time.
			string[] screens = { "WelcomeActivity", "EventListActivity", "VenueListActivity", "MappingActivityWithSearch", "FavouritesActivity" };
			for (int i = 0; i < screens.Length; i++)
			{
				var menu = p.Run("menu", "screen");
				Assert.StartsWith("MenuActivity", menu);
				Assert.Contains("row 4: \"Favourites\"", menu);
				var screen = p.Run("item menuListView " + i, "screen");
				Assert.StartsWith(screens[i], screen);
				Assert.DoesNotContain("error", screen);
			}
			// After an event detail is opened through the menu, the menu key brings back the menu
			// and one back leaves no activity, so the screens opened earlier are not kept beneath
			// it.
			Assert.StartsWith("EventDetailActivity", p.Run("menu", "item menuListView 1", "item eventListView 1", "screen"));
			Assert.StartsWith("MenuActivity", p.Run("menu", "screen"));
			Assert.StartsWith("(no activity)", p.Run("back", "screen"));
		}

		[Fact]
		public void WelcomeShowsItsTitleAndPlaysTheVideo()
		{
			var p = Phone.Start();
			var screen = p.Run("menu", "item menuListView 0", "click videoPreview", "screen");
			Assert.Contains("welcomeTitle TextView \"Welcome to London\"", screen);
			Assert.Contains("intent android.intent.action.VIEW data=android.resource://braveza.droid/" + BraveZa.Droid.Resource.Raw.welcomeVideo + " type=video/*", screen);
		}

		[Fact]
		public void ClickCounterCounts()
		{
			// Starts on Activity1. Each click raises the count in the button label by one.
			var p = Phone.Start("Activity1");
			Assert.Contains("myButton Button \"1 clicks!\"", p.Run("click myButton", "screen"));
			Assert.Contains("myButton Button \"2 clicks!\"", p.Run("click myButton", "screen"));
		}

		[Fact]
		public void SampleSnapsItsContentAndOpensTheMenu()
		{
			// With SampleActivity as the start screen, the sample button leads to the welcome
			// screen with the menu beneath it.
			var p = Phone.Start("SampleActivity", keepHome: false);
			Assert.DoesNotContain("error", p.Run("click sample_button"));
			Assert.StartsWith("WelcomeActivity", p.Screen());
			Assert.StartsWith("MenuActivity", p.Run("back", "screen"));
			Assert.StartsWith("(no activity)", p.Run("back", "screen"));
		}
	}
}
