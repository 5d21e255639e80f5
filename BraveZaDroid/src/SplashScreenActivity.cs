/*
 * Launcher splash screen that initialises the app database and then opens the menu. The database
 * is set up in OnCreate, and OnStart sets it up again only when CoolStorage reports that none is
 * configured. NoHistory and ClearTaskOnLaunch keep the splash off the back stack and reset the
 * task on each launch from the home screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace BraveZa.Droid
{
    [Activity(
        MainLauncher = true, 
        NoHistory = true, 
        ClearTaskOnLaunch = true, 
        Theme = "@style/Theme.Splash", 
        ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, 
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashScreenActivity : Activity
    {
        public SplashScreenActivity()
        {
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);

            Console.WriteLine("========= Splash.OnCreate");

            // Workaround for multi-threaded DB access crashes
            // http://forums.xamarin.com/discussion/22/sqlitecommand-setparameters-crashing-with-random-unhandled-exception-in-the-debugger
            Vici.CoolStorage.CSConfig.SetDB(null);

            BraveZa.API.DBConnection.InitDatabase(this);
        }

        protected override void OnStart()
        {
            base.OnStart();
            GAHelper.Instance.TrackView("SplashScreen");

            Console.WriteLine("========= Splash.OnStart");

            // OnStart can run again without OnCreate, so the database is rebuilt here only when
            // none is configured.
            if (!Vici.CoolStorage.CSConfig.HasDB())
            {
                Console.WriteLine("========= Splash.OnStart - no DB");

                // Workaround for multi-threaded DB access crashes
                // http://forums.xamarin.com/discussion/22/sqlitecommand-setparameters-crashing-with-random-unhandled-exception-in-the-debugger
                Vici.CoolStorage.CSConfig.SetDB(null);

                BraveZa.API.DBConnection.InitDatabase(this);
            }

            // Because of NoHistory, the splash leaves the back stack once the menu covers it, and
            // Back from the menu does not return to it.
            StartActivity(typeof(MenuActivity));
        }

        protected override void OnStop()
        {
            base.OnStop();
        }
    }
}
