/*
 * Shows a paged list of events from APIWrapper.SearchEvents, with three mutually exclusive buttons
 * (all, free, must-see) that pick the editorial tag sent with each search. OnCreate builds the
 * SearchFilter and then starts Reload on a background task. The filter is either a one-shot
 * CustomFilter handed in through the static field or a default for today. Reload shows a spinner,
 * ReadNextData fetches one page of 10 and appends it to _EventList on the UI thread, and Populate
 * refreshes the adapter and dismisses the spinner. Pulling at the bottom of the list fetches the
 * next page, and currentFilter.Offset carries the paging state between calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;

using BraveZa.API;
using Android.Content.PM;
using Vici.CoolStorage;
using Android.Locations;
using LocationManager = Android.Locations.LocationManager;
using Android.OS;

namespace BraveZa.Droid
{
	/// <summary>
	/// Declaring orientation and keyboard changes as handled keeps Android from recreating the
	/// activity for them, so OnCreate and its first load are not run again.
	/// </summary>
	[Activity (WindowSoftInputMode=SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]
	public class EventListActivity : EventVenueTemplate
	{
		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
		}

		/// <summary>
		/// RootCategory and the whole filter are set before base.OnCreate, so they already hold
		/// these values while the base class runs.
		/// </summary>
		protected override void OnCreate (Bundle bundle)
		{
			base.RootCategory = Category.RootCategoryEvent;

			// If the CoolStorage configuration has no database, the connection is cleared and
			// opened again through DBConnection.InitDatabase; OnRestart and OnResume repeat the
			// same check.
			if(!CSConfig.HasDB())
			{
				CSConfig.SetDB(null);
				DBConnection.InitDatabase(this);
			}

			// CustomFilter is a one-shot handoff: a caller can store a filter in the static field
			// before starting this activity. It is taken here and cleared, so the next creation
			// falls back to the default.
			if(CustomFilter != null)
			{
				base.currentFilter = CustomFilter;
				CustomFilter = null;
			}
			else 
			{
				base.currentFilter = new SearchFilter();
				base.currentFilter.DateRange = new DateRange(DateRange.RangeType.Today);
				base.currentFilter.Radius = 0;
			}

			// Limit is the page size. ReadNextData advances Offset by it, and it shows the header
			// only when a page's count is a positive multiple of 10, so changing one means
			// checking the other.
			base.currentFilter.Limit = 10;
			base.currentFilter.ImageType = ImageType.small_thumbnail_image;

			base.OnCreate (bundle);

			// The same list instance goes to the adapter, so appending to _EventList and calling
			// NotifyDataSetChanged is how new rows appear.
			_EventList = new List<Event>();
			this.eventAdapter = new EventAdapter(this, _EventList);

			btnAll = FindViewById(Resource.Id.btnAll) as Button;
			// Tapping the button that is already selected does nothing. Otherwise the list and
			// Offset are reset, the selection moves to this button, and the first page is fetched
			// off the UI thread. The free and must-see handlers follow the same pattern, and
			// ReadNextData reads these Selected flags to choose the tag.
			btnAll.Click += (object sender, EventArgs e) => { 
				if(btnAll.Selected) return;
				_EventList.Clear();
				currentFilter.Offset = 0;
				btnAll.Selected = true;
				btnFree.Selected = false;
				btnMustSee.Selected = false;
				Task.Factory.StartNew(Reload);
			};

			btnFree = FindViewById(Resource.Id.btnFree) as Button;
			btnFree.Click += (object sender, EventArgs e) => { 
				if(btnFree.Selected) return;
				_EventList.Clear();
				currentFilter.Offset = 0;
				btnAll.Selected = false;
				btnFree.Selected = true;
				btnMustSee.Selected = false;
				Task.Factory.StartNew(Reload);
			};

			btnMustSee = FindViewById(Resource.Id.btnMustSee) as Button;
			btnMustSee.Click += (object sender, EventArgs e) => { 
				if(btnMustSee.Selected) return;
				_EventList.Clear();
				currentFilter.Offset = 0;
				btnAll.Selected = false;
				btnFree.Selected = false;
				btnMustSee.Selected = true;
				Task.Factory.StartNew(Reload);
			};

			// Must-see is the starting mode, so the first load searches with the must-see tag.
			btnMustSee.Selected = true;

			// Fills the filter's coordinates from the last known fix of the best enabled provider
			// with fine accuracy. LocationServices.DefaultLocation_Trafalgar is used when there is
			// no fix or the lookup throws. This task and the Reload started below are launched
			// independently, with no ordering between them.
			Task.Factory.StartNew(()=>{
				try
				{
					LocationManager locationManager = (LocationManager) ApplicationContext.GetSystemService(Context.LocationService);
					Criteria criteria = new Criteria();
					criteria.Accuracy = Accuracy.Fine;
					string provider = locationManager.GetBestProvider(criteria, true);
					Android.Locations.Location location = locationManager.GetLastKnownLocation(provider);
					currentFilter.Radius = 0;
					if(location != null)
					{
						currentFilter.Latitude = location.Latitude;
						currentFilter.Longitude = location.Longitude;
					}
					else 
					{
						currentFilter.Latitude = LocationServices.DefaultLocation_Trafalgar.Latitude;
						currentFilter.Longitude = LocationServices.DefaultLocation_Trafalgar.Longitude;
					}
				}
				catch
				{
					currentFilter.Latitude = LocationServices.DefaultLocation_Trafalgar.Latitude;
					currentFilter.Longitude = LocationServices.DefaultLocation_Trafalgar.Longitude;
				}
			});

			titleView = FindViewById(Resource.Id.txtPickerTitle) as TextView;

			Task.Factory.StartNew(Reload);

			// Pull-to-load is handled by RefreshListener.onRefresh.
			this.EventListView.SetOnRefreshListener(new RefreshListener(this));

			this.EventListView.ItemClick += HandleItemClick;
			this.EventListView.Divider = null;
			this.EventListView.DividerHeight = 0;
		}

		protected override void OnStart()
		{
			base.OnStart ();
			// Each time the screen starts, a view named "Events" is reported through GAHelper.
			GAHelper.Instance.TrackView("Events");
		}

		protected override void OnStop ()
		{
			base.OnStop ();
		}

		protected override void OnRestart ()
		{
			base.OnRestart ();
			System.Console.WriteLine("======== EventListActivity.OnRestart");

			if(!CSConfig.HasDB())
			{
				System.Console.WriteLine("======== EventListActivity.OnRestart - Reload database");

				CSConfig.SetDB(null);
				DBConnection.InitDatabase(this);
			}
		}

		protected override void OnResume()
		{
			base.OnResume();

			System.Console.WriteLine("======== EventListActivity.OnResume");

			if(!CSConfig.HasDB())
			{
				System.Console.WriteLine("======== EventListActivity.OnResume - Reload database");

				CSConfig.SetDB(null);
				DBConnection.InitDatabase(this);
			}
		}

		private void HandleItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			// The pull-to-refresh list places a header row at position 0, so list position 1 maps
			// to adapter item 0; a null result is ignored.
			Event eve = this.eventAdapter.GetItemAtPosition(e.Position - 1);

			if(eve != null)
			{
				// The chosen event reaches EventDetailActivity through its static CurrentEvent
				// field rather than the Intent, and OverridePendingTransition(0, 0) turns off the
				// transition animation.
				EventDetailActivity.CurrentEvent = eve;
				this.StartActivity(new Intent(this, typeof(EventDetailActivity)));
				OverridePendingTransition(0, 0);
			}
		}			

		protected override void HandleFilterUpdated ()
		{
			// A changed filter restarts from the first page in all mode with no editorial tag, and
			// the adapter is given the filter's display values before the reload.
			currentFilter.Offset = 0;
			this._EventList.Clear();

			this.btnAll.Selected = true;
			this.btnFree.Selected = false;
			this.btnMustSee.Selected = false;
			base.currentFilter.EditorialTag = string.Empty;

			this.eventAdapter.CategoryDisplayName = CategoryDisplayName;
			this.eventAdapter.SubCategoryDisplayName = SubCategoryDisplayName;
			this.eventAdapter.SelectedAreaDisplayName = SelectedAreaDisplayName;
			this.eventAdapter.DistanceFilter = DistanceFilter;
			this.eventAdapter.DateRangeDisplayName = DateRangeDisplayName;
			this.eventAdapter.Radius = base.currentFilter.Radius;
			this.eventAdapter.PostCode = base.currentFilter.PostCode;
			this.eventAdapter.Keywords = base.currentFilter.Keywords;

			Task.Factory.StartNew(Reload);
		}

		/// <summary>
		/// Called on background tasks. Its three steps each post work to the UI thread in order, so
		/// the spinner is shown, the page appended and the spinner dismissed in that sequence.
		/// </summary>
		private void Reload()
		{
			StartProgressbar();
			ReadNextData();
			Populate();
		}

		/// <summary>
		/// Inflates the event list layout into the container given by the base template and binds
		/// the pull-to-refresh list to the adapter.
		/// </summary>
		public override void SetContent (LinearLayout container)
		{
			base.SetContent (container);

			View content = base.LayoutInflater.Inflate(Resource.Layout.EventList, container, false);
			container.AddView(content);

			EventListView = content.FindViewById(Resource.Id.eventListView) as PullToRefreshListView;
			EventListView.Adapter = eventAdapter;
		}

		private void Populate()
		{
			RunOnUiThread(() => {
				// The adapter is assigned again each time, so the list uses eventAdapter even if
				// SetContent ran before the adapter was created.
				EventListView.Adapter = eventAdapter;
				eventAdapter.NotifyDataSetChanged();
				if(progressDialog != null)
					progressDialog.Dismiss();
			});
		}
			
		/// <summary>
		/// The dialog is posted straight to the UI thread, so it is queued before Populate's
		/// dismiss; one still shown by an overlapping load is dismissed first.
		/// </summary>
		private void StartProgressbar()
		{
			RunOnUiThread( () => {
				if(progressDialog != null)
					progressDialog.Dismiss();
				progressDialog = ProgressDialog.Show(this, string.Empty, "Loading..", true);
				progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
			});
		}
			
		/// <summary>
		/// Called only from background work. It runs the search on the calling thread, hands the
		/// result to the UI thread for the append, then updates paging, the title and the image
		/// prefetch.
		/// </summary>
		private void ReadNextData()
		{
			List<Event> events;

			string error = null;

			// The selected button picks the editorial tag: "must-see", "free-must-see-event", or
			// empty for all.
			if(btnMustSee.Selected)
			{
				base.currentFilter.EditorialTag = "must-see";
				events = API.APIWrapper.Instance.SearchEvents(base.currentFilter, out error);
			}
			else if(btnFree.Selected)
			{
				base.currentFilter.EditorialTag = "free-must-see-event";
				events = API.APIWrapper.Instance.SearchEvents(base.currentFilter, out error);
			}
			else
			{
				currentFilter.EditorialTag = string.Empty;
				events = APIWrapper.Instance.SearchEvents(currentFilter, out error);
			}

			RunOnUiThread(() => {
				// The list is changed only on the UI thread, where the adapter reads it.
				_EventList.InsertRange(_EventList.Count, events);

				// The header is shown only when the page count is a positive multiple of 10, taken
				// as a sign that more pages may exist. A full page of 10 shows it, while 0 or 7
				// results hide it and call OnContentChanged.
				if(events.Count == 0 || (events.Count % 10 != 0))
				{
					EventListView.HideHeader();
					OnContentChanged();
				}
				else
				{
					EventListView.ShowHeader();
				}
			});

			// Offset moves forward only when no error came back, so a failed page is requested
			// again at the same offset; with Limit 10, Offset goes 0, 10, 20 as pages arrive.
			eventAdapter.Error = error;

			if(string.IsNullOrEmpty(error))
				base.currentFilter.Offset += base.currentFilter.Limit;

			eventAdapter.DateRangeDisplayName = DateRangeDisplayName;
			// The title prefixes the display name: for a name "Jazz" it becomes "Must See Jazz" or
			// "Free Jazz". All mode with an empty name shows "All", and " - Near me" is added when
			// Radius is positive.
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

			if(currentFilter.Radius > 0)
				titleText += " - Near me";

			RunOnUiThread(() => {
				titleView.Text = titleText;
			});

			// Fuller data with large thumbnails for this page is requested on a separate task
			// whose result is not awaited.
			Task.Factory.StartNew(()=>{
				APIWrapper.Instance.ReadFullEventData(events, ImageType.large_thumbnail_image);
			});
		}

		/// <summary>
		/// A pull at the top only ends the refresh animation, while a pull at the bottom fetches
		/// and appends the next page.
		/// </summary>
		class RefreshListener : PullToRefreshListView.OnRefreshListener
		{
			EventListActivity mylist;

			public RefreshListener(EventListActivity list)
			{
				this.mylist = list;
			}

			public void onRefresh(bool top)
			{
				// The first visible row and its pixel offset are captured before loading, so
				// SetSelectionFromTop can put the view back where it was after rows are appended.
				int index = mylist.EventListView.FirstVisiblePosition;
				View v = mylist.EventListView.GetChildAt(0);
				int y = (v == null) ? 0 : v.Top;

				if(top)
				{
					mylist.EventListView.onRefreshComplete();
					return;
				}

				// ReadNextData runs on a thread-pool thread. The UI step then refreshes the
				// adapter, ends the refresh state and restores the scroll position.
				System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(f =>
				{
					PullToRefreshListView plv = mylist.EventListView;
					mylist.ReadNextData();
					mylist.RunOnUiThread(() =>
						{
							mylist.Populate();
							plv.onRefreshComplete();
							mylist.EventListView.SetSelectionFromTop(index, y);
						});						
				}));
			}
		}

		/// <summary>
		/// Shared with eventAdapter; it is only cleared or appended to, never replaced.
		/// </summary>
		private List<Event> _EventList;
		private EventAdapter eventAdapter;
		private PullToRefreshListView EventListView;

		private Button btnAll;
		private Button btnFree;
		private Button btnMustSee;

		private ProgressDialog progressDialog;
		public static SearchFilter CustomFilter;
		private TextView titleView;
	}
}
