// The analytics service cannot be had here, so GAHelper writes each tracked view's name to the console log.
using System;

namespace BraveZa.Droid
{
	/// <summary>
	/// Screen-view tracking, one shared instance.
	/// </summary>
	public class GAHelper
	{
		public static readonly GAHelper Instance = new GAHelper();

		GAHelper()
		{
		}

		public void TrackView(string name)
		{
			Console.WriteLine("GA view: " + name);
		}
	}
}
