using System;
using Android.Host;

namespace BraveZa.Tests
{
	/// <summary>
	/// The device core with the real app, against the listings stand-in, as the device program
	/// runs it: Start then typed commands, each giving back what the device prints.
	/// </summary>
	public class Phone
	{
		readonly Device device = new Device();

		/// <summary>Starts on a fresh HOME unless keepHome; activity null is the launcher.</summary>
		public static Phone Start(string activity = null, bool keepHome = false)
		{
			if (!keepHome) Listings.FreshHome();
			Listings.Start();
			var p = new Phone();
			p.Output = p.device.Start(activity);
			return p;
		}

		public string Output { get; private set; }

		/// <summary>Runs the commands in turn and returns the printout of the last.</summary>
		public string Run(params string[] commands)
		{
			foreach (var c in commands) Output = device.Run(c);
			return Output;
		}

		public string Screen() { return Run("screen"); }
	}
}
