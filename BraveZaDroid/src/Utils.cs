/*
 * Small helpers: a wrapper that carries a .NET value as a Java object, an image button whose
 * height follows its width, and a conversion from DateTime to Java epoch milliseconds.
 */
using System;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Java.Net;
using Android.Locations;
using Android.OS;
using Android.App;
using Android.Widget;
using Android.Runtime;
using BraveZa.API;

using Newtonsoft.Json;
using System.Xml.Serialization;

namespace BraveZa.Droid
{
	/// <summary>
	/// Lets a managed value pass through APIs that accept only Java.Lang.Object; the value is read
	/// back through Value.
	/// </summary>
	public class JavaObjectHolder<T> : Java.Lang.Object
	{
		public readonly T Value;
		public JavaObjectHolder(T value) { Value = value; }
	}

	internal class ActionMenuImageButton : ImageButton
	{
		public ActionMenuImageButton(Android.Content.Context context, Android.Util.IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}

		public ActionMenuImageButton(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		/// <summary>
		/// Height is measured exactly at 90% of the offered width, so a 200 px width gives a 180 px
		/// height.
		/// </summary>
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int width = View.MeasureSpec.GetSize(widthMeasureSpec);
			base.OnMeasure(widthMeasureSpec,
				View.MeasureSpec.MakeMeasureSpec((int)(width * 0.9f), MeasureSpecMode.Exactly));
		}
	}

	public static class DateTimeExtensions
	{
		/// <summary>
		/// Subtracts 1970-01-01 without regard to DateTimeKind, so the result is epoch milliseconds
		/// only when from is UTC; the cast truncates any fraction.
		/// </summary>
		public static long ToJavaMilliseconds (this DateTime from)
		{
			return (long)(from - new DateTime (1970, 1, 1)).TotalMilliseconds;
		}
	}
}
