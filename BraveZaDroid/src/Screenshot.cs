/*
 * Renders a view into a bitmap, choosing either a given view, the whole window of an activity, or
 * one view of an activity found by id.
 */
using Android.App;
using Android.Graphics;
using Android.Views;

namespace BraveZa.Droid
{
    public class Screenshot
    {
        private View rootView;

        public Screenshot(View root)
        {
            rootView = root;
        }

        public Screenshot(Activity activity)
        {
            // The root of the activity's content view is its whole window.
            rootView = activity.FindViewById(Android.Resource.Id.Content).RootView;
        }

        public Screenshot(Activity activity, int id)
        {
            this.rootView = activity.FindViewById(id);
        }

        /// <summary>
        /// Uses the view's current size, so the view must already be laid out; a width or height of
        /// 0 makes CreateBitmap fail.
        /// </summary>
        public Bitmap Snap()
        {
            var bitmap = Bitmap.CreateBitmap (rootView.Width, rootView.Height, Bitmap.Config.Argb8888);
            var canvas = new Canvas (bitmap);
            rootView.Draw (canvas);
            return bitmap; 
        }
    }
}
