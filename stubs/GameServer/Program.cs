// The game server stand-in as a console program: `dotnet run --project stubs/GameServer -- 18080`
// serves the login, game and pay messages on http://127.0.0.1:<port>/ until stopped (Ctrl+C).
using System;
using System.Threading;

namespace GameServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
            var server = new Server { Log = Console.Out };
            server.Start(port);
            Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/ (login, game and pay)");
            var quit = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => quit.Set();
            quit.Wait();
            server.Stop();
            return 0;
        }
    }
}
