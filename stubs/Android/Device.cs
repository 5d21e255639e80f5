// Stand-in for the phone itself: the activity back stack, the app's resources, the typed commands and the screen printout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.GoogleMaps;
using Android.Locations;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Com.Google.Ads;

namespace Android.Host
{
	// The app's Resource constants, read by reflection, and its layout files.
	static class AppRes
	{
		internal const string NS = "http://schemas.android.com/apk/res/android";
		static readonly Dictionary<string, Dictionary<string, int>> byName = new Dictionary<string, Dictionary<string, int>>();
		static readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type>();
		static Type resource;

		internal static Type Resource
		{
			get
			{
				if (resource == null)
					resource = Device.AppTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
				if (resource == null) throw new Exception("no app Resource class found");
				return resource;
			}
			set { resource = value; }
		}

		internal static string Package { get { return Resource.Namespace.ToLowerInvariant(); } }

		static Dictionary<string, int> Names(string kind)
		{
			lock (byName)
			{
				Dictionary<string, int> d;
				if (!byName.TryGetValue(kind, out d))
				{
					var t = Resource.GetNestedType(kind);
					byName[kind] = d = t == null ? new Dictionary<string, int>() : t.GetFields(BindingFlags.Public | BindingFlags.Static)
						.Where(f => f.IsLiteral).ToDictionary(f => f.Name, f => (int)f.GetRawConstantValue());
				}
				return d;
			}
		}

		internal static int Value(string kind, string name)
		{
			int v;
			if (!Names(kind).TryGetValue(name, out v)) throw new Exception("no Resource." + kind + "." + name);
			return v;
		}

		internal static string Name(string kind, int value)
		{
			return Names(kind).Where(p => p.Value == value).Select(p => p.Key).FirstOrDefault();
		}

		internal static string LayoutPath(int id)
		{
			var name = Name("Layout", id);
			if (name == null) throw new Exception("no layout with id " + id);
			return Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".axml");
		}

		// A plain name is an Android view class, a dotted one a full .NET type name.
		internal static Type ViewType(string name)
		{
			lock (viewTypes)
			{
				Type t;
				if (viewTypes.TryGetValue(name, out t)) return t;
				var mine = typeof(View).Assembly;
				t = name.Contains('.')
					? new[] { mine }.Concat(AppDomain.CurrentDomain.GetAssemblies()).Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
					: new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(n => mine.GetType(n + name)).FirstOrDefault(x => x != null);
				if (t == null) throw new Exception("unknown view class " + name);
				return viewTypes[name] = t;
			}
		}
	}

	public class Device
	{
		static Device current;
		readonly List<Activity> stack = new List<Activity>();
		readonly List<Dialog> dialogs = new List<Dialog>();
		readonly List<string> toasts = new List<string>(), outside = new List<string>(), errors = new List<string>();
		ContextMenu menu;
		Activity menuOwner;

		static Device()
		{
			UiThread.Error += e => Current.Report(e);
			UiThread.AfterEach = () => Current.Layout();
		}

		public Device()
		{
			current = this;
			LocationManager.Reset();
		}

		public static Device Current { get { return current ?? new Device(); } }

		Activity Top { get { return stack.Count > 0 ? stack[stack.Count - 1] : null; } }
		Dialog FrontDialog { get { return dialogs.LastOrDefault(d => d.Context == Top); } }

		// The types of the assemblies built on this one (the app), loaded from beside it if need be.
		internal static IEnumerable<Type> AppTypes()
		{
			var mine = typeof(Device).Assembly.GetName().Name;
			var loaded = AppDomain.CurrentDomain.GetAssemblies();
			foreach (var f in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				var n = Path.GetFileNameWithoutExtension(f);
				if (n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || loaded.Any(a => a.GetName().Name == n)) continue;
				try { Assembly.Load(AssemblyName.GetAssemblyName(f)); } catch { }
			}
			return AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == mine))
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } });
		}

		// Starts the named activity (class name), or the MainLauncher one, as an explicit intent.
		public string Start(string activity = null)
		{
			var all = AppTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract).ToList();
			var type = activity != null
				? all.FirstOrDefault(t => t.Name == activity || t.FullName == activity)
				: all.FirstOrDefault(t => { var a = t.GetCustomAttribute<ActivityAttribute>(); return a != null && a.MainLauncher; });
			if (type == null) return "error: no activity " + (activity ?? "marked MainLauncher") + "\n";
			AppRes.Resource = type.Assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
			return Do(() => Open(new Intent(null, type), null, -1));
		}

		// Runs one typed command and gives back what the device prints.
		public string Run(string line)
		{
			var p = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (p.Length == 0) return Do(null);
			if (p[0] == "screen") return Do(null) + UiThread.Invoke(Screen);
			if (p[0] == "map") return Do(() => Pan(Double(p, 1), Double(p, 2)));
			return Do(() => UiThread.Invoke(() => Command(p)));
		}

		string Do(Action a)
		{
			var sb = new StringBuilder();
			try { if (a != null) a(); }
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				sb.Append("error: ").AppendLine(e.Message);
			}
			UiThread.WaitIdle();
			lock (errors)
			{
				foreach (var e in errors) sb.AppendLine(e);
				errors.Clear();
			}
			return sb.ToString();
		}

		void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Console.Error.WriteLine(e);
			lock (errors) errors.Add("error in app: " + e.GetType().Name + ": " + e.Message);
		}

		static double Double(string[] p, int i)
		{
			if (p.Length <= i) throw new Exception("missing number");
			return double.Parse(p[i].Split(' ')[0], CultureInfo.InvariantCulture);
		}

		static int Int(string[] p, int i) { return (int)Double(p, i); }

		void Command(string[] p)
		{
			var top = Top;
			if (top == null && p[0] != "gps") throw new Exception("no activity");
			switch (p[0])
			{
				case "click":
					var v = Find(p);
					if (p.Length > 2 && (v = v is ViewGroup ? ((ViewGroup)v).GetChildAt(Int(p, 2)) : null) == null) throw new Exception("no child " + p[2]);
					v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 10, 10));
					v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 10, 10));
					break;
				case "item":
					var view = Find(p);
					int n = Int(p, 2);
					var s = view as Spinner;
					if (view is ListView) ((ListView)view).ClickItem(n);
					else if (s == null) throw new Exception(p[1] + " is not a list or spinner");
					else if (n < 0 || s.Adapter == null || n >= s.Adapter.Count) throw new Exception("no entry " + n);
					else s.SetSelection(n);
					break;
				case "type":
					var t = Find(p) as EditText;
					if (t == null) throw new Exception(p[1] + " is not a text field");
					t.Text = p.Length > 2 ? p[2] : "";
					break;
				case "seek":
					var sb = Find(p) as SeekBar;
					if (sb == null) throw new Exception(p[1] + " is not a seek bar");
					sb.SetProgress(Int(p, 2), true);
					break;
				case "pull":
					var lv = Find(p) as ListView;
					if (lv == null || p.Length < 3 || (p[2] != "top" && p[2] != "bottom")) throw new Exception("use: pull LIST top|bottom");
					float from = p[2] == "top" ? 100 : 700, to = p[2] == "top" ? 500 : 100;
					lv.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 10, from));
					lv.DispatchTouchEvent(new MotionEvent(MotionEventActions.Move, 10, (from + to) / 2));
					lv.DispatchTouchEvent(new MotionEvent(MotionEventActions.Move, 10, to));
					lv.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 10, to));
					break;
				case "pin":
					var pins = Pins(FrontMap());
					int i = Int(p, 1);
					if (i < 0 || i >= pins.Count) throw new Exception("no pin " + i);
					pins[i].Key.OnTap(pins[i].Value);
					break;
				case "choose":
					if (menu == null) throw new Exception("no context menu");
					int c = Int(p, 1);
					if (c < 0 || c >= menu.Items.Count) throw new Exception("no menu item " + c);
					var item = menu.Items[c];
					menu = null;
					menuOwner.OnContextItemSelected(item);
					break;
				case "menu":
					top.OnKeyDown(Keycode.Menu, new KeyEvent(KeyEventActions.Down, Keycode.Menu));
					top.OnKeyUp(Keycode.Menu, new KeyEvent(KeyEventActions.Up, Keycode.Menu));
					break;
				case "back":
					if (menu != null) menu = null;
					else if (FrontDialog != null) FrontDialog.Back();
					else if (top.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back)))
						top.OnKeyUp(Keycode.Back, new KeyEvent(KeyEventActions.Up, Keycode.Back));
					break;
				case "gps":
					if (p.Length > 1 && p[1] == "off") LocationManager.Off = true;
					else LocationManager.SetFix(Double(p, 1), Double(p, 2));
					break;
				case "quit":
					top.OnPause();
					top.OnStop();
					while (Top != null) Destroy(Top);
					break;
				default:
					throw new Exception("unknown command " + p[0]);
			}
		}

		// A drag of the front map: once the app's own moves have settled (the idle wait covers them),
		// the centre is moved between touch down and up, then the map's change timers are given time to notice it.
		void Pan(double lat, double lon)
		{
			var map = UiThread.Invoke(FrontMap);
			UiThread.WaitIdle();
			UiThread.Invoke(() =>
			{
				map.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 240, 400));
				map.MapCenter = new GeoPoint((int)(lat * 1E6), (int)(lon * 1E6));
				map.DispatchTouchEvent(new MotionEvent(MotionEventActions.Move, 240, 300));
				map.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 240, 300));
			});
			Thread.Sleep(1100);
		}

		View Find(string[] p)
		{
			if (p.Length < 2) throw new Exception("missing view id");
			int id = AppRes.Value("Id", p[1]);
			var d = FrontDialog;
			var v = (d == null ? null : d.FindViewById(id)) ?? Top.FindViewById(id);
			if (v == null) throw new Exception("no view " + p[1] + " on the screen");
			for (var x = v; x != null; x = x.parent)
				if (x.Visibility != ViewStates.Visible) throw new Exception("view " + p[1] + " is hidden");
			return v;
		}

		MapView FrontMap()
		{
			var m = Top == null || Top.Decor == null ? null : All(Top.Decor).OfType<MapView>().FirstOrDefault();
			if (m == null) throw new Exception("no map on the screen");
			return m;
		}

		static IEnumerable<View> All(View v)
		{
			yield return v;
			var g = v as ViewGroup;
			if (g != null) foreach (var c in g.Children.ToArray()) foreach (var x in All(c)) yield return x;
		}

		static List<KeyValuePair<ItemizedOverlay, int>> Pins(MapView m)
		{
			return m.Overlays.OfType<ItemizedOverlay>().SelectMany(o => o.Items.Select((x, i) => new KeyValuePair<ItemizedOverlay, int>(o, i))).ToList();
		}

		// Activities: Open posts the start, as Android does, and runs it on the UI thread.
		internal static void Open(Intent intent, Activity caller, int requestCode)
		{
			UiThread.Post(() => Current.Launch(intent, caller, requestCode));
		}

		void Launch(Intent intent, Activity caller, int requestCode)
		{
			// An intent with no component class, such as the video view started by
			// WelcomeActivity, is only recorded for the next screen printout. Android would hand
			// it to a matching app, or throw ActivityNotFoundException if none matches.
			if (intent.Component == null)
			{
				lock (outside) outside.Add(intent.ToString());
				return;
			}
			var top = Top;
			var drop = new List<Activity>();
			if ((intent.Flags & ActivityFlags.ClearTop) != 0)
			{
				int i = stack.FindLastIndex(a => a.GetType() == intent.Component);
				if (i >= 0) drop.AddRange(stack.Skip(i));
			}
			var attr = top == null ? null : top.GetType().GetCustomAttribute<ActivityAttribute>();
			if (attr != null && attr.NoHistory && !drop.Contains(top)) drop.Add(top);
			if (top != null) top.OnPause();
			Activity created = null;
			try
			{
				created = (Activity)Activator.CreateInstance(intent.Component);
				created.Caller = caller;
				created.RequestCode = requestCode;
				stack.Add(created);
				// OnCreate always gets a null bundle here, as on a first start. Android passes the
				// saved state when it recreates an activity.
				created.OnCreate(null);
				created.OnStart();
				created.OnResume();
			}
			catch
			{
				// If OnCreate, OnStart or OnResume throws, the new activity is taken off the
				// stack, the previous top is resumed and the exception is rethrown. On Android an
				// uncaught exception ends the app's process instead.
				stack.Remove(created);
				if (top != null) top.OnResume();
				throw;
			}
			if (top != null) top.OnStop();
			drop.Reverse();
			foreach (var a in drop) Destroy(a);
		}

		void Destroy(Activity a)
		{
			a.OnDestroy();
			stack.Remove(a);
			// Dialogs of a destroyed activity are dropped silently here. Android reports a leaked
			// window for a dialog still showing when its activity is destroyed.
			dialogs.RemoveAll(d => d.Context == a);
			if (menuOwner == a) menu = null;
		}

		internal static void Finish(Activity a) { Current.FinishActivity(a); }

		void FinishActivity(Activity a)
		{
			if (!stack.Contains(a)) return;
			bool wasTop = a == Top;
			if (wasTop)
			{
				a.OnPause();
				a.OnStop();
			}
			Destroy(a);
			var b = Top;
			if (!wasTop || b == null) return;
			// The result is delivered here before OnRestart, OnStart and OnResume. Android
			// delivers it after OnStart, just before OnResume, so code that relies on OnStart
			// having run first behaves differently.
			if (a.Caller == b && a.RequestCode >= 0) b.OnActivityResult(a.RequestCode, a.ResultCode, a.ResultData);
			b.OnRestart();
			b.OnStart();
			b.OnResume();
		}

		internal void ShowDialog(Dialog d, bool show)
		{
			dialogs.Remove(d);
			if (show) dialogs.Add(d);
		}

		internal void Toast(string text) { lock (toasts) toasts.Add(text); }

		internal bool ShowContextMenu(View v)
		{
			var owner = stack.LastOrDefault(a => a.ContextViews.Contains(v));
			if (owner == null) return false;
			var m = new ContextMenu();
			owner.OnCreateContextMenu(m, v, null);
			if (m.Items.Count == 0) return false;
			menu = m;
			menuOwner = owner;
			return true;
		}

		// After each UI message the front screen is laid out: every shown view as big as its parent.
		void Layout()
		{
			var top = Top;
			if (top == null) return;
			// Every shown view, including dialog content, gets the full 480 by 800 screen whatever
			// its layout parameters. Android instead measures each view against its parent and its
			// LayoutParams.
			if (top.Decor != null) Size(top.Decor, 480, 800);
			foreach (var d in dialogs.Where(d => d.Context == top && d.Decor != null).ToList()) Size(d.Decor, 480, 800);
		}

		static void Size(View v, int w, int h)
		{
			if (v.Visibility == ViewStates.Gone) return;
			var lv = v as ListView;
			if (lv != null && lv.Dirty) lv.Rebuild();
			if (v.Width != w || v.Height != h)
			{
				int ow = v.Width, oh = v.Height;
				v.Width = w;
				v.Height = h;
				v.OnSizeChanged(w, h, ow, oh);
			}
			var s = v as Spinner;
			if (s != null) s.Show();
			var g = v as ViewGroup;
			if (g != null) foreach (var c in g.Children.ToArray()) Size(c, w, h);
		}

		string Screen()
		{
			var sb = new StringBuilder();
			var top = Top;
			if (top == null) sb.AppendLine("(no activity)");
			else
			{
				sb.AppendLine(top.GetType().Name);
				if (top.Decor != null) Print(top.Decor, sb);
				foreach (var d in dialogs.Where(d => d.Context == top))
				{
					var pd = d as ProgressDialog;
					if (pd != null) sb.AppendLine("progress " + Quote(pd.Message));
					else
					{
						sb.AppendLine("dialog");
						if (d.Decor != null) Print(d.Decor, sb);
					}
				}
				if (menu != null)
				{
					sb.AppendLine("context menu " + Quote(menu.Title));
					for (int i = 0; i < menu.Items.Count; i++) sb.AppendLine("  " + i + " " + Quote(menu.Items[i].Title));
				}
			}
			lock (toasts) { toasts.ForEach(t => sb.AppendLine("toast " + Quote(t))); toasts.Clear(); }
			lock (outside) { outside.ForEach(t => sb.AppendLine(t)); outside.Clear(); }
			return sb.ToString();
		}

		static string Quote(string s) { return "\"" + (s ?? "").Replace("\r", "").Replace("\n", "\\n") + "\""; }

		// An app view with its own string Text property (not a TextView) is shown by that text alone.
		static string OwnText(View v)
		{
			var tv = v as TextView;
			if (tv != null) return tv.Text;
			var p = v.GetType().GetProperty("Text", typeof(string));
			return p == null ? null : (string)p.GetValue(v);
		}

		static bool HasOwnText(View v) { return !(v is TextView) && v.GetType().GetProperty("Text", typeof(string)) != null; }

		static void Print(View v, StringBuilder sb)
		{
			var text = OwnText(v);
			bool hidden = v.Visibility != ViewStates.Visible;
			if (v.Id != 0 || !string.IsNullOrEmpty(text))
			{
				sb.Append(AppRes.Name("Id", v.Id) ?? "-").Append(' ').Append(v.GetType().Name);
				if (!string.IsNullOrEmpty(text)) sb.Append(' ').Append(Quote(text));
				Details(v, sb);
				sb.Append(Marks(v)).AppendLine();
				if (!hidden) Contents(v, sb);
			}
			var g = v as ViewGroup;
			if (hidden || g == null || g is AdapterView || HasOwnText(v)) return;
			foreach (var c in g.Children.ToArray()) Print(c, sb);
		}

		static string Marks(View v)
		{
			return (v.Selected ? " [selected]" : "") + (v.Enabled ? "" : " [disabled]") + (v.Visibility != ViewStates.Visible ? " [hidden]" : "");
		}

		static void Details(View v, StringBuilder sb)
		{
			var img = v as ImageView;
			if (img != null && img.Shows is int) sb.Append(" image=@drawable/" + (AppRes.Name("Drawable", (int)img.Shows) ?? img.Shows.ToString()));
			if (img != null && img.Shows is Graphics.Bitmap) sb.Append(" image=bitmap");
			if (v is SeekBar) sb.Append(" progress=" + ((SeekBar)v).Progress);
			if (v is WebView) sb.Append(" url=" + ((WebView)v).Url);
			if (v is AdView && ((AdView)v).Requested) sb.Append(" ad requested");
			var m = v as MapView;
			if (m != null) sb.Append(" centre=" + m.MapCenter + " zoom=" + m.ZoomLevel);
		}

		static void Contents(View v, StringBuilder sb)
		{
			var lv = v as ListView;
			if (lv != null)
			{
				if (lv.Dirty) lv.Rebuild();
				for (int i = 0; i < lv.ChildCount; i++)
				{
					var r = lv.GetChildAt(i);
					sb.Append("  row ").Append(i).Append(':').Append(string.Concat(Texts(r, true).Select(t => " " + Quote(t)))).AppendLine(Marks(r));
				}
			}
			var s = v as Spinner;
			if (s != null && s.Adapter != null)
				for (int i = 0; i < s.Adapter.Count; i++)
					sb.Append("  entry ").Append(i).Append(':').Append(string.Concat(Texts(s.Adapter.GetView(i, null, s), true).Select(t => " " + Quote(t))))
						.AppendLine(i == s.SelectedItemPosition ? " [selected]" : "");
			var m = v as MapView;
			if (m != null)
			{
				var pins = Pins(m);
				for (int i = 0; i < pins.Count; i++) sb.AppendLine("  pin " + i + " " + Quote(pins[i].Key.Items[pins[i].Value].Title));
				foreach (var o in m.Overlays.OfType<MyLocationOverlay>().Where(o => o.MyLocation != null)) sb.AppendLine("  my location " + o.MyLocation);
			}
		}

		static IEnumerable<string> Texts(View v, bool first)
		{
			if (!first && v.Visibility != ViewStates.Visible) yield break;
			var text = OwnText(v);
			if (!string.IsNullOrEmpty(text)) yield return text;
			var g = v as ViewGroup;
			if (g == null || HasOwnText(v)) yield break;
			foreach (var c in g.Children.ToArray()) foreach (var t in Texts(c, false)) yield return t;
		}
	}
}
