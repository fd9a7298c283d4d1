// Server stand-in: the console entry; port from the first argument, else GAME_SERVER_PORT, else 8088.
public static class Program
{
	public static void Main(string[] args)
	{
		int port = 8088;
		string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		if (!string.IsNullOrEmpty(setting))
			port = int.Parse(setting);
		ServerHost host = ServerStandIn.Start(port);
		Console.WriteLine("Server stand-in on " + host.Url);
		ManualResetEventSlim stop = new ManualResetEventSlim();
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
		AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
		stop.Wait();
		ServerStandIn.Stop();
	}
}
