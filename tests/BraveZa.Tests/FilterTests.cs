/*
 * Checks search-filter display names, clone and reset, preset date ranges, and category paths and
 * names, using the API types directly with no server or device. Each test builds its own objects,
 * so the tests share no state.
 */
using System;
using BraveZa.API;
using Xunit;

namespace BraveZa.Tests
{
	public class FilterTests
	{
		[Fact]
		public void DisplayNameJoinsAreaCategoriesKeywordsAndDates()
		{
			// An empty filter must give an empty display name, so no separators appear when no
			// part is set.
			var f = new SearchFilter();
			Assert.Equal("", f.DisplayName);

			f.Area = Area.MajorAreas[1];
			f.Categories.Add(Category.FromPath("/event/music/jazz", Category.RootCategoryEvent));
			f.Categories.Add(Category.FromPath("/event/fish-and-chips", Category.RootCategoryEvent));
			f.Keywords.Add("late");
			f.Keywords.Add("show");
			// The parts are joined with " - ": the area name, the categories joined with ", ",
			// then the keywords joined with a space inside quotes. The path segment
			// "fish-and-chips" must show as "Fish & Chips".
			Assert.Equal("Central - Jazz, Fish & Chips - \"late show\"", f.DisplayName);

			f.DateRange = DateRange.AllRanges[1];
			Assert.Equal("Central - Jazz, Fish & Chips - \"late show\" - Today", f.DisplayName);

			var copy = f.Clone();
			f.Reset();
			Assert.Equal("", f.DisplayName);
			// The copy keeps both categories after the original is reset, so Clone must not share
			// the original's category list.
			Assert.Equal(2, copy.Categories.Count);
		}

		[Fact]
		public void DateRangesCoverWholeDays()
		{
			var weekend = new DateRange(DateRange.RangeType.ThisWeekend);
			Assert.Equal(DayOfWeek.Friday, weekend.StartDate.DayOfWeek);
			// TimeSpan.Days truncates, so from Friday at midnight any end during Sunday gives 2.
			Assert.Equal(2, (weekend.EndDate - weekend.StartDate).Days);
			// Friday is at most two days back (today is Sunday) and at most four days ahead (today
			// is Monday).
			Assert.True(weekend.StartDate >= DateTime.Today.AddDays(-2) && weekend.StartDate <= DateTime.Today.AddDays(4));
			Assert.Equal(DateTime.Today.AddDays(7), new DateRange(DateRange.RangeType.Next7Days).EndDate);
			// Preset index 1 must equal a Today-to-Today range, even though the built range is
			// named "Between Dates".
			Assert.Equal(new DateRange(DateTime.Today, DateTime.Today), DateRange.AllRanges[1]);
			// Anytime must compare equal to null.
			Assert.True(DateRange.Anytime.Equals(null));
			Assert.Equal("Between Dates", new DateRange(DateTime.Today, DateTime.Today).DisplayName);
		}

		[Fact]
		public void CategoryPathsAndNames()
		{
			var jazz = Category.FromPath("/event/music/jazz", Category.RootCategoryEvent);
			Assert.Equal("/event/music/jazz", jazz.Path);
			Assert.Equal("Music > Jazz", jazz.DisplayNameFullPath(Category.RootCategoryEvent));
			// FromPath hangs the new chain under the root instance it is given, and does not build
			// a copy of that root.
			Assert.Same(Category.RootCategoryEvent, jazz.Parent.Parent);
			Assert.Equal("All Music", Category.AllOfCategory(jazz.Parent).DisplayName);
			// Equality ignores the display name: the "All Music" wrapper equals its category.
			Assert.Equal(jazz.Parent, Category.AllOfCategory(jazz.Parent));
			Assert.Equal("All What's On", Category.AllOfCategory(Category.RootCategoryEvent).DisplayName);
			Assert.Equal("All Places", Category.RootCategoryVenue.DisplayName);
			// With a null parent the path holds only the category's own segment, even though a
			// root is passed.
			Assert.Equal("/food", new Category("food", null, Category.RootCategoryVenue).Path);
			Assert.Equal("Override", Category.FromPath("/venue/x", Category.RootCategoryVenue, "Override").DisplayName);
		}
	}
}
