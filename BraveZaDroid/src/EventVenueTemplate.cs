/*
 * Base screen for event and venue lists. OnCreate hides the title bar, inflates the shared layout
 * and calls the SetContent hook; the back button and the Menu key open MenuActivity. Search hands
 * RootCategory and currentFilter to SearchActivity through its static fields. An OK result copies
 * the chosen category, area, distance and date range back before calling HandleFilterUpdated.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BraveZa.API;

namespace BraveZa.Droid
{
	/// <summary>
	/// A page that has a standard menu, and then a list below.
	/// This template has a magnifiying glass front inside it's title bar which triggers the search activity.
	/// </summary>
	public class EventVenueTemplate : Activity
	{
		/// <summary>
		/// Handed to SearchActivity when search opens, and replaced by SearchActivity.SearchFilter
		/// after each OK result.
		/// </summary>
		protected SearchFilter currentFilter;

		protected Category RootCategory = Category.RootCategoryEvent; // or Category.RootCategoryVenue;
		

		#region Add lists for active search settings
		public string CategoryDisplayName;
		public string SubCategoryDisplayName;
		public string SelectedAreaDisplayName;
		public DistanceFilter DistanceFilter;
		public string DateRangeDisplayName;
		#endregion
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			//Set the static Current Context.
			APIWrapper.Instance.CurrentContext = this;

			// Create your application here
			Window.RequestFeature(WindowFeatures.NoTitle); 
			// RequestFeature has to run before SetContentView, or Android throws.
			SetContentView(Resource.Layout.Template_EventVenue);
			
			View menuButton = FindViewById(Resource.Id.back_button);
			menuButton.Click += (sender, obj) => {
				ShowMenu();
			};
			
			
			SetContent(this.FindViewById<LinearLayout>(Resource.Id.content_container));

			View searchButton = FindViewById(Resource.Id.search_button);
			searchButton.Click += (sender, obj) =>
			{
				SearchActivity.RootCategory = RootCategory;	
				SearchActivity.SearchFilter = currentFilter;
				
				Intent intent = new Intent(this, typeof(SearchActivity));
				// OnActivityResult checks the same request code.
				StartActivityForResult(intent, (int)SearchActivity.RequestCodes.SearchFilters);
				OverridePendingTransition(0, 0);
			};
		}	
			
		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			if (requestCode == (int)SearchActivity.RequestCodes.SearchFilters && resultCode == Result.Ok)
			{
				// A selected subcategory has a parent, so the parent's name becomes the category
				// and its own name the subcategory. A top-level pick leaves SubCategoryDisplayName
				// as it was.
				if (SearchActivity._selectedCategory.Parent != null)
				{
					CategoryDisplayName = SearchActivity._selectedCategory.Parent.DisplayName;
					SubCategoryDisplayName = SearchActivity._selectedCategory.DisplayName;
				}
				else
				{
					CategoryDisplayName = SearchActivity._selectedCategory.DisplayName;
				}

				SelectedAreaDisplayName = SearchActivity._selectedArea.DisplayName;
				DistanceFilter = SearchActivity._distanceFilter;
				DateRangeDisplayName = SearchActivity._selectedDateRange.DisplayName;
				currentFilter = SearchActivity.SearchFilter;
				// A positive radius means a distance search, so results sort by distance. With
				// radius 0 the sort order stays as SearchActivity set it.
				if (SearchActivity.SearchFilter.Radius > 0)
				{
					currentFilter.SortBy = SearchFilter.SortOrder.Distance;
				}
				
				HandleFilterUpdated();
			}
		}		

		public override bool OnKeyUp (Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Menu)
			{
				ShowMenu();
				return true;
			}
			return base.OnKeyUp (keyCode, e);
		}
		
		void ShowMenu()
		{
			MenuActivity.StartingFromMenuButton = true;
			Intent intent = new Intent(this, typeof(MenuActivity));
			intent.AddFlags(ActivityFlags.ClearTop);   
			StartActivity(intent); 
			
			OverridePendingTransition(0, 0);
		}
        
		protected virtual void HandleFilterUpdated()
		{
			
		}
		
		public virtual void SetContent(LinearLayout container)
		{
			
		}
	}
}
