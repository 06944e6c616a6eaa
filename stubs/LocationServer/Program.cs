// Console start of the stand-in web server in LocationServer.cs: mono LocationServer.exe [port], default 8731.
using System;
using System.Threading;

namespace Stubs
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			LocationServer server = LocationServer.Start(args.Length > 0 ? int.Parse(args[0]) : 8731);
			Console.WriteLine("Location stand-in listening on " + server.Url + " (stop with Ctrl+C)");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
