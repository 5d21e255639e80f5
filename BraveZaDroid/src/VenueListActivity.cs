/*
 * Shows a paged list of venues from APIWrapper.SearchVenues, sorted by distance. The all, free and
 * must-see buttons choose the editorial tag, and a separate venue mode is switched on by the
 * static IsOlympicVenues flag. OnCreate consumes the one-shot static CustomFilter and
 * IsOlympicVenues, then resolves a location on a background task. Only then does it run Reload,
 * which shows a spinner, appends one page of 10 through ReadNextData and refreshes the adapter
 * through Populate. Bottom pulls load further pages by advancing currentFilter.Offset.
 * PickerItemAdapter, a list adapter showing the DisplayName of each IPickerItem, is declared
 * alongside.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using Android.App;
using Android.Runtime;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;

using BraveZa.API;
using Android.Content.PM;
using Vici.CoolStorage;
using Com.Google.Ads;
using Android.Locations;
using LocationManager = Android.Locations.LocationManager;
using Android.OS;

namespace BraveZa.Droid
{
	/// <summary>
	/// Orientation and keyboard changes are declared handled, so they do not recreate the activity
	/// and rerun its load.
	/// </summary>
	[Activity (WindowSoftInputMode=SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]
	public class VenueListActivity : EventVenueTemplate
	{
		/// <summary>
		/// The caller sets IsOlympicVenues before starting the activity. OnCreate copies it to
		/// isOlympicVenues and resets it, so only that one instance runs in this mode.
		/// </summary>
		public static bool IsOlympicVenues = false;
		bool isOlympicVenues;

		protected override void OnCreate (Bundle bundle)
		{
			base.RootCategory = Category.RootCategoryVenue;
			// Android requires RequestFeature before any content is set, which is why it comes
			// before base.OnCreate.
			this.Window.RequestFeature(WindowFeatures.NoTitle);

			if(!CSConfig.HasDB())
			{
				CSConfig.SetDB(null);
				DBConnection.InitDatabase(this);
			}

			// Same one-shot CustomFilter handoff as the event list, but the default filter here
			// has no date range.
			if(CustomFilter != null)
			{
				base.currentFilter = CustomFilter;
				CustomFilter = null;
			}
			else base.currentFilter = new SearchFilter();

			isOlympicVenues = IsOlympicVenues;
			IsOlympicVenues = false;

			// Page size of 10, matched by the multiple-of-10 header check in ReadNextData.
			base.currentFilter.Limit = 10;
			base.currentFilter.ImageType = ImageType.small_thumbnail_image;

			base.OnCreate (bundle);

			_VenueList = new List<Venue>();
			this.listAdapter = new VenueAdapter(this, _VenueList);

			btnAll = FindViewById(Resource.Id.btnAll) as Button;
			btnAll.Click += (object sender, EventArgs e) => { 
				if(btnAll.Selected) return;
				_VenueList.Clear();
				currentFilter.Offset = 0;
				btnAll.Selected = true;
				btnFree.Selected = false;
				btnMustSee.Selected = false;
				Task.Factory.StartNew(Reload);
			};

			btnFree = FindViewById(Resource.Id.btnFree) as Button;
			btnFree.Click += (object sender, EventArgs e) => { 
				if(btnFree.Selected) return;
				_VenueList.Clear();
				currentFilter.Offset = 0;
				btnAll.Selected = false;
				btnFree.Selected = true;
				btnMustSee.Selected = false;
				Task.Factory.StartNew(Reload);
			};

			btnMustSee = FindViewById(Resource.Id.btnMustSee) as Button;
			btnMustSee.Click += (object sender, EventArgs e) => { 
				if(btnMustSee.Selected) return;
				_VenueList.Clear();
				currentFilter.Offset = 0;
				btnAll.Selected = false;
				btnFree.Selected = false;
				btnMustSee.Selected = true;
				Task.Factory.StartNew(Reload);
			};

			// In the venue mode the three filter buttons are hidden, and ReadNextData ignores
			// their selection.
			if(isOlympicVenues)
			{
				btnAll.Visibility = ViewStates.Gone;
				btnFree.Visibility = ViewStates.Gone;
				btnMustSee.Visibility = ViewStates.Gone;
			}

			btnMustSee.Selected = true;

			titleView = FindViewById(Resource.Id.txtPickerTitle) as TextView;

			// Results are sorted by distance from the coordinates resolved below.
			currentFilter.SortBy = SearchFilter.SortOrder.Distance;
			//set default location to Trafalgar Square
			Task.Factory.StartNew(() => {
				try
				{
					LocationManager locationManager = (LocationManager) ApplicationContext.GetSystemService(Context.LocationService);
					Criteria criteria = new Criteria();
					criteria.Accuracy = Accuracy.Fine;
					string provider = locationManager.GetBestProvider(criteria, true);

					Android.Locations.Location location = locationManager.GetLastKnownLocation(provider);

					currentFilter.Radius = 0;

					// A device fix sets the coordinates. It sets a radius only when
					// LocationServices.IsInLondon accepts it: 15000 in the venue mode, 5000
					// otherwise. Without a fix the default location is used with Radius 0.
					if(location != null)
					{
						currentFilter.Latitude = location.Latitude;
						currentFilter.Longitude = location.Longitude;
						if(LocationServices.IsInLondon(location))
						{
							currentFilter.Radius = isOlympicVenues ? 15000 : 5000;
						}
					}
					else 
					{
						currentFilter.Latitude = LocationServices.DefaultLocation_Trafalgar.Latitude;
						currentFilter.Longitude = LocationServices.DefaultLocation_Trafalgar.Longitude;
					}

					// Any coordinates that fail the London check, such as a fix taken elsewhere,
					// are replaced by the default location.
					if(!LocationServices.IsInLondon(currentFilter.Latitude, currentFilter.Longitude))
					{
						currentFilter.Latitude = LocationServices.DefaultLocation_Trafalgar.Latitude;
						currentFilter.Longitude = LocationServices.DefaultLocation_Trafalgar.Longitude;
					}
				}
				catch (Exception)
				{
					// On any failure the search falls back to the default spot with no radius limit.
					currentFilter.Radius = 0;
					currentFilter.Latitude = LocationServices.DefaultLocation_Trafalgar.Latitude;
					currentFilter.Longitude = LocationServices.DefaultLocation_Trafalgar.Longitude;
				}
			}).ContinueWith(t => Reload());

			// Pull-to-load is handled by RefreshListener.onRefresh.
			this.VenueListView.SetOnRefreshListener(new RefreshListener(this));

			this.VenueListView.ItemClick += HandleItemClick;
			this.VenueListView.Divider = null;
			this.VenueListView.DividerHeight = 0;

			// The bottom banner is optional in the layout; it is hidden in the venue mode and
			// otherwise loaded with a plain AdRequest.
			bannerView = FindViewById<AdView>(Resource.Id.adView_Bottom);
			if(bannerView != null)
			{
				if(isOlympicVenues)
				{
					bannerView.Visibility = ViewStates.Gone;
				}
				else
				{
					AdRequest request = new AdRequest();
					bannerView.LoadAd(request);
				}
			}
		}

		protected override void OnStart()
		{
			base.OnStart ();
			// Reports a view named "Venues" through GAHelper each time the screen starts.
			GAHelper.Instance.TrackView("Venues");
		}

		protected override void OnStop ()
		{
			base.OnStop ();
		}

		protected override void OnRestart ()
		{
			base.OnRestart ();

			System.Console.WriteLine("======== VenueListActivity.OnRestart");

			// When returning to the activity, the database check is repeated so a CoolStorage
			// database that is no longer configured is opened again; OnResume does the same.
			if(!CSConfig.HasDB())
			{
				System.Console.WriteLine("======== VenueListActivity.OnRestart - Reload database");

				CSConfig.SetDB(null);
				DBConnection.InitDatabase(this);
			}
		}

		protected override void OnResume()
		{
			base.OnResume();

			System.Console.WriteLine("======== VenueListActivity.OnResume");

			if(!CSConfig.HasDB())
			{
				System.Console.WriteLine("======== VenueListActivity.OnResume - Reload database");

				CSConfig.SetDB(null);
				DBConnection.InitDatabase(this);
			}
		}

		private void HandleItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			Venue venue = this.listAdapter.GetItemAtPosition(e.Position - 1);	// One extra item for header

			if(venue != null)
			{
				// The venue reaches VenueDetailActivity through its static CurrentVenue field, and
				// the transition animation is switched off.
				VenueDetailActivity.CurrentVenue = venue;
				this.StartActivity(new Intent(this, typeof(VenueDetailActivity)));
				OverridePendingTransition(0, 0);
			}
		}

		protected override void HandleFilterUpdated ()
		{
			base.currentFilter.Offset = 0;
			this._VenueList.Clear();

			// In the venue mode the hidden buttons and the tag are left alone; otherwise a filter
			// change returns to all mode. In both cases paging restarts at offset 0 and the
			// adapter receives the filter's display values.
			if(!isOlympicVenues)
			{
				this.btnAll.Selected = true;
				this.btnFree.Selected = false;
				this.btnMustSee.Selected = false;
				base.currentFilter.EditorialTag = string.Empty;
			}

			this.listAdapter.CategoryDisplayName = CategoryDisplayName;
			this.listAdapter.SubCategoryDisplayName = SubCategoryDisplayName;
			this.listAdapter.SelectedAreaDisplayName = SelectedAreaDisplayName;
			this.listAdapter.DistanceFilter = DistanceFilter;
			this.listAdapter.DateRangeDisplayName = DateRangeDisplayName;
			this.listAdapter.Radius = base.currentFilter.Radius;
			this.listAdapter.PostCode = base.currentFilter.PostCode;
			this.listAdapter.Keywords = base.currentFilter.Keywords;

			Task.Factory.StartNew(Reload);
		}

		/// <summary>
		/// Called on background tasks. Each step posts to the UI thread in order, so show, append
		/// and dismiss happen in sequence.
		/// </summary>
		private void Reload()
		{
			StartProgressbar();
			ReadNextData();
			Populate();
		}

		public override void SetContent (LinearLayout container)
		{
			base.SetContent (container);

			// Inflates the venue list layout into the template's container and binds the
			// pull-to-refresh list to listAdapter.
			View content = base.LayoutInflater.Inflate(Resource.Layout.VenueList, container, false);
			container.AddView(content);

			VenueListView = content.FindViewById(Resource.Id.venueListView) as PullToRefreshListView;
			VenueListView.Adapter = listAdapter;
		}

		private void Populate()
		{
			RunOnUiThread(() => {
				// Reassigned each time, so the list uses listAdapter even if SetContent ran before
				// the adapter existed.
				VenueListView.Adapter = listAdapter;
				listAdapter.NotifyDataSetChanged();
					
				if(progressDialog != null)
					progressDialog.Dismiss();
			});
		}
			
		private void StartProgressbar()
		{
			// The dialog is posted straight to the UI thread, so it is queued before Populate's
			// dismiss; one still shown by an overlapping load is dismissed first.
			RunOnUiThread( () => {
				if(progressDialog != null)
					progressDialog.Dismiss();
				progressDialog = Android.App.ProgressDialog.Show(this, string.Empty, "Loading..", true);
				progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
			});
		}
			
		private void ReadNextData()
		{
			List<Venue> venues;

			// Image type, facilities and tag are reset on every call, so each page is searched
			// with only the tag chosen below. The venue mode takes precedence over the buttons,
			// and all mode leaves the tag null.
			currentFilter.ImageType = ImageType.small_thumbnail_image;
			currentFilter.Facilities.Clear();
			currentFilter.EditorialTag = null;

			string error;

			if(isOlympicVenues)
			{
				base.currentFilter.EditorialTag = "olympic_venue";
				venues = API.APIWrapper.Instance.SearchVenues(base.currentFilter, out error);
			}
			else if(btnMustSee.Selected)
			{
				base.currentFilter.EditorialTag = "must-see";
				venues = API.APIWrapper.Instance.SearchVenues(base.currentFilter, out error);
			}
			else if(btnFree.Selected)
			{
				base.currentFilter.EditorialTag = "free-attractions";
				venues = API.APIWrapper.Instance.SearchVenues(base.currentFilter, out error);
			}
			else
			{
				venues = APIWrapper.Instance.SearchVenues(currentFilter, out error);
			}

			RunOnUiThread(() => {
				// The list is changed only on the UI thread, where the adapter reads it.
				_VenueList.InsertRange(_VenueList.Count, venues);

				// A page whose count is a positive multiple of 10 keeps the header so another page
				// can be pulled. For example, 10 venues show it, while 4 or 0 hide it and call
				// OnContentChanged.
				if(venues.Count == 0 || (venues.Count % 10 != 0))
				{
					VenueListView.HideHeader();
					OnContentChanged();
				}
				else
				{
					VenueListView.ShowHeader();
				}
			});

			this.listAdapter.Error = error;

			// Offset advances by Limit only when no error came back, so the same page is retried
			// next time; with Limit 10, an offset of 20 becomes 30 after a good page.
			if(string.IsNullOrEmpty(error))
				base.currentFilter.Offset += base.currentFilter.Limit;

			// "Must See " or "Free " prefixes the display name, and "All" replaces an empty name
			// in all mode.
			string titleText = base.currentFilter.DisplayName.Trim();

			if(btnMustSee.Selected)
			{
				titleText =  "Must See " + titleText;
			}
			else if(btnFree.Selected)
			{
				titleText = "Free " + titleText;
			}
			else if(titleText.Length == 0)
			{
				titleText = "All";
			}

			RunOnUiThread(() => {
				// The venue mode adds a fixed suffix to the display name instead of using the
				// computed title. Either way " - Near me" is appended when Radius is positive, as
				// read when this UI step runs.
				if(isOlympicVenues)
				{
					titleView.Text = base.currentFilter.DisplayName.Trim() + "London 2012 Venues";
				}
				else
				{
					 titleView.Text = titleText;
				}
				if(this.currentFilter.Radius > 0)
					titleView.Text += " - Near me";
			});

			// Fuller venue data with large thumbnails is read on a separate task that nothing
			// waits for.
			Task.Factory.StartNew(()=>{
				APIWrapper.Instance.ReadFullVenueData(venues, ImageType.large_thumbnail_image);
			});
		}

		/// <summary>
		/// A top pull just ends the refresh. A bottom pull loads the next page on the thread pool,
		/// then restores the scroll position taken before loading.
		/// </summary>
		class RefreshListener : PullToRefreshListView.OnRefreshListener
		{
			VenueListActivity mylist;

			public RefreshListener(VenueListActivity list)
			{
				this.mylist = list;
			}

			public void onRefresh(bool top)
			{
				// Remembers the first visible row and its top offset, for example row 12 at -30
				// pixels, so SetSelectionFromTop can return there after new rows are added.
				int index = mylist.VenueListView.FirstVisiblePosition;
				View v = mylist.VenueListView.GetChildAt(0);
				int y = (v == null) ? 0 : v.Top;

				if(top)
				{
					mylist.VenueListView.onRefreshComplete();
					return;
				}

				System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(f =>
				{
					PullToRefreshListView plv = mylist.VenueListView;
					mylist.ReadNextData();
					mylist.RunOnUiThread(() =>
					{
						mylist.Populate();
						plv.onRefreshComplete();
						mylist.VenueListView.SetSelectionFromTop(index, y);
					});						
				}));
			}
		}

		/// <summary>
		/// The same list instance is held by listAdapter, so appends here become rows after
		/// NotifyDataSetChanged.
		/// </summary>
		private List<Venue> _VenueList;
		private VenueAdapter listAdapter;
		private PullToRefreshListView VenueListView;

		private Button btnAll;
		private Button btnFree;
		private Button btnMustSee;

		private ProgressDialog progressDialog;
		public static SearchFilter CustomFilter;

		private TextView titleView;

		private AdView bannerView;
	}

	/// <summary>
	/// Adapter for a picker list of IPickerItem entries, showing each DisplayName in a row inflated
	/// from SpinnerItem.
	/// </summary>
	public class PickerItemAdapter : BaseAdapter
	{
		private Activity context;
		public List<IPickerItem> items;

		public PickerItemAdapter(Activity context, List<IPickerItem> items)
		{
			this.context = context;
			this.items = items;
		}

		public List<IPickerItem> Items{ get { return items; } }
			
		public override int Count { get { return items.Count; } }

		public override long GetItemId (int position)
		{
			return position;
		}

		/// <summary>
		/// GetItem returns null, so callers use GetItemAtPosition to reach the IPickerItem.
		/// </summary>
		public override Java.Lang.Object GetItem (int position)
		{
			return null; 
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			IPickerItem item = items[position];

			// A new row is inflated on every call, and convertView is not reused.
			LinearLayout row = context.LayoutInflater.Inflate(Resource.Layout.SpinnerItem, parent, false) as LinearLayout;

			TextView text = row.FindViewById(Resource.Id.txtPickerItem) as TextView;
			text.Text = item.DisplayName;

			// On API level 14 and above, the item text is set to white.
			if((int)Android.OS.Build.VERSION.SdkInt >= 14)
			{
				text.SetTextColor(Android.Graphics.Color.White);
			}

			return row;
		}

		/// <summary>
		/// Indexes items directly, so a position outside 0 to Count-1 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public IPickerItem GetItemAtPosition(int position)
		{
			return this.items[position];
		}
	}
}
