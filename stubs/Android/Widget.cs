// Stand-in for Android.Widget and Android.Webkit: the widgets, adapters and toasts the app uses.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation { Horizontal = 0, Vertical = 1 }
	public enum ToastLength { Short = 0, Long = 1 }

	public class TextView : View
	{
		public TextView(Context context) : base(context) { }
		/// <summary>
		/// The raw attribute string is used, so a resource reference is not resolved the way
		/// Android resolves it.
		/// </summary>
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { Text = attrs.GetAttributeValue(AppRes.NS, "text"); }
		public TextView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }

		public enum BufferType { Normal = 0 }

		string text = "";

		public string Text { get { return text; } set { text = value ?? ""; } }
		public GravityFlags Gravity { get; set; }
		public TextPaint Paint { get { return new TextPaint(); } }
		public void SetText(string text, BufferType type) { Text = text; }
		public void SetTextSize(ComplexUnitType unit, float size) { }
		public void SetTextColor(Color color) { }
	}

	public class Button : TextView
	{
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class EditText : TextView
	{
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ImageView : View
	{
		internal object Shows;

		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }

		public void SetImageResource(int resId) { Shows = resId; }
		public void SetImageBitmap(Bitmap bm) { Shows = bm; }
		public void SetScaleType(ScaleType scaleType) { }

		public sealed class ScaleType : Java.Lang.Object
		{
			public static readonly ScaleType FitXy = new ScaleType();
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ImageButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Orientation = attrs.GetAttributeValue(AppRes.NS, "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
		}

		public Orientation Orientation { get; set; }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ScrollView : ViewGroup
	{
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class AbsoluteLayout : ViewGroup
	{
		public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams(int width, int height, int x, int y) : base(width, height) { }
		}
	}

	public abstract class BaseAdapter : Java.Lang.Object
	{
		internal event Action Changed;

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public virtual int ViewTypeCount { get { return 1; } }
		public virtual int GetItemViewType(int position) { return 0; }
		public virtual bool AreAllItemsEnabled() { return true; }
		public virtual bool IsEnabled(int position) { return true; }
		public void NotifyDataSetChanged() { if (Changed != null) Changed(); }
	}

	public class ArrayAdapter : BaseAdapter
	{
		readonly Context context;
		readonly int resource;
		readonly IList objects;

		public ArrayAdapter(Context context, int textViewResourceId, IList objects)
		{
			this.context = context;
			resource = textViewResourceId;
			this.objects = objects;
		}

		public override int Count { get { return objects.Count; } }
		/// <summary>
		/// Always null here, while Android's ArrayAdapter returns the item at that position.
		/// </summary>
		public override Java.Lang.Object GetItem(int position) { return null; }
		public override long GetItemId(int position) { return position; }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var v = new LayoutInflater(context).Inflate(resource, parent, false) as TextView;
			if (v == null) throw new InvalidOperationException("ArrayAdapter requires the resource ID to be a TextView");
			v.Text = objects[position].ToString();
			return v;
		}
	}

	public abstract class AdapterView : ViewGroup
	{
		internal BaseAdapter adapter;

		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		internal void SetAdapter(BaseAdapter value, Action changed)
		{
			if (adapter != null) adapter.Changed -= changed;
			adapter = value;
			if (adapter != null) adapter.Changed += changed;
			changed();
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Position = position; }
			public int Position { get; private set; }
		}

		public class ItemSelectedEventArgs : ItemClickEventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
		}
	}

	public class ListView : AdapterView
	{
		internal readonly List<KeyValuePair<View, bool>> Headers = new List<KeyValuePair<View, bool>>();
		internal bool Dirty;

		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public BaseAdapter Adapter { get { return adapter; } set { SetAdapter(value, MarkDirty); } }
		public Drawable Divider { get; set; }
		public int DividerHeight { get; set; }
		public int Count { get { return Headers.Count + (adapter == null ? 0 : adapter.Count); } }
		public int FirstVisiblePosition { get; private set; }
		/// <summary>
		/// Every row counts as visible here, while Android counts only rows on screen.
		/// </summary>
		public int LastVisiblePosition { get { return Count - 1; } }

		void MarkDirty() { Dirty = true; }

		public void AddHeaderView(View v, Java.Lang.Object data, bool isSelectable)
		{
			Headers.Add(new KeyValuePair<View, bool>(v, isSelectable));
			Dirty = true;
		}

		/// <summary>
		/// The y offset is ignored here.
		/// </summary>
		public void SetSelectionFromTop(int position, int y) { FirstVisiblePosition = position; }

		internal void Rebuild()
		{
			Dirty = false;
			RemoveAllViews();
			foreach (var h in Headers) AddView(h.Key);
			for (int i = 0; adapter != null && i < adapter.Count; i++) AddView(adapter.GetView(i, null, this));
		}

		internal void ClickItem(int position)
		{
			if (Dirty) Rebuild();
			if (position < 0 || position >= Count) throw new ArgumentOutOfRangeException("position", "no row " + position);
			int h = Headers.Count;
			if (position < h ? !Headers[position].Value : !adapter.IsEnabled(position - h)) return;
			if (ItemClick != null) ItemClick(this, new ItemClickEventArgs(this, Children[position], position, position < h ? -1 : adapter.GetItemId(position - h)));
		}
	}

	public class Spinner : AdapterView
	{
		int selection, reported = -1;
		bool shown;

		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<ItemSelectedEventArgs> ItemSelected;
		public BaseAdapter Adapter { get { return adapter; } set { SetAdapter(value, Changed); } }
		public string Prompt { get; set; }
		internal int SelectedItemPosition { get { return selection; } }

		public void SetSelection(int position)
		{
			selection = position;
			Changed();
		}

		void Changed() { if (shown) UiThread.Post(Report); }

		internal void Show()
		{
			if (shown) return;
			shown = true;
			Report();
		}

		void Report()
		{
			int pos = adapter != null && selection >= 0 && selection < adapter.Count ? selection : -1;
			if (pos == reported) return;
			reported = pos;
			if (pos >= 0 && ItemSelected != null) ItemSelected(this, new ItemSelectedEventArgs(this, null, pos, adapter.GetItemId(pos)));
		}
	}

	public class SeekBar : View
	{
		int progress;

		public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
		public int Progress { get { return progress; } set { SetProgress(value, false); } }

		internal void SetProgress(int value, bool fromUser)
		{
			// There is no clamp to a maximum here, while Android's SeekBar clamps progress into
			// its range.
			if (value == progress) return;
			progress = value;
			if (ProgressChanged != null) ProgressChanged(this, new ProgressChangedEventArgs(this, value, fromUser));
		}

		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { Progress = progress; }
			public int Progress { get; private set; }
		}
	}

	public class Toast : Java.Lang.Object
	{
		readonly string text;
		Toast(string text) { this.text = text; }
		public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast(text); }
		public void Show() { Device.Current.Toast(text); }
	}
}

namespace Android.Webkit
{
	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) { return false; }
	}

	public class WebView : View
	{
		WebViewClient client = new WebViewClient();
		bool stopped;

		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { Settings = new WebSettings(); }

		public WebSettings Settings { get; private set; }
		internal string Url;
		public void SetWebViewClient(WebViewClient client) { this.client = client; }
		public void StopLoading() { stopped = true; }

		// A javascript: url runs in the page, so the page keeps its url.
		public void LoadUrl(string url)
		{
			UiThread.Post(() =>
			{
				// Nothing is fetched: start and finish are reported in one posted step, and
				// StopLoading called from OnPageStarted suppresses OnPageFinished.
				if (!url.StartsWith("javascript:")) Url = url;
				stopped = false;
				client.OnPageStarted(this, url, null);
				if (!stopped) client.OnPageFinished(this, url);
			});
		}
	}
}
