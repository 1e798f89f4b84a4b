// Stand-in for the product's CB server (the real server is not rebuilt).
// Command line: CBServer.exe [port] [dataFile]   (default port 8731, default data file: data.json next to the exe).
// Prints the address and runs until Enter or Ctrl+C; when stdin is closed it runs until killed.

using System;
using System.Globalization;
using System.Threading;

namespace CBServer
{
    public static class Program
    {
        public const int DefaultPort = 8731;

        public static int Main(string[] args)
        {
            int port = DefaultPort;
            if (args.Length > 0 && !int.TryParse(args[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out port))
            {
                Console.Error.WriteLine("Usage: CBServer.exe [port] [dataFile]");
                return 2;
            }
            string dataFile = args.Length > 1 ? args[1] : CBStore.DefaultDataFile;

            var server = new StandInServer(dataFile) { Log = Console.Out };
            server.Start(port);
            Console.WriteLine($"CB server stand-in listening on {server.BaseAddress} (data: {dataFile})");
            Console.WriteLine("Press Enter or Ctrl+C to stop.");

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };

            var stdin = new Thread(() =>
            {
                try
                {
                    // null: stdin is closed (e.g. started in the background) -> keep running until killed
                    if (Console.In.ReadLine() != null) stop.Set();
                }
                catch
                {
                    // no usable stdin: keep running
                }
            }) { IsBackground = true };
            stdin.Start();

            stop.WaitOne();
            server.Stop();
            Console.WriteLine("CB server stand-in stopped.");
            return 0;
        }
    }
}
