/*
 * Adapts a list of events to rows of an Android list view. When the list is empty, it shows a
 * single "no results" row built from the search criteria the caller stores in the public fields,
 * or from Error if that is set. Otherwise each row is an EventListItem view. A ViewEventJavaHolder
 * kept in the row's Tag subscribes to its event's DataUpdated, so later changes to that event
 * redraw the row through EventUpdated and SetData on the UI thread. When a row view is recycled,
 * the holder moves its subscription to the new event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;

using BraveZa.API;

namespace BraveZa.Droid
{
    public class EventAdapter : BaseAdapter
    {
        /// <summary>
        /// These search fields are read only when building the no-results message; they never
        /// filter items.
        /// </summary>
        public String CategoryDisplayName;
        public String SubCategoryDisplayName;
        public String SelectedAreaDisplayName;
        public DistanceFilter DistanceFilter;
        public String DateRangeDisplayName;
        public Int32 Radius;
        public String PostCode;
        public List<String> Keywords;

        Activity context;
        public List<Event> items;
        /// <summary>
        /// When set, Error replaces the whole no-results message.
        /// </summary>
        public String Error;

        public EventAdapter(Activity context, List<Event> events)
        {
            this.context = context;
            items = events;
        }

        /// <summary>
        /// The real event count is kept separately in items, so callers that need it should check
        /// items rather than Count.
        /// </summary>
        public override int Count
        {
            // Note: workaround for display of 'No results'; add 1 so it's at least one item. It's the empty search template item.
            get { return items.Count == 0 ? 1 : items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Rows are looked up through GetItemAtPosition instead; this override returns no Java
            // object.
            return null;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view;

            // The empty case ignores convertView and inflates a fresh no-results view each time,
            // so a recycled event row is never reused for it.
            if (items.Count == 0)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.NoResultFoundListItem, parent, false);
                var titleView = view.FindViewById<TextView>(Resource.Id.textTitle);

                if (!string.IsNullOrEmpty(Error))
                {
                    titleView.Text = Error;
                }
                else
                {
                    var message = new StringBuilder();
                    message.AppendLine("No results found for: ");
                    message.AppendLine();

                    // With a category, every criterion is listed, including a possibly empty area
                    // or date range line; without one, fixed "all" defaults are listed and only
                    // the date range comes from the fields.
                    if (!string.IsNullOrEmpty(CategoryDisplayName))
                    {
                        message.Append("- ").Append(CategoryDisplayName);
                        if (!string.IsNullOrEmpty(SubCategoryDisplayName))
                        {
                            message.AppendLine();
                            message.Append("- ").Append(SubCategoryDisplayName);
                        }
                        message.AppendLine();
                        message.Append("- ").AppendLine(SelectedAreaDisplayName);

                        if (DistanceFilter == DistanceFilter.NearMe)
                            message.Append("- within ").Append(string.Format("{0:0.0}", Radius / 1000f)).Append("km from me");
                        else if (DistanceFilter == DistanceFilter.PostCode)
                            message.Append("- postcode ").Append(PostCode);
                        else
                            message.Append("- ").Append(DistanceFilter.DisplayName).Append(". ");

                        message.AppendLine();
                        message.Append("- ").Append(DateRangeDisplayName);

                        if (Keywords != null && Keywords.Count > 0)
                        {
                            message.AppendLine();
                            message.Append("- Keywords: ").Append(string.Join(" ", Keywords));
                        }
                        message.AppendLine();
                        message.AppendLine();
                    }
                    else
                    {
                        message.AppendLine("- All What's On");
                        message.AppendLine("- All London");
                        message.AppendLine("- Any distance");
                        message.Append("- ").AppendLine(DateRangeDisplayName);
                        message.AppendLine();
                    }

                    message.Append("Please try to update search.");
                    titleView.Text = message.ToString();
                }

                return view;
            }

            // Positions here index straight into items, so position must be below items.Count.
            Event evt = items[position];

            // convertView is used so that views no longer on the screen can get recycled and used for new list items
            if (convertView == null)
            {
                view = context.LayoutInflater.Inflate (Resource.Layout.EventListItem, parent, false);
                view.Tag = new ViewEventJavaHolder(evt, view, EventUpdated);
            }
            else
            {
                view = convertView;
                // On a recycled row, the holder is pointed at the new event so updates to the
                // row's previous event no longer reach this view.
                ViewEventJavaHolder holder = view.Tag as ViewEventJavaHolder;
                if (holder != null)
                    holder.Event = evt;
            }

            SetData (view, evt);
          
            return view;
        }

        /// Event Data handling methods
        void EventUpdated(View view, Event evt)
        {
            context.RunOnUiThread(() => SetData(view, evt));
        }

        /// <summary>
        /// Sets every field on each call, including hiding the "Free" label first, so a recycled
        /// row keeps nothing from the event it showed before.
        /// </summary>
        void SetData(View view, Event item)
        {
            var eventImage = view.FindViewById (Resource.Id.eventImage) as ExtendedImageView;
            var title = view.FindViewById (Resource.Id.eventTitle) as TextView;
            var time = view.FindViewById (Resource.Id.eventTime) as TextView;
            var category = view.FindViewById (Resource.Id.eventCategory) as TextView;
            var isFree = view.FindViewById (Resource.Id.eventFree) as TextView;

            if (!string.IsNullOrEmpty (item.SmallThumbnailImageURL))
                eventImage.SetImageBitmap (item.SmallThumbnailImageURL, context);
            else
                eventImage.SetImageResource (Resource.Drawable.event_placeholder);

            title.SetText (item.Name, TextView.BufferType.Normal);
            time.SetText (item.DatesTextShort, TextView.BufferType.Normal);
            isFree.Visibility = ViewStates.Invisible;

            // The category and the free tag are shown only once the event reports Loaded; before
            // that the category stays blank and the free label stays hidden.
            if (item.Loaded)
            {
                if (item.DefaultCategory != null)
                    category.SetText(item.DefaultCategory.DisplayNameFullPath(Category.RootCategoryEvent), TextView.BufferType.Normal);
                else
                    category.SetText(string.Empty, TextView.BufferType.Normal);
                if (item.IsTaggedFree)
                {
                    isFree.Text = " Free ";
                    isFree.Visibility = ViewStates.Visible;
                }
            }
            else
                category.SetText(string.Empty, TextView.BufferType.Normal);
        }

        /// <summary>
        /// Returns null for the single placeholder row shown when there are no events.
        /// </summary>
        public Event GetItemAtPosition(int position)
        {
            if (items.Count == 0) return null;

            return items[position];
        }

        // Event Data handling methods
        delegate void ViewEventUpdatedDelegate(View view, Event evt);

        // JavaHolder for a lisItem
        class ViewEventJavaHolder : Java.Lang.Object
        {
            /// <summary>
            /// The holder stays tied to one row view for its whole life, while the event it watches
            /// can change.
            /// </summary>
            readonly View view;
            Event evt;
            ViewEventUpdatedDelegate updateHandler;

            public ViewEventJavaHolder(Event evt, View view, ViewEventUpdatedDelegate eventUpdatedHandler)
            {
                this.evt = evt;
                this.view = view;
                this.updateHandler = eventUpdatedHandler;
                evt.DataUpdated += EventUpdated;
            }

            /// <summary>
            /// The setter drops the subscription on the old event before subscribing to the new
            /// one, so each holder listens to exactly one event.
            /// </summary>
            public Event Event {
                get { return evt; }
                set {
                    evt.DataUpdated -= EventUpdated;
                    evt = value;
                    evt.DataUpdated += EventUpdated;
                }
            }

            /// <summary>
            /// Passes along the event that raised DataUpdated, which the setter keeps equal to the
            /// holder's current event.
            /// </summary>
            void EventUpdated(Event evt)
            {
                updateHandler(view, evt);
            }
        }
    }
}
