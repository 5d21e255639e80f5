/*
 * Shows the Main layout and rewrites its button's label with a running tap count; NoHistory keeps
 * the activity off the back stack once the user leaves it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using BraveZa.Droid;
using BraveZa.API;

namespace BraveZa.Droid
{
    [Activity(NoHistory = true, MainLauncher = false)]
    public class Activity1 : Activity
    {
        int count = 1;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Main);
            Button button = FindViewById<Button>(Resource.Id.myButton);

            // count is read before it is incremented, so the first tap shows "1 clicks!" and the
            // second "2 clicks!".
            button.Click += delegate { button.Text = string.Format("{0} clicks!", count++); };
        }

    }
}
