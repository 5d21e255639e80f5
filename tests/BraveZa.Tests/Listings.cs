using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BraveZa.Tests
{
	/// <summary>
	/// The listings service stand-in, run from the test output on a free port for the whole run;
	/// BRAVEZA_API points the API at it.
	/// </summary>
	public static class Listings
	{
		static Process server;
		public static readonly int Port;

		static Listings()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			Port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			Environment.SetEnvironmentVariable("BRAVEZA_API", "http://127.0.0.1:" + Port + "/");
			AppDomain.CurrentDomain.ProcessExit += delegate { Stop(); };
			Start();
		}

		public static void Start()
		{
			if (server != null) return;
			var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "ListingsServer.dll") + " --port " + Port) { RedirectStandardOutput = true, UseShellExecute = false };
			server = Process.Start(psi);
			server.StandardOutput.ReadLine(); // "listening on ..."
		}

		public static void Stop()
		{
			if (server == null) return;
			server.Kill();
			server.WaitForExit();
			server = null;
		}

		/// <summary>A new empty HOME, so the database and preferences start afresh.</summary>
		public static string FreshHome()
		{
			Start();
			string home = Path.Combine(Path.GetTempPath(), "braveza-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(home);
			Environment.SetEnvironmentVariable("HOME", home);
			return home;
		}
	}
}
