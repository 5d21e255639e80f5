// Stand-in for Android.App: activities with their lifecycle on the device's back stack, dialogs.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public bool ClearTaskOnLaunch { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	public enum Result { Canceled = 0, Ok = -1 }

	public class Activity : Context
	{
		internal FrameLayout Decor;
		internal Activity Caller;
		internal int RequestCode = -1;
		internal Result ResultCode = Result.Canceled;
		internal Intent ResultData;
		internal readonly List<View> ContextViews = new List<View>();
		bool backDown;

		public Window Window { get { return new Window(); } }
		public IWindowManager WindowManager { get { return new WindowManagerImpl(); } }
		public LayoutInflater LayoutInflater { get { return new LayoutInflater(this); } }
		public ScreenOrientation RequestedOrientation { get; set; }

		/// <summary>
		/// Here the feature is ignored and true is returned every time. On Android it changes the
		/// window, for example removing the title bar, and must be called before SetContentView.
		/// </summary>
		public bool RequestWindowFeature(WindowFeatures featureId) { return true; }
		public void RunOnUiThread(Action action) { UiThread.Run(action); }
		public void OverridePendingTransition(int enterAnim, int exitAnim) { }

		public void SetContentView(int layoutResID)
		{
			Decor = new FrameLayout(this);
			LayoutInflater.Inflate(layoutResID, Decor, true);
			OnContentChanged();
		}

		public View FindViewById(int id) { return Decor == null ? null : id == Android.Resource.Id.Content ? Decor : Decor.FindViewById(id); }
		public T FindViewById<T>(int id) where T : View { return FindViewById(id) as T; }

		public void StartActivityForResult(Intent intent, int requestCode) { Device.Open(intent, this, requestCode); }
		public void SetResult(Result resultCode) { ResultCode = resultCode; }
		public void Finish() { UiThread.Post(() => Device.Finish(this)); }
		public void RegisterForContextMenu(View view) { ContextViews.Add(view); }

		public virtual void OnContentChanged() { }
		public virtual void OnBackPressed() { Finish(); }
		public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
		public virtual bool OnContextItemSelected(IMenuItem item) { return false; }

		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			if (keyCode != Keycode.Back) return false;
			backDown = true;
			return true;
		}

		public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
		{
			if (keyCode != Keycode.Back || !backDown) return false;
			backDown = false;
			OnBackPressed();
			return true;
		}

		protected internal virtual void OnCreate(Bundle savedInstanceState) { }
		protected internal virtual void OnStart() { }
		protected internal virtual void OnRestart() { }
		protected internal virtual void OnResume() { }
		protected internal virtual void OnPause() { }
		protected internal virtual void OnStop() { }
		protected internal virtual void OnDestroy() { }
		protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
	}

	public class Dialog : Java.Lang.Object
	{
		internal FrameLayout Decor;

		public Dialog(Context context) { Context = context; }
		/// <summary>
		/// The theme is dropped here, while Android applies it to the dialog.
		/// </summary>
		public Dialog(Context context, int theme) : this(context) { }

		public Context Context { get; private set; }
		public event EventHandler<DialogKeyEventArgs> KeyPress;

		public void SetContentView(int layoutResID)
		{
			Decor = new FrameLayout(Context);
			new LayoutInflater(Context).Inflate(layoutResID, Decor, true);
		}

		public View FindViewById(int id) { return Decor == null ? null : Decor.FindViewById(id); }
		public T FindViewById<T>(int id) where T : View { return FindViewById(id) as T; }

		public void Show() { Device.Current.ShowDialog(this, true); }
		/// <summary>
		/// Here Hide removes the dialog exactly as Dismiss does. On Android, Hide only hides the
		/// window and keeps the dialog to be shown again.
		/// </summary>
		public void Hide() { Device.Current.ShowDialog(this, false); }
		public void Dismiss() { Device.Current.ShowDialog(this, false); }

		internal void Back()
		{
			if (KeyPress == null) { Dismiss(); return; }
			KeyPress(this, new DialogKeyEventArgs(true, Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back)));
		}
	}

	public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

	public class ProgressDialog : Dialog
	{
		internal string Message;

		public ProgressDialog(Context context) : base(context) { }

		public bool Indeterminate { get; set; }
		public void SetMessage(string message) { Message = message; }
		public void SetProgressStyle(ProgressDialogStyle style) { }

		public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
		{
			var d = new ProgressDialog(context) { Indeterminate = indeterminate, Message = message };
			d.Show();
			return d;
		}
	}
}
