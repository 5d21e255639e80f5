/*
 * Base activity that registers itself as the API wrapper's current context on creation and asks
 * for a window without a title bar.
 */
using Android.App;
using Android.OS;
using Android.Widget;

namespace BraveZa.Droid
{
    public class ActivityBase : Activity
    {
        public ActivityBase()
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            BraveZa.API.APIWrapper.Instance.CurrentContext = this;
            
            // Android only accepts window feature requests before a content view is set, so
            // subclasses must call this OnCreate before SetContentView.
            RequestWindowFeature (Android.Views.WindowFeatures.NoTitle);
        }
    }
}
