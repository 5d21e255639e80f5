// Stand-in for Android.Content: Context, Intent, shared preferences, assets and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		public const string LocationService = "location";
		static readonly Context application = new Context();

		public Context ApplicationContext { get { return application; } }
		public Android.Content.Res.AssetManager Assets { get { return new Android.Content.Res.AssetManager(); } }
		public Android.Content.Res.Resources Resources { get { return Android.Content.Res.Resources.Instance; } }
		public string PackageName { get { return AppRes.Package; } }

		public Java.Lang.Object GetSystemService(string name)
		{
			// Only the location service name gives an object here, a new LocationManager on each
			// call, and any other name gives null. Android has many more services.
			return name == LocationService ? new Android.Locations.LocationManager() : null;
		}

		public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) { return new Prefs(name); }

		public void StartActivity(Type type) { StartActivity(new Intent(this, type)); }
		public void StartActivity(Intent intent) { Device.Open(intent, this as Activity, -1); }
	}

	public enum FileCreationMode { Private = 0 }

	[Flags]
	public enum ActivityFlags { ClearTop = 0x4000000 }

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionEdit = "android.intent.action.EDIT";
		internal readonly System.Type Component;
		internal readonly List<KeyValuePair<string, object>> Extras = new List<KeyValuePair<string, object>>();

		public Intent(Context packageContext, System.Type type) { Component = type; }
		public Intent(string action) { Action = action; }
		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

		internal string Action;
		internal Android.Net.Uri Data;
		internal string Type;
		internal ActivityFlags Flags;

		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public Intent SetType(string type) { Type = type; return this; }
		public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
		public Intent PutExtra(string name, string value) { return Put(name, value); }
		public Intent PutExtra(string name, bool value) { return Put(name, value); }
		public Intent PutExtra(string name, long value) { return Put(name, value); }
		Intent Put(string name, object value) { Extras.Add(new KeyValuePair<string, object>(name, value)); return this; }

		public override string ToString()
		{
			var s = "intent " + Action;
			if (Data != null) s += " data=" + Data;
			if (Type != null) s += " type=" + Type;
			foreach (var e in Extras) s += " " + e.Key + "=" + (e.Value is bool ? e.Value.ToString().ToLowerInvariant() : e.Value);
			return s;
		}
	}

	public interface ISharedPreferences
	{
		bool Contains(string key);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		bool Commit();
	}

	// Kept as $HOME/shared_prefs/NAME.xml.
	class Prefs : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
	{
		static readonly object gate = new object();
		readonly string path;
		readonly Dictionary<string, string> pending = new Dictionary<string, string>();

		public Prefs(string name)
		{
			var home = Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			path = System.IO.Path.Combine(home, "shared_prefs", name + ".xml");
		}

		Dictionary<string, string> Read()
		{
			return File.Exists(path) ? XDocument.Load(path).Root.Elements().ToDictionary(e => (string)e.Attribute("name"), e => e.Value) : new Dictionary<string, string>();
		}

		public bool Contains(string key) { lock (gate) return Read().ContainsKey(key); }
		public ISharedPreferencesEditor Edit() { return this; }
		public ISharedPreferencesEditor PutString(string key, string value) { pending[key] = value; return this; }

		public bool Commit()
		{
			lock (gate)
			{
				var all = Read();
				foreach (var p in pending) all[p.Key] = p.Value;
				pending.Clear();
				Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
				new XElement("map", all.Select(p => new XElement("string", new XAttribute("name", p.Key), p.Value))).Save(path);
				return true;
			}
		}
	}

	public class DialogKeyEventArgs : EventArgs
	{
		/// <summary>
		/// Only the key event is kept here. The handled flag and key code passed in are dropped,
		/// whereas Xamarin's class also exposes Handled and KeyCode to the handler.
		/// </summary>
		public DialogKeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Event = e; }
		public KeyEvent Event { get; private set; }
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Portrait = 1 }

	[Flags]
	public enum ConfigChanges { KeyboardHidden = 32, Orientation = 128 }
}

namespace Android.Content.Res
{
	public class AssetManager : Java.Lang.Object
	{
		public Stream Open(string fileName) { return File.OpenRead(System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", fileName)); }
	}

	public class Resources : Java.Lang.Object
	{
		internal static readonly Resources Instance = new Resources();
		Dictionary<string, Color> colors;

		public DisplayMetrics DisplayMetrics { get { return new DisplayMetrics(); } }

		public Color GetColor(int id)
		{
			if (colors == null)
				colors = XDocument.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "values", "colors.xml")).Root
					.Elements("color").ToDictionary(e => (string)e.Attribute("name"), e => Color.Parse(e.Value.Trim()));
			Color c;
			var name = AppRes.Name("Color", id);
			// An unknown colour id throws a plain Exception here, where Android throws
			// Resources.NotFoundException.
			if (name == null || !colors.TryGetValue(name, out c)) throw new Exception("Resource not found: color " + (name ?? id.ToString()));
			return c;
		}

		/// <summary>
		/// Nothing is loaded here: the Drawable carries only the id, where Android decodes the
		/// drawable resource.
		/// </summary>
		public Drawable GetDrawable(int id) { return new Drawable { Id = id }; }
	}
}
