using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BraveZa.API;

namespace BraveZa.Droid
{
	/// <summary>
	/// A page that has a standard title, and then a list below.
	/// </summary>
	public class TitleTemplate : Activity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			//Set the static Current Context.
			APIWrapper.Instance.CurrentContext = this;

			// Create your application here
			
			Window.RequestFeature(WindowFeatures.NoTitle); 
			SetContentView(Resource.Layout.Template_Title);
			
			// Subclasses fill the container by overriding SetContent.
			SetContent(this.FindViewById<LinearLayout>(Resource.Id.content_container));
		}
		
		/// <summary>
		/// Sets the main content of this view.
		/// </summary>
		/// <param name='container'>The container.</param>
		public virtual void SetContent(LinearLayout container)
		{
			
		}
	}
}
