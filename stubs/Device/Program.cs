// The phone: starts the app on the device core in stubs/Android and feeds it the commands typed on standard input.
using System;
using Android.Host;

namespace Device
{
	static class Program
	{
		static void Main(string[] args)
		{
			// The app's own log goes to standard error, so standard output holds only what the device prints.
			var output = Console.Out;
			Console.SetOut(Console.Error);
			var device = new Android.Host.Device();
			output.Write(device.Start(args.Length > 0 ? args[0] : null));
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				output.Write(device.Run(line));
				output.Flush();
				if (line.Trim() == "quit") break;
			}
		}
	}
}
