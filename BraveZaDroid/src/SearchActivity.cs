/*
 * Lets the user edit a search filter held in static fields, and returns Result.Ok when the search
 * button is pressed. SearchFilter must be set before the activity starts, because OnCreate reads
 * it to preset the category, area, distance and date pickers and copies its values into the static
 * _selected fields. Each picker's ItemSelected handler updates those fields. The category and
 * major area handlers also rebuild the dependent subcategory and minor area pickers.
 * HandleSearchClick writes the selections, keywords and postcode back into SearchFilter before
 * finishing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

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
	/// Orientation and keyboard changes are handled without recreating the activity, so OnCreate
	/// and its picker setup don't rerun for them.
	/// </summary>
	[Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
	public class SearchActivity : Activity
	{
		/// <summary>
		/// Request codes of the screens that start this activity for a result.
		/// </summary>
		public enum RequestCodes
		{
			SearchFilters = 12345
		}

		/// <summary>
		/// Must be non-null before OnCreate runs, since OnCreate dereferences it; HandleSearchClick
		/// writes the edited filter back into the same object.
		/// </summary>
		public static SearchFilter SearchFilter;
		/// <summary>
		/// Decides which categories the top picker offers. When it is the same object as
		/// Category.RootCategoryEvent, the date range picker is shown.
		/// </summary>
		public static BraveZa.API.Category RootCategory = Category.RootCategoryEvent;
		/// <summary>
		/// These are working selections: the picker handlers change them, and they are copied into
		/// SearchFilter only on search.
		/// </summary>
		public static Category _selectedCategory;
		public static Area _selectedArea;

		public static DistanceFilter _distanceFilter;

		public static DateRange _selectedDateRange;
		/// <summary>
		/// The first ItemSelected raised by the category and major area spinners reports the
		/// position set in OnCreate, not a user choice. Skipping it keeps a preset subcategory or
		/// minor area from being replaced by its parent entry, and keeps the dependent picker from
		/// being rebuilt.
		/// </summary>
		bool ignoreFirstCategorySelection = true;
		bool ignoreFirstAreaSelection = true;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			APIWrapper.Instance.CurrentContext = this;

			this.Window.RequestFeature(WindowFeatures.NoTitle);
			SetContentView (Resource.Layout.Search);

			// Called before InitMinorAreaPicker, which reads area lists through
			// APIWrapper.GetAreas.
			APIWrapper.Instance.LoadAreas(this);


			// TOPBAR MENU BUTTON
			View menuButton = FindViewById (Resource.Id.topbar_menu_button);
			menuButton.Click += (sender, e) => {
				ShowMenu ();
			};


			// CATEGORY PICKER
			Spinner categorySpinner = FindViewById<Spinner> (Resource.Id.CategoryPicker);

			List<IPickerItem> categoryItems = new  List<IPickerItem>();
			categoryItems.AddRange(SearchActivity.RootCategory.SubCategoriesWithAllOption);

			PickerItemAdapter categoryAdapter = new PickerItemAdapter(this, categoryItems);
			categorySpinner.Adapter = categoryAdapter;
			categorySpinner.Prompt = "Please Choose an Option";


			// SUBCATEGORY PICKER
			Spinner subcategorySpinner = FindViewById<Spinner> (Resource.Id.SubcategoryPicker);
			PickerItemAdapter subcategoryAdapter = new PickerItemAdapter(this, new List<BraveZa.API.IPickerItem>());
			subcategorySpinner.Adapter = subcategoryAdapter;
			subcategorySpinner.Prompt = "Please Choose an Option";

			// Only the first category in the filter is used. An "all of" category is looked up in
			// the top picker directly; any other category is looked up by its parent, and
			// InitSubcategoriesPicker then places it in the subcategory picker.
			if (SearchActivity.SearchFilter.Categories.Count > 0) {
				SearchActivity._selectedCategory = SearchActivity.SearchFilter.Categories[0];

				if (SearchActivity._selectedCategory.IsAllOfCategory) {
					categorySpinner.SetSelection (categoryItems.IndexOf (SearchActivity._selectedCategory));
				} else {
					categorySpinner.SetSelection (categoryItems.IndexOf (SearchActivity._selectedCategory.Parent));
				}
			} else {
				SearchActivity._selectedCategory = SearchActivity.RootCategory;
				categorySpinner.SetSelection (0);
			}

			// Must run after _selectedCategory is set, because the subcategory list is built from
			// it.
			InitSubcategoriesPicker ();


			// MAJOR AREA PICKER
			Spinner majorAreaSpinner = FindViewById<Spinner>(Resource.Id.MajorAreaPicker);

			var majorAreaItems = new List<IPickerItem>();
			majorAreaItems.AddRange(BraveZa.API.Area.MajorAreas);

			PickerItemAdapter majorAreaAdapter = new PickerItemAdapter(this, majorAreaItems);
			majorAreaSpinner.Adapter = majorAreaAdapter;
			majorAreaSpinner.Prompt = "Please Choose an Option";


			// MINOR AREA PICKER
			Spinner minorAreaSpinner = FindViewById<Spinner>(Resource.Id.MinorAreaPicker);

			var minorAreaItems = new List<IPickerItem>();

			PickerItemAdapter minorAreaAdapter = new PickerItemAdapter(this, minorAreaItems);
			minorAreaSpinner.Adapter = minorAreaAdapter;
			minorAreaSpinner.Prompt = "Please Choose an Option";


			// For a minor area, the major picker shows the root area of its major area, and
			// InitMinorAreaPicker then selects the minor area itself.
			SearchActivity._selectedArea = SearchActivity.SearchFilter.Area;

			switch (SearchActivity.SearchFilter.Area.Level) {
			case API.Area.AreaLevel.AllAreas:
				majorAreaSpinner.SetSelection (0);
				break;
			case API.Area.AreaLevel.MajorArea:
				majorAreaSpinner.SetSelection (majorAreaItems.IndexOf (SearchActivity._selectedArea));
				break;
			case API.Area.AreaLevel.MinorArea:
				majorAreaSpinner.SetSelection (majorAreaItems.IndexOf (Area.GetRootAreaForMajorArea(SearchActivity._selectedArea.MajorArea)));
				break;
			}


			InitMinorAreaPicker ();


			// DISTANCE FILTER PICKER
			Spinner distanceSpinner = FindViewById<Spinner>(Resource.Id.DistanceFilterPicker);

			var distanceItems = new List<IPickerItem>();
			distanceItems.AddRange(BraveZa.API.DistanceFilter.FilterTypes);

			PickerItemAdapter distanceAdapter = new PickerItemAdapter(this, distanceItems);
			distanceSpinner.Adapter = distanceAdapter;
			distanceSpinner.ItemSelected += HandleDistanceFilterSelected;
			distanceSpinner.Prompt = "Please Choose an Option";

			var seekBar = FindViewById<SeekBar> (Resource.Id.Proximity_SeekBar);
			seekBar.ProgressChanged += HandleProximityChanged;


			// POSTCODE FILTER
			if (!string.IsNullOrEmpty (SearchActivity.SearchFilter.PostCode)) {
				SearchActivity._distanceFilter = DistanceFilter.PostCode;
				distanceSpinner.SetSelection (2);
				FindViewById<EditText> (Resource.Id.Postcode_EditText).Text = SearchActivity.SearchFilter.PostCode;
			} else {
				if (SearchActivity.SearchFilter.Radius > 0) {
					SearchActivity._distanceFilter = DistanceFilter.NearMe;
					distanceSpinner.SetSelection (1);
					// When this changes the value, ProgressChanged fires, so the km label shows
					// the stored radius.
					seekBar.Progress = SearchActivity.SearchFilter.Radius;
				} else {
					SearchActivity._distanceFilter = DistanceFilter.None;
					distanceSpinner.SetSelection (0);
				}
			}


			// DATE TIME FILTER
			Spinner dateRangeSpinner = FindViewById<Spinner> (Resource.Id.DateRangePicker);
			dateRangeSpinner.Prompt = "Please Choose an Option";

			SearchActivity._selectedDateRange = SearchActivity.SearchFilter.DateRange;
			// ReferenceEquals means the date picker appears only for that exact root object.
			// Otherwise the picker is hidden, but _selectedDateRange still keeps the filter's
			// value.
			if (object.ReferenceEquals (SearchActivity.RootCategory, BraveZa.API.Category.RootCategoryEvent)) {

				var dateRangeItems = new List<IPickerItem> ();

				dateRangeItems.AddRange (BraveZa.API.DateRange.AllRanges);
				PickerItemAdapter dateRangeAdapter = new PickerItemAdapter (this, dateRangeItems);
				dateRangeSpinner.Adapter = dateRangeAdapter;

				dateRangeSpinner.SetSelection (dateRangeItems.IndexOf (SearchActivity._selectedDateRange));
			} else {
				dateRangeSpinner.Visibility = Android.Views.ViewStates.Invisible;
			}


			// SEARCH BUTTON
			ImageView searchButton = FindViewById<ImageView>(Resource.Id.busy_search_button);
			searchButton.Click += HandleSearchClick;


			// WIRE UP PICKERS CHANGED EVENTS
			categorySpinner.ItemSelected += HandleCategorySelected;
			subcategorySpinner.ItemSelected += HandleSubcategorySelected;
			majorAreaSpinner.ItemSelected += HandleMajorAreaSelected;
			minorAreaSpinner.ItemSelected += HandleMinorAreaSelected;
			distanceSpinner.ItemSelected += HandleDistanceFilterSelected;
			dateRangeSpinner.ItemSelected += HandleDateRangeSelected;


			//RESET BUTTON
			Button eventFilterRestButton = FindViewById<Button>(Resource.Id.eventFilterRestButton);
			// Returns the category, area, distance and date pickers to their first entries. Where
			// a position changes, the picker handlers update the matching _selected fields and
			// rebuild the dependent pickers. Keyword and postcode text are left as typed.
			eventFilterRestButton.Click += delegate(object sender, EventArgs e) {
				SearchActivity._selectedCategory = SearchActivity.RootCategory;
				categorySpinner.SetSelection (0);
				majorAreaSpinner.SetSelection (0);
				SearchActivity._distanceFilter=DistanceFilter.None;
				distanceSpinner.SetSelection (0);
				dateRangeSpinner.SetSelection (0);
			};
		}

		protected override void OnStart()
		{
			base.OnStart();
			GAHelper.Instance.TrackView("Search");
		}

		protected override void OnStop()
		{
			base.OnStop();
		}

		/// <summary>
		/// The hardware menu key opens the same menu as the top bar button and consumes the key
		/// event.
		/// </summary>
		public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Menu)
			{
				ShowMenu();
				return true;
			}

			return base.OnKeyUp(keyCode, e);
		}

		private void ShowMenu()
		{
			// A static flag read by MenuActivity, so it is set before that activity is started.
			MenuActivity.StartingFromMenuButton = true;

			var intent = new Intent(this, typeof(MenuActivity));
			// ClearTop brings an existing MenuActivity forward and closes the activities above it,
			// instead of stacking another copy.
			intent.AddFlags(ActivityFlags.ClearTop);
			StartActivity(intent);

			OverridePendingTransition(0, 0); //To avoid menuActivity appearing in a strange way
		}

		/// <summary>
		/// Replaces the filter's categories with the single current selection and copies the area
		/// and date range before returning Result.Ok.
		/// </summary>
		private void HandleSearchClick(object sender, EventArgs e)
		{
			SearchActivity.SearchFilter.Categories.Clear ();
			SearchActivity.SearchFilter.Categories.Add (SearchActivity._selectedCategory);

			SearchActivity.SearchFilter.Area = SearchActivity._selectedArea;
			SearchActivity.SearchFilter.DateRange = SearchActivity._selectedDateRange;

			SearchActivity.SearchFilter.Keywords.Clear ();
			// "&" becomes "and" before the text is split on spaces, commas and semicolons with
			// empty pieces dropped, so "jazz & blues,live" gives jazz, and, blues, live.
			SearchActivity.SearchFilter.Keywords.AddRange (FindViewById<EditText> (Resource.Id.Keyword_EditText).Text.Replace("&", "and").Split (new char[]{ ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries));

			// USE THE DISTANCE FILTER PICKER TO FIGURE OUT WHICH IS BEST
			if (SearchActivity._distanceFilter == DistanceFilter.NearMe) {
				SearchActivity.SearchFilter.PostCode = string.Empty;
				SearchActivity.SearchFilter.Radius = FindViewById<SeekBar> (Resource.Id.Proximity_SeekBar).Progress;
			} else if (SearchActivity._distanceFilter == DistanceFilter.PostCode) {
				SearchActivity.SearchFilter.PostCode = FindViewById<EditText> (Resource.Id.Postcode_EditText).Text.Trim ();

				// Only the outward part of the postcode is kept: the trimmed text up to the first
				// space, upper-cased and cut to 4 characters. For example "sw1a 1aa" gives
				// "SW1A".
				int i = SearchActivity.SearchFilter.PostCode.IndexOf(' ');
				if (i != -1)
					SearchActivity.SearchFilter.PostCode = SearchActivity.SearchFilter.PostCode.Substring(0,i);
				SearchActivity.SearchFilter.PostCode = SearchActivity.SearchFilter.PostCode.ToUpper().Trim();

				if (SearchActivity.SearchFilter.PostCode.Length > 4)
					SearchActivity.SearchFilter.PostCode = SearchActivity.SearchFilter.PostCode.Substring(0,4);

				SearchActivity.SearchFilter.Radius = 0;
			} else {
				SearchActivity.SearchFilter.PostCode = string.Empty;
				SearchActivity.SearchFilter.Radius = 0;
			}

			Console.WriteLine ("Finishing Search Activity");
			SetResult (Result.Ok);

			Finish();
		}

		// FILTER PICKER EVENT HANDLERS
		private void HandleCategorySelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			if (ignoreFirstCategorySelection) {
				ignoreFirstCategorySelection = false;
				return;
			}

			Spinner spinner = FindViewById<Spinner>(Resource.Id.CategoryPicker);
			var adapter = spinner.Adapter as PickerItemAdapter;

			BraveZa.API.Category category = adapter.GetItemAtPosition(e.Position) as BraveZa.API.Category;
			SearchActivity._selectedCategory = category;

			InitSubcategoriesPicker ();
		}

		/// <summary>
		/// Rebuilds the subcategory list in place from _selectedCategory. The root category greys
		/// out and disables the picker. A category whose parent is the root lists its own
		/// subcategories and selects the first. A deeper category lists its siblings and selects
		/// itself when found.
		/// </summary>
		private void InitSubcategoriesPicker(){
			Spinner spinner = FindViewById<Spinner>(Resource.Id.SubcategoryPicker);
			var adapter = spinner.Adapter as PickerItemAdapter;
			// The list is emptied first so a disabled picker shows nothing; NotifyDataSetChanged
			// at the end refreshes the spinner in every branch.
			adapter.items.Clear();

			spinner.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.selector_box));

			if (SearchActivity._selectedCategory.Equals (SearchActivity.RootCategory)) {
				spinner.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.box_grey_nothingselectable));
				spinner.Enabled = false;
			} else {
				if (SearchActivity._selectedCategory.Parent.Equals (SearchActivity.RootCategory)) {
					adapter.Items.AddRange (SearchActivity._selectedCategory.SubCategoriesWithAllOption);
					spinner.SetSelection (0);
				} else {
					adapter.Items.AddRange (SearchActivity._selectedCategory.Parent.SubCategoriesWithAllOption);
					int tobeselectedIndex = adapter.Items.IndexOf (SearchActivity._selectedCategory);
					if (tobeselectedIndex >= 0)
						spinner.SetSelection (tobeselectedIndex);
				}
				spinner.Enabled = true;
			}

			adapter.NotifyDataSetChanged ();
		}

		/// <summary>
		/// Selections made by InitSubcategoriesPicker also arrive here, so after a rebuild
		/// _selectedCategory becomes whichever entry that method selected.
		/// </summary>
		private void HandleSubcategorySelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			Spinner spinner = FindViewById<Spinner>(Resource.Id.SubcategoryPicker);
			var adapter = spinner.Adapter as PickerItemAdapter;

			BraveZa.API.Category subcategory = adapter.GetItemAtPosition(e.Position) as BraveZa.API.Category;
			SearchActivity._selectedCategory = subcategory;
		}

		/// <summary>
		/// Works like the category handler: it replaces the selection with the chosen major area
		/// and rebuilds the minor area picker.
		/// </summary>
		private void HandleMajorAreaSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			if (ignoreFirstAreaSelection) {
				ignoreFirstAreaSelection = false;
				return;
			}

			Spinner spinner = FindViewById<Spinner>(Resource.Id.MajorAreaPicker);
			var adapter = spinner.Adapter as PickerItemAdapter;

			BraveZa.API.Area area = adapter.GetItemAtPosition(e.Position) as BraveZa.API.Area;

			SearchActivity._selectedArea = area;

			InitMinorAreaPicker();
		}

		/// <summary>
		/// Mirrors InitSubcategoriesPicker for areas. A major area lists its areas from APIWrapper
		/// and selects the first. A minor area lists the areas of its major area and selects itself
		/// when found.
		/// </summary>
		private void InitMinorAreaPicker(){
			Spinner spinner = FindViewById<Spinner>(Resource.Id.MinorAreaPicker);
			var adapter = spinner.Adapter as PickerItemAdapter;
			adapter.items.Clear();

			spinner.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.selector_box));

			// AllAreas level means no area restriction, so there are no minor areas to offer.
			if (SearchActivity._selectedArea.Level == BraveZa.API.Area.AreaLevel.AllAreas) {
				spinner.SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.box_grey_nothingselectable));
				spinner.Enabled = false;
			} else {
				if (SearchActivity._selectedArea.Level == BraveZa.API.Area.AreaLevel.MajorArea) {
					adapter.Items.AddRange (APIWrapper.Instance.GetAreas (SearchActivity._selectedArea.MajorArea).ToArray ());
					spinner.SetSelection (0);
				} else {
					adapter.Items.AddRange (APIWrapper.Instance.GetAreas (SearchActivity._selectedArea.MajorArea).ToArray ());
					int tobeselectedIndex = adapter.Items.IndexOf (SearchActivity._selectedArea);
					if (tobeselectedIndex >= 0)
						spinner.SetSelection (tobeselectedIndex);
				}
				spinner.Enabled = true;
			}

			adapter.NotifyDataSetChanged ();
		}

		private void HandleMinorAreaSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			Spinner spinner = FindViewById<Spinner>(Resource.Id.MinorAreaPicker);
			var adapter = spinner.Adapter as PickerItemAdapter;

			BraveZa.API.Area area = adapter.GetItemAtPosition(e.Position) as BraveZa.API.Area;
			SearchActivity._selectedArea = area;
		}

		/// <summary>
		/// Shows the seek bar row only for "near me" and the postcode box only for postcode; any
		/// other choice hides both. This also runs for the preset selection, so visibility matches
		/// the filter loaded in OnCreate.
		/// </summary>
		private void HandleDistanceFilterSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			Spinner spinner = FindViewById<Spinner>(Resource.Id.DistanceFilterPicker);
			var adapter = spinner.Adapter as PickerItemAdapter;

			SearchActivity._distanceFilter = adapter.GetItemAtPosition (e.Position) as DistanceFilter;

			var proximityLayout = FindViewById<LinearLayout> (Resource.Id.ProximityLayout);
			var postcodeText = FindViewById<EditText> (Resource.Id.Postcode_EditText);
			if (SearchActivity._distanceFilter == DistanceFilter.PostCode) {
				proximityLayout.Visibility = Android.Views.ViewStates.Gone;
				postcodeText.Visibility = Android.Views.ViewStates.Visible;
			} else {
				if (SearchActivity._distanceFilter == DistanceFilter.NearMe) {
					proximityLayout.Visibility = Android.Views.ViewStates.Visible;
					postcodeText.Visibility = Android.Views.ViewStates.Gone;
				} else {
					proximityLayout.Visibility = Android.Views.ViewStates.Gone;
					postcodeText.Visibility = Android.Views.ViewStates.Gone;
				}
			}
		}

		private void HandleProximityChanged(object sender, SeekBar.ProgressChangedEventArgs e)
		{
			var proximityText = FindViewById<TextView> (Resource.Id.Proximity_TextView);
			// Progress is multiplied by 0.001 and shown with one decimal place, so a progress of
			// 2500 reads "2.5 km".
			proximityText.Text = string.Format ("{0:0.0} km", e.Progress * 0.001);  // convert to km and add descriptive text
		}

		private void HandleDateRangeSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			Spinner spinner = FindViewById<Spinner>(Resource.Id.DateRangePicker);
			var adapter = spinner.Adapter as PickerItemAdapter;

			SearchActivity._selectedDateRange = adapter.GetItemAtPosition (e.Position) as DateRange;
		}
	}
}
