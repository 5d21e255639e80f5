using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace BraveZa.Droid
{
	/// <summary>
	/// A ListView with a header row (pull_to_refresh_header) that reports a pull past its top or
	/// bottom to its listener. The header counts as row 0 whether shown or hidden, and clicking it
	/// does nothing.
	/// </summary>
	public class PullToRefreshListView : ListView
	{
		public interface OnRefreshListener
		{
			void onRefresh(bool top);
		}

		/// <summary>
		/// How far, in pixels, a drag must go to count as a pull.
		/// </summary>
		const float PullDistance = 60;

		View header;
		TextView headerText;
		string headerLabel;
		OnRefreshListener listener;
		bool refreshing;
		float startY;

		public PullToRefreshListView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			header = Inflate(context, Resource.Layout.pull_to_refresh_header, null);
			headerText = header.FindViewById<TextView>(Resource.Id.pull_to_refresh_text);
			headerLabel = headerText.Text;
			AddHeaderView(header, null, false);

			Touch += HandleTouch;
		}

		public void SetOnRefreshListener(OnRefreshListener listener)
		{
			this.listener = listener;
		}

		public void ShowHeader()
		{
			header.Visibility = ViewStates.Visible;
		}

		public void HideHeader()
		{
			header.Visibility = ViewStates.Gone;
		}

		public void onRefreshComplete()
		{
			refreshing = false;
			headerText.Text = headerLabel;
		}

		/// <summary>
		/// A drag down while the first row shows is a pull past the top; a drag up while the last
		/// row shows is a pull past the bottom. The list still scrolls as usual.
		/// </summary>
		void HandleTouch(object sender, TouchEventArgs e)
		{
			e.Handled = false;

			if (e.Event.Action == MotionEventActions.Down)
			{
				startY = e.Event.GetY();
			}
			else if (e.Event.Action == MotionEventActions.Move)
			{
				if (!refreshing && IsPull(e.Event.GetY() - startY))
					headerText.Text = "Release to load";
			}
			else if (e.Event.Action == MotionEventActions.Up)
			{
				float dy = e.Event.GetY() - startY;
				if (refreshing || listener == null || !IsPull(dy))
				{
					headerText.Text = headerLabel;
					return;
				}

				refreshing = true;
				headerText.Text = "Loading...";
				listener.onRefresh(dy > 0);
			}
		}

		bool IsPull(float dy)
		{
			return (dy > PullDistance && FirstVisiblePosition == 0) || (dy < -PullDistance && LastVisiblePosition >= Count - 1);
		}
	}
}
