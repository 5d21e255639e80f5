/*
 * Slide-out menu screen listing the app's main sections, each of which opens its activity on tap.
 * When it is created other than from the menu button, it also redirects straight away. On the
 * first run it shows the welcome screen and records that in shared preferences. On later runs it
 * opens the event list. The static StartingFromMenuButton flag lets a caller suppress that
 * redirect for one creation only.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace BraveZa.Droid
{   
    [Activity(
        Label = "Menu",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation,
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    public class MenuActivity : ActivityBase
    {
        SlideoutHelper slideoutHelper;
        ListView listView;

        /// <summary>
        /// Callers set this before starting the menu; OnCreate clears it again, so it affects only
        /// the next creation.
        /// </summary>
        public static bool StartingFromMenuButton = false;

        /// <summary>
        /// A new array is built on each read; its order must match the positions handled in
        /// HandleItemClick.
        /// </summary>
        public string[] Data
        {
            get { return new string[] { "Welcome", "What's on", "Places", "Map", "Favourites" }; }
        }

        public MenuActivity()
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);

            SetContentView(Resource.Layout.Menu);
            listView = FindViewById<ListView>(Resource.Id.menuListView);
            listView.Adapter = new ArrayAdapter(this, Resource.Layout.MenuItem, Data);
            listView.ItemClick += HandleItemClick;

            if (!StartingFromMenuButton)
            {
                try
                {
                    var prefs = GetSharedPreferences ("prefs", FileCreationMode.Private);
                    // The presence of the "firstRun" key, not its value, marks the welcome screen
                    // as already shown.
                    if (prefs.Contains ("firstRun"))
                    {
                        ShowEventList();
                    }
                    else
                    {
                        // The marker is committed before the welcome screen starts, so the welcome
                        // screen appears on only one launch.
                        var editor = prefs.Edit ();
                        editor.PutString ("firstRun", "completed");
                        editor.Commit ();
                        StartActivity (new Intent (this, typeof(WelcomeActivity)));
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine ("Error reading/updating shared preferences: {0}", e);
                    StartActivity (new Intent (this, typeof(EventListActivity)));
                }
            }
            // Cleared unconditionally, so a creation from the menu button skips the redirect just
            // this once.
            StartingFromMenuButton = false;
        }

        private void ShowEventList()
        {
            StartActivity (new Intent (this, typeof(EventListActivity)));
        }


        protected override void OnStart()
        {
            base.OnStart();
            GAHelper.Instance.TrackView("Menu");
        }

        protected override void OnStop()
        {
            base.OnStop();
        }


        private void HandleItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Positions follow Data: 0 Welcome, 1 What's on, 2 Places, 3 Map, 4 Favourites; any
            // other position does nothing.
            switch (e.Position)
            {
                case 0:
                    StartActivity(new Intent(this, typeof(WelcomeActivity)));
                    break;                
                case 1:
                    StartActivity(new Intent(this, typeof(EventListActivity)));
                    break;
                case 2:
                    StartActivity(new Intent(this, typeof(VenueListActivity)));
                    break;
                case 3:
                    // This uses the StartActivity overload that takes a Type directly and does not
                    // build an Intent first.
                    StartActivity(typeof(MappingActivityWithSearch));
                    break;
                case 4:
                    StartActivity(new Intent(this, typeof(FavouritesActivity)));
                    break;
            }
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            return base.OnKeyDown(keyCode, e);
        }
    }
}
