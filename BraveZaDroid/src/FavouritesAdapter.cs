/*
 * Backs a list view of favourites with one flat list, in which a header string comes before the
 * events and another header string comes before the venues. The constructor builds that list once.
 * Count, GetItemViewType, IsEnabled and GetView all index into it, so a position means the same
 * row in each of them. GetView inflates a layout chosen by the entry's runtime type, and SetData
 * then fills it from the event or venue fields.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;

using BraveZa.API;

using System.Collections;

namespace BraveZa.Droid
{
	public class FavouritesAdapter : BaseAdapter 
	{
		Activity context;

		/// <summary>
		/// These lists are read only in the constructor, where their elements are added to
		/// sections, so later changes to them don't reach the rows.
		/// </summary>
		public List<BraveZa.API.Event> eventList;
		public List<BraveZa.API.Venue> venueList;

		/// <summary>
		/// Holds header strings and Event and Venue objects in one list. With 3 events and 2
		/// venues, the header is at 0, events at 1–3, the second header at 4 and venues at 5–6, so
		/// Count is 7.
		/// </summary>
		ArrayList sections = new ArrayList();

		/// <summary>
		/// Headers report type 1, while GetItemViewType gives 2 for events and 3 for venues.
		/// </summary>
		private const int TypeSectionHeader = 1;

		public FavouritesAdapter(Activity context, List<BraveZa.API.Event> events, List<BraveZa.API.Venue> venues)
		{
			this.context = context;
			this.eventList = events;
			this.venueList = venues;

			AddSection("Events", "Events");
			sections.AddRange(eventList);

			AddSection("Places", "Events");
			sections.AddRange(venueList);
		}

		public override int Count
		{
			get
			{
				return sections.Count;
			}
		}

		public override int ViewTypeCount
		{
			get
			{
				return 5;
			}
		}

		/// <summary>
		/// Adds the header text as a plain string; GetView, GetItemViewType and SetData treat any
		/// string entry as a header.
		/// </summary>
		private void AddSection(string section, string adapter)
		{
			sections.Add(section);
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			object item = sections[position];
			View view = null;

			if (item is string ) {
				view = context.LayoutInflater.Inflate(Resource.Layout.MallFavouritesListItemHeader, parent, false);
			} else if (item is BraveZa.API.Event) {
				view = context.LayoutInflater.Inflate(Resource.Layout.EventListItem, parent, false);
			} else if (item is BraveZa.API.Venue) {
				view = context.LayoutInflater.Inflate(Resource.Layout.PlaceListItem, parent, false);
			}

			SetData(view, item);
			return view;
		}

		/// <summary>
		/// Any entry that is neither an Event nor a Venue also falls back to the header type, which
		/// makes IsEnabled return false for it.
		/// </summary>
		public override int GetItemViewType(int position) {
			if (sections[position] is string)
				return TypeSectionHeader;

			if (sections[position] is BraveZa.API.Event)
				return 2;

			if (sections[position] is BraveZa.API.Venue)
				return 3;

			return TypeSectionHeader;
		}

		public override bool AreAllItemsEnabled() {
			return false;
		}

		/// <summary>
		/// Header rows report themselves as disabled, so the list won't let them be selected or
		/// clicked.
		/// </summary>
		public override bool IsEnabled(int position) {
			return GetItemViewType(position) != TypeSectionHeader;
		}

		/// <summary>
		/// The view must be the layout GetView inflated for the same entry's type, because each
		/// branch looks up the ids of that layout.
		/// </summary>
		private void SetData(View view, object item) 
		{
			if (item is string) {
				view.FindViewById<TextView>(Resource.Id.MallFavouritesListItemHeaderText).Text = item as string;
			} else if (item is Event) {
				Event evnt = item as Event;

				ExtendedImageView itemImage = view.FindViewById(Resource.Id.eventImage) as ExtendedImageView;
				TextView txtTitle = view.FindViewById<TextView>(Resource.Id.eventTitle);
				TextView txtDates = view.FindViewById<TextView>(Resource.Id.eventTime);
				TextView txtCategory = view.FindViewById<TextView>(Resource.Id.eventCategory);
				TextView txtFree = view.FindViewById<TextView>(Resource.Id.eventFree);

				if (!string.IsNullOrEmpty (evnt.SmallThumbnailImageURL)) {

					itemImage.SetImageBitmap(evnt.SmallThumbnailImageURL, context);

				} else {
					itemImage.SetImageResource (Resource.Drawable.def_block_blank);
				}

				txtTitle.SetText (evnt.Name, TextView.BufferType.Normal);
				txtDates.SetText(evnt.DatesTextShort, TextView.BufferType.Normal);
				// The Free label is hidden first and shown again only when the event is loaded and
				// tagged free.
				txtFree.Visibility = ViewStates.Invisible;

				// Category text and the free tag are applied only once the event is loaded; until
				// then the category text is cleared.
				if (evnt.Loaded) {
					if (evnt.DefaultCategory != null) {
						txtCategory.SetText(evnt.DefaultCategory.DisplayNameFullPath(BraveZa.API.Category.RootCategoryEvent), TextView.BufferType.Normal);
					}						

					if (evnt.IsTaggedFree) {
						txtFree.Text = " Free ";
						txtFree.Visibility = ViewStates.Visible;
					}

				} else {
					txtCategory.SetText(string.Empty, TextView.BufferType.Normal);
				}

			} else if (item is Venue) {
				Venue ven = item as Venue;

				ExtendedImageView itemImage = view.FindViewById(Resource.Id.PlaceListItemImage) as ExtendedImageView;
				TextView txtTitle = view.FindViewById<TextView>(Resource.Id.PlaceListItemTitle);
				TextView txtDescription = view.FindViewById<TextView>(Resource.Id.PlaceListItemDescription);
				TextView txtCategory = view.FindViewById<TextView>(Resource.Id.PlaceListItemCategory);
				TextView txtTopPick = view.FindViewById<TextView>(Resource.Id.PlaceListItemTopPick);

				if (!string.IsNullOrEmpty (ven.SmallThumbnailImageURL)) {

					itemImage.SetImageBitmap (ven.SmallThumbnailImageURL, context);

				} else {
					itemImage.SetImageResource (Resource.Drawable.def_block_blank);
				}

				txtTitle.SetText (ven.Name, TextView.BufferType.Normal);
				txtDescription.SetText(ven.ShortDescription, TextView.BufferType.Normal);
				// For venues, the top-pick label carries the " Free " tag, using the same
				// loaded-and-free rule as events.
				txtTopPick.Visibility = ViewStates.Invisible;

				if (ven.Loaded) {
					if (ven.DefaultCategory != null) {
						txtCategory.SetText(ven.DefaultCategory.DisplayNameFullPath(BraveZa.API.Category.RootCategoryEvent), TextView.BufferType.Normal);
					}

					if (ven.IsTaggedFree) {
						txtTopPick.Text = " Free ";
						txtTopPick.Visibility = ViewStates.Visible;
					}
				} else {
					txtCategory.SetText(string.Empty, TextView.BufferType.Normal);
				}


			}
		}

		/// <summary>
		/// Returns the raw entry (a header string, an Event or a Venue) for callers that need the
		/// row's object, since GetItem returns null.
		/// </summary>
		public object GetItemAtPosition(int position)
		{
			return sections[position];
		}

	}
}
