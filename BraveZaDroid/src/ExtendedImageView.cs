using System;
using System.Net.Http;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace BraveZa.Droid
{
	/// <summary>
	/// An ImageView that loads its picture from a url: the bytes are fetched off the UI thread and
	/// shown on it. On failure the view keeps what it showed, such as a placeholder.
	/// </summary>
	public class ExtendedImageView : ImageView
	{
		static readonly HttpClient http = new HttpClient();

		/// <summary>
		/// The url asked for last; an earlier load that finishes later is dropped, so a recycled
		/// list row does not show the previous item's picture.
		/// </summary>
		string url;

		public ExtendedImageView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public void SetImageBitmap(string url, Activity activity)
		{
			Load(url, activity, false);
		}

		/// <summary>
		/// Shows the picture as wide as the screen, with its height kept in proportion.
		/// </summary>
		public void SetImageBitmapToFitScreenWidth(string url, Activity activity)
		{
			Load(url, activity, true);
		}

		void Load(string url, Activity activity, bool fitScreenWidth)
		{
			this.url = url;

			Task.Run(async () =>
			{
				try
				{
					byte[] data = await http.GetByteArrayAsync(url);
					Bitmap bitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length);
					if (bitmap == null)
						return;

					activity.RunOnUiThread(() =>
					{
						if (this.url != url)
							return;

						if (fitScreenWidth && bitmap.Width > 0)
						{
							int width = activity.Resources.DisplayMetrics.WidthPixels;
							LayoutParameters = new ViewGroup.LayoutParams(width, width * bitmap.Height / bitmap.Width);
						}
						SetImageBitmap(bitmap);
					});
				}
				catch (Exception e)
				{
					Console.WriteLine("ExtendedImageView: " + url + ": " + e.Message);
				}
			});
		}
	}
}
