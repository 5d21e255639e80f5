/*
 * Builds the slide-out effect. A static Prepare step screenshots part of the current screen and
 * stores it, with the width left visible, in fields shared by all helpers. A helper created later
 * for another activity shows that screenshot as a cover view. Open slides the cover aside, and
 * Close slides it back and then finishes the activity. Activate must run before Open or Close,
 * because it finds the cover view and builds both animations.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views.Animations;
using Android.Widget;

namespace BraveZa.Droid
{
    using Android.Views;

    public class SlideoutHelper
    {
        /// <summary>
        /// Shared between Prepare and every helper's Activate; each Prepare recycles the previous
        /// bitmap before replacing it.
        /// </summary>
        private static Bitmap sCoverBitmap;
        private static int sWidth = -1;
        private static int DURATION_MS = 400;

        private ImageView mCover;
        private Activity mActivity;

        private bool mReverse;

        private Animation mStartAnimation;
        private Animation mStopAnimation;

        public SlideoutHelper(Activity activity) : this(activity, false) {}

        public SlideoutHelper(Activity activity, bool reverse)
        {
            mActivity = activity;
            mReverse = reverse;
        }

        public static void Prepare(Activity activity, int id, int width)
        {
            if (sCoverBitmap != null) {
                sCoverBitmap.Recycle();
            }

            // Snap the screenshot.
            var screenshot = new Screenshot(activity, id);
            sCoverBitmap = screenshot.Snap();

            sWidth = width;
        }

        public void Activate()
        {
            mActivity.SetContentView (Resource.Layout.Slideout);
            mCover = mActivity.FindViewById (Resource.Id.slidedout_cover) as ImageView;
            mCover.SetImageBitmap (sCoverBitmap);

            mCover.Click += (sender, e) =>
            {
                this.Close();
            };

            // For example, a width of 80 gives dx = 96; only the reverse layout uses it, as the
            // placeholder's x offset.
            var dx = (int) (sWidth * 1.2f);

            if (mReverse)
            {
                // -1 for both width and height means match parent, so the placeholder fills the
                // layout at the chosen offset.
                var layoutParams = new AbsoluteLayout.LayoutParams (-1, -1, dx, 0);
                mActivity.FindViewById(Resource.Id.slideout_placeholder).LayoutParameters = layoutParams;
            }
            else
            {
                var layoutParams = new AbsoluteLayout.LayoutParams (-1, -1, 0, 0);
                mActivity.FindViewById(Resource.Id.slideout_placeholder).LayoutParameters = layoutParams;
            }
            InitAnimations();
        }

        public void Open()
        {
            mCover.StartAnimation(mStartAnimation);
        }

        public void Close()
        {
            mCover.StartAnimation (mStopAnimation);
        }
           
        protected void InitAnimations()
        {
            int fullWidth = mActivity.WindowManager.DefaultDisplay.Width;
            // Non-reversed with sWidth 80 and a 480-pixel display: shift = 80 - 480 = -400, so the
            // cover opens 400 pixels to the right and leaves 80 visible; reversed gives +400 and
            // slides it left.
            int shift = ((!mReverse) ? 1 : -1) * (sWidth - fullWidth);

            mStartAnimation = new TranslateAnimation (
                Dimension.Absolute, 0,
                Dimension.Absolute, -shift,
                Dimension.Absolute, 0,
                Dimension.Absolute, 0);

            mStopAnimation = new TranslateAnimation (
                Dimension.Absolute, 0,
                Dimension.Absolute, shift,
                Dimension.Absolute, 0,
                Dimension.Absolute, 0);

            mStartAnimation.Duration = DURATION_MS;
            mStartAnimation.FillAfter = true;
            // FillAfter only keeps the picture in place, so the end handler moves the real layout
            // position to -shift; taps on the shown cover then land on the view and reach Close.
            mStartAnimation.AnimationEnd += (sender, e) =>
            {
                mCover.Animation = null;
                var layoutParams = new AbsoluteLayout.LayoutParams (-1, -1, -shift, 0);
                mCover.LayoutParameters = layoutParams;
            };

            mStopAnimation.Duration = DURATION_MS;
            mStopAnimation.FillAfter = true;
            // The stop animation starts from the moved layout position, so a translation of shift
            // brings the cover back to x = 0 before the activity finishes without a transition.
            mStopAnimation.AnimationEnd += (sender, e) =>
            {
                mActivity.Finish ();
                mActivity.OverridePendingTransition(0, 0);
            };
        }
    }
}
