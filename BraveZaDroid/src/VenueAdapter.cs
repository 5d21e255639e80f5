/*
 * Shows a list of venues, or a single placeholder row explaining the search that found nothing.
 * When the list is empty, Count reports one row and GetView inflates a message cell built from the
 * public filter fields or from Error. Otherwise each row is a venue cell whose tag holds a
 * ViewVenueJavaHolder. The holder listens for the venue's DataUpdated event and calls back into
 * the adapter, which refreshes the row on the UI thread through SetData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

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
	/// The filter fields and Error are read only when the list is empty, to build the placeholder
	/// text, so callers set them before the list is shown.
	/// </summary>
	public class VenueAdapter : BaseAdapter
	{
		public string CategoryDisplayName;
		public string SubCategoryDisplayName;
		public string SelectedAreaDisplayName;
		public DistanceFilter DistanceFilter;
		public string DateRangeDisplayName;
		public int Radius;
		public string PostCode;
		public List<string> Keywords;

		private Activity context;
		public List<Venue> items;
		
		public string Error;
		
		public VenueAdapter(Activity context, List<Venue> venues) 
			: base() 
		{
			this.context = context;
			this.items = venues;
		}
		
		/// <summary>
		/// Derives from Java.Lang.Object so it can be stored in View.Tag. It ties a row view to the
		/// venue it currently shows, so that data arriving later for that venue redraws the same
		/// row.
		/// </summary>
		private class ViewVenueJavaHolder : Java.Lang.Object
		{
			private readonly View view;
			private Venue venue;
			private ViewVenueUpdatedDelegate updateHandler;
			
			public ViewVenueJavaHolder(Venue venue, View view, ViewVenueUpdatedDelegate venueUpdatedHandler)
			{
				this.venue = venue;
				this.view = view;
				this.updateHandler = venueUpdatedHandler;
				venue.DataUpdated += VenueUpdated;
			}
			
			public Venue Venue {
				get { return venue; }
				// Moves the DataUpdated subscription from the old venue to the new one, so a
				// recycled row reacts only to the venue it now displays.
				set {
					venue.DataUpdated -= VenueUpdated;
					venue = value;
					venue.DataUpdated += VenueUpdated;
				}
			}

			private void VenueUpdated(Venue venue)
			{
				updateHandler.Invoke(view, venue);
			}
		}
		
		delegate void ViewVenueUpdatedDelegate(View view, Venue venue);
		

		/// <summary>
		/// An empty list still reports one row, which GetView fills with the no-results
		/// placeholder.
		/// </summary>
		public override int Count
		{
			get
			{
				if (items.Count == 0)
					return 1;
				
				return this.items.Count;
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}

		public override View GetView(int position, View convertView,
			ViewGroup parent)
		{
			View view = null;

			if (items.Count == 0)
			{
				// The placeholder cell is inflated fresh each time rather than recycled, since its
				// text depends on the current filter or error.
				view = context.LayoutInflater.Inflate(Resource.Layout.NoVenues, parent, false);

				if (!String.IsNullOrEmpty(this.Error))
				{
					((TextView)view.FindViewById(Resource.Id.labelNoVenuesMessage)).Text = this.Error;
				}
				else
				{
					var text = new StringBuilder();
					text.Append("No results found for: ");
					text.Append(Environment.NewLine);
					text.Append(Environment.NewLine);

					if (!string.IsNullOrEmpty(CategoryDisplayName))
					{
						text.Append("- ");
						text.Append(CategoryDisplayName);

						if (!string.IsNullOrEmpty(SubCategoryDisplayName))
						{
							text.Append(Environment.NewLine);
							text.Append("- ");
							text.Append(SubCategoryDisplayName);
						}

						text.Append(Environment.NewLine);

						text.Append("- ");
						text.Append(SelectedAreaDisplayName);
						text.Append(Environment.NewLine);

						// For NearMe the radius, in metres, is shown in kilometres with one
						// decimal place. For example, Radius 1500 gives "1.5" and 2000 gives
						// "2.0".
						if (DistanceFilter == DistanceFilter.NearMe)
						{
							text.Append("- within ");
							text.Append(string.Format("{0:0.0}", Radius / 1000.0));
							text.Append("km from me");
						}
						else if (DistanceFilter == DistanceFilter.PostCode)
						{
							text.Append("- postcode ");
							text.Append(PostCode);
						}
						else
						{
							text.Append("- ");
							text.Append(DistanceFilter.DisplayName);
							text.Append(". ");
						}

						text.Append(Environment.NewLine);

						text.Append("- ");
						text.Append(DateRangeDisplayName);

						if (Keywords != null && Keywords.Count > 0)
						{
							text.Append(Environment.NewLine);
							text.Append("- Keywords: ");
							text.Append(string.Join(" ", Keywords));
						}

						text.Append(Environment.NewLine);
						text.Append(Environment.NewLine);
					}
					else
					{
						text.Append("- All Venues");
						text.Append(Environment.NewLine);

						text.Append("- All London");
						text.Append(Environment.NewLine);

						text.Append("- Any distance");
						text.Append(Environment.NewLine);


						text.Append("- ");
						text.Append(DateRangeDisplayName);
						text.Append(Environment.NewLine);
						text.Append(Environment.NewLine);
					}

					text.Append("Please try to update search.");
					((TextView)view.FindViewById(Resource.Id.labelNoVenuesMessage)).Text = text.ToString();
				}

				// A null tag marks this as the placeholder cell, so the check below never recycles
				// it as a venue row.
				view.Tag = null;
				return view;
			}
			
			var venue = items[position];

			// A recycled view with no tag is a placeholder cell, which has a different layout, so
			// a new venue cell is inflated instead.
			if (convertView == null || (convertView != null && convertView.Tag == null))
			{
				view = context.LayoutInflater.Inflate(Resource.Layout.VenueListCell, parent, false);
				view.Tag = new ViewVenueJavaHolder(venue, view, VenueUpdated);
			}
			else
			{
				view = convertView;

				var holder = view.Tag as ViewVenueJavaHolder;

				if (holder != null)
					holder.Venue = venue;
			}

			SetData(view, venue);

			return view;
		}

		/// <summary>
		/// Runs when a holder's venue raises DataUpdated. It hops to the UI thread because view
		/// changes must happen there.
		/// </summary>
		void VenueUpdated(View view, Venue venue)
		{
			context.RunOnUiThread(() => SetData(view, venue));
		}

		private void SetData(View view, Venue item)
		{
			ExtendedImageView logo = view.FindViewById(Resource.Id.VenueListCellIcon) as ExtendedImageView;
			TextView lblName = view.FindViewById(Resource.Id.VenueListCellLabelName) as TextView;
			TextView lblDescription = view.FindViewById(Resource.Id.VenueListCellLabelDescription) as TextView;
			TextView lblCategory = view.FindViewById(Resource.Id.VenueListCellLabelCategory) as TextView;
			TextView lblFreeTag = view.FindViewById(Resource.Id.VenueListCellLabelFree) as TextView;
			
			if (!string.IsNullOrEmpty(item.SmallThumbnailImageURL))
			{
				logo.SetImageBitmap(item.SmallThumbnailImageURL, context);
			}
			else
			{
				logo.SetImageResource(Resource.Drawable.community);
			}

			lblName.SetText(item.Name, TextView.BufferType.Normal);
			lblDescription.SetText(item.ShortDescription, TextView.BufferType.Normal);
			// Rows are recycled, so the Free tag is hidden first and shown again only for a loaded
			// venue tagged free. Otherwise a reused row could keep the tag of the venue it showed
			// before.
			lblFreeTag.Visibility = ViewStates.Invisible;

			if (item.Loaded)
			{
				if (item.DefaultCategory != null)
					lblCategory.SetText(item.DefaultCategory.DisplayNameFullPath(Category.RootCategoryEvent), TextView.BufferType.Normal);
				else
					lblCategory.SetText(string.Empty, TextView.BufferType.Normal);

				if (item.IsTaggedFree)
				{
					lblFreeTag.Text = " Free ";
					lblFreeTag.Visibility = ViewStates.Visible;
				}
			}
			else
			{
				// The category is cleared until the venue is loaded, so a recycled row does not
				// keep its previous venue's category.
				lblCategory.SetText(string.Empty, TextView.BufferType.Normal);
			}
		}

		public Venue GetItemAtPosition(int position)
		{
			// With an empty list, position 0 is the placeholder row, so there is no venue to
			// return.
			if (items.Count == 0)
				return null;
			
			return this.items[position];
		}
	}
}
