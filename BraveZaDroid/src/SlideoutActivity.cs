/*
 * Activity that shows the slide-out cover built by SlideoutHelper and animates it open when
 * created. The back key slides it closed, and the helper finishes the activity once that animation
 * ends.
 */
using Android.App;
using Android.OS;
using Android.Widget;

namespace BraveZa.Droid
{
    using Android.Views;
    using Android.Views.Animations;

    public class SlideoutActivity : Activity
    {
        private SlideoutHelper slideoutHelper;

        /// <summary>
        /// Prepare must already have stored a cover image before OnCreate calls Activate.
        /// </summary>
        public SlideoutActivity(int id, int width)
        {
            this.slideoutHelper = new SlideoutHelper(this);
        }

        public static void Prepare(Activity activity, int id, int width)
        {
            SlideoutHelper.Prepare(activity, id, width);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            // The feature request comes before Activate, which sets the content view.
            RequestWindowFeature (WindowFeatures.NoTitle);
            slideoutHelper.Activate ();
            slideoutHelper.Open ();
        }

        public override bool OnKeyDown(Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
        {
            // Back is consumed here, so the activity ends only through the close animation's end
            // handler.
            if (keyCode == Keycode.Back)
            {
                slideoutHelper.Close();
                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }
    }
}
