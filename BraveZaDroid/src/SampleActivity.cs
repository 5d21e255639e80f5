/*
 * Screen with a single button. A tap captures the inner content area as the cover image for the
 * slide-out menu and then opens the menu with no transition animation.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using BraveZa.Droid;
using BraveZa.API;

namespace BraveZa.Droid
{
    [Activity(
        Label = "SampleActivity",
        NoHistory = true,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class SampleActivity : Activity
    {
        public SampleActivity()
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView (Resource.Layout.Sample);

            View sampleButton = FindViewById (Resource.Id.sample_button);
            sampleButton.Click += (sender, e) => 
            {
                // Converts 40 dip to pixels for this screen's density; at a density of 2.0 this
                // gives 80 pixels.
                int width = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 40, Resources.DisplayMetrics);
                // The screenshot must be taken before the menu starts, while this screen's content
                // is still laid out and drawn.
                SlideoutActivity.Prepare(this, Resource.Id.inner_content, width);
                StartActivity(new Intent(this, typeof(MenuActivity)));
                // Zero animation resources turn off the system transition, so the cover image
                // seems to stay in place.
                OverridePendingTransition(0, 0);
            };
        }
    }
}
