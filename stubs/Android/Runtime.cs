// Stand-in for the small Android namespaces the app touches: Android.Runtime, Android.OS, Android.Util, Android.Net and Android.Resource.
using System;

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		public static void UpdateIdValues() { }
	}
}

namespace Android.OS
{
	public class Bundle : Java.Lang.Object { }

	public enum BuildVersionCodes { JellyBean = 16 }

	public static class Build
	{
		public static class VERSION
		{
			public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.JellyBean; } }
		}
	}
}

namespace Android.Util
{
	public interface IAttributeSet
	{
		string GetAttributeValue(string namespaceUri, string name);
	}

	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

	public class DisplayMetrics : Java.Lang.Object
	{
		/// <summary>
		/// Density and width are fixed at 1.5 and 480 px, whatever the screen.
		/// </summary>
		public float Density { get { return 1.5f; } }
		public int WidthPixels { get { return 480; } }
	}

	public static class TypedValue
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			// Sp is scaled by Density here, while Android scales it by ScaledDensity, which
			// follows the user's font size.
			return unit == ComplexUnitType.Px ? value : value * metrics.Density;
		}
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string text;
		Uri(string text) { this.text = text; }
		public static Uri Parse(string uriString) { return new Uri(uriString); }
		public override string ToString() { return text; }
	}
}

namespace Android
{
	public sealed class Resource
	{
		public sealed class Style
		{
			public const int ThemeTranslucentNoTitleBar = 16973914;
		}

		public sealed class Id
		{
			public const int Content = 16908290;
		}
	}
}
