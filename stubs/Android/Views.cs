// Stand-in for Android.Views: views, view groups, the layout inflater, keys, touches, menus and animations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	public enum WindowFeatures { NoTitle = 1 }
	public enum SoftInput { AdjustResize = 16, AdjustPan = 32 }
	public enum GravityFlags { Left = 3 }
	public enum Keycode { Back = 4, Menu = 82 }
	public enum KeyEventActions { Down = 0, Up = 1 }
	public enum MotionEventActions { Down = 0, Up = 1, Move = 2 }
	public enum MeasureSpecMode { Exactly = 0x40000000 }

	public class KeyEvent : Java.Lang.Object
	{
		/// <summary>
		/// The action is dropped here, unlike Android's KeyEvent, which keeps it.
		/// </summary>
		public KeyEvent(KeyEventActions action, Keycode code) { KeyCode = code; }
		public Keycode KeyCode { get; private set; }
	}

	public class MotionEvent : Java.Lang.Object
	{
		readonly float x, y;
		internal MotionEvent(MotionEventActions action, float x, float y) { Action = action; this.x = x; this.y = y; }
		public MotionEventActions Action { get; private set; }
		public float GetX() { return x; }
		public float GetY() { return y; }
	}

	public class Window : Java.Lang.Object
	{
		public bool RequestFeature(WindowFeatures featureId) { return true; }
	}

	public class Display : Java.Lang.Object
	{
		public int Width { get { return 480; } }
	}

	public interface IWindowManager { Display DefaultDisplay { get; } }
	class WindowManagerImpl : Java.Lang.Object, IWindowManager { public Display DefaultDisplay { get { return new Display(); } } }

	public interface IMenuItem { int ItemId { get; } }
	public interface IContextMenuContextMenuInfo { }

	public interface IContextMenu
	{
		IContextMenu SetHeaderTitle(string title);
		IMenuItem Add(int groupId, int itemId, int order, string title);
	}

	class ContextMenu : Java.Lang.Object, IContextMenu
	{
		internal string Title;
		internal readonly List<MenuItem> Items = new List<MenuItem>();
		public IContextMenu SetHeaderTitle(string title) { Title = title; return this; }
		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var i = new MenuItem { ItemId = itemId, Title = title };
			Items.Add(i);
			return i;
		}
	}

	class MenuItem : Java.Lang.Object, IMenuItem
	{
		public int ItemId { get; set; }
		internal string Title;
	}

	public class View : Java.Lang.Object
	{
		internal ViewGroup parent;

		public View(Context context) { Context = context; }

		public View(Context context, IAttributeSet attrs) : this(context)
		{
			// Only the id and visibility attributes are read here, while Android reads the whole
			// attribute set.
			var id = attrs == null ? null : attrs.GetAttributeValue(AppRes.NS, "id");
			if (id != null) Id = AppRes.Value("Id", id.Substring(id.IndexOf('/') + 1));
			var vis = attrs == null ? null : attrs.GetAttributeValue(AppRes.NS, "visibility");
			if (vis != null) Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), vis, true);
		}

		public View(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }

		public Context Context { get; private set; }
		public int Id { get; set; }
		public int Width { get; internal set; }
		public int Height { get; internal set; }
		/// <summary>
		/// This is always 0 here, while Android gives the view's position within its parent.
		/// </summary>
		public int Top { get { return 0; } }
		public virtual ViewStates Visibility { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual bool Selected { get; set; }
		public bool Clickable { get; set; }
		public object Tag { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public Animation Animation { get; set; }
		public View RootView { get { var v = this; while (v.parent != null) v = v.parent; return v; } }

		public event EventHandler Click;
		public event EventHandler<TouchEventArgs> Touch;

		public bool PerformClick()
		{
			if (Click == null) return false;
			Click(this, EventArgs.Empty);
			return true;
		}

		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			if (Touch != null && Enabled)
			{
				var args = new TouchEventArgs(true, e);
				Touch(this, args);
				if (args.Handled) return true;
			}
			return OnTouchEvent(e);
		}

		public virtual bool OnTouchEvent(MotionEvent e)
		{
			// Unlike Android, the click fires on any Up without checking Clickable or where the
			// touch went down. The event is also always consumed, even by a view that is not
			// clickable.
			if (Enabled && e.Action == MotionEventActions.Up) PerformClick();
			return true;
		}

		protected internal virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
		public virtual void Draw(Canvas canvas) { }
		/// <summary>
		/// These three do nothing here.
		/// </summary>
		public void Invalidate() { }
		public void SetBackgroundColor(Color color) { }
		public void SetBackgroundDrawable(Drawable d) { }

		public void StartAnimation(Animation animation)
		{
			Animation = animation;
			// The animation ends on the next UI message, whatever Duration and FillAfter say,
			// while Android runs it for Duration.
			UiThread.Post(() => animation.End());
		}

		public bool ShowContextMenu() { return Device.Current.ShowContextMenu(this); }

		public virtual View FindViewById(int id) { return Id == id ? this : null; }
		public T FindViewById<T>(int id) where T : View { return FindViewById(id) as T; }

		public static View Inflate(Context context, int resource, ViewGroup root) { return new LayoutInflater(context).Inflate(resource, root); }

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; private set; }
		}

		public static class MeasureSpec
		{
			public static int GetSize(int measureSpec) { return measureSpec & 0x3fffffff; }
			public static int MakeMeasureSpec(int size, MeasureSpecMode mode) { return (size & 0x3fffffff) | (int)mode; }
		}
	}

	public class ViewGroup : View
	{
		internal readonly List<View> Children = new List<View>();

		public ViewGroup(Context context) : base(context) { }
		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }

		public int ChildCount { get { return Children.Count; } }
		public View GetChildAt(int index) { return index >= 0 && index < Children.Count ? Children[index] : null; }

		public void AddView(View child)
		{
			if (child.parent != null) throw new InvalidOperationException("The specified child already has a parent.");
			child.parent = this;
			Children.Add(child);
		}

		public void RemoveAllViews()
		{
			foreach (var c in Children) c.parent = null;
			Children.Clear();
		}

		public override View FindViewById(int id)
		{
			if (Id == id) return this;
			foreach (var c in Children.ToArray())
			{
				var v = c.FindViewById(id);
				if (v != null) return v;
			}
			return null;
		}

		public class LayoutParams : Java.Lang.Object
		{
			public LayoutParams(int width, int height) { }
		}
	}

	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;

		internal LayoutInflater(Context context) { this.context = context; }

		public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var v = Build(XDocument.Load(AppRes.LayoutPath(resource)).Root);
			if (root == null || !attachToRoot) return v;
			root.AddView(v);
			return root;
		}

		View Build(XElement e)
		{
			var v = (View)Activator.CreateInstance(AppRes.ViewType(e.Name.LocalName), context, new Attrs(e));
			var g = v as ViewGroup;
			if (g != null)
				foreach (var c in e.Elements().Where(c => c.Name.LocalName != "include"))
					g.AddView(Build(c));
			return v;
		}

		class Attrs : IAttributeSet
		{
			readonly XElement e;
			public Attrs(XElement e) { this.e = e; }
			public string GetAttributeValue(string namespaceUri, string name) { return (string)e.Attribute(XName.Get(name, namespaceUri)); }
		}
	}
}

namespace Android.Views.Animations
{
	public enum Dimension { Absolute = 0 }

	public class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }
		public bool FillAfter { get; set; }
		public event EventHandler<AnimationEndEventArgs> AnimationEnd;

		internal void End() { if (AnimationEnd != null) AnimationEnd(this, new AnimationEndEventArgs()); }

		public class AnimationEndEventArgs : EventArgs { }
	}

	public class TranslateAnimation : Animation
	{
		/// <summary>
		/// All of these arguments are ignored.
		/// </summary>
		public TranslateAnimation(Dimension fromXType, float fromXValue, Dimension toXType, float toXValue,
			Dimension fromYType, float fromYValue, Dimension toYType, float toYValue) { }
	}
}
