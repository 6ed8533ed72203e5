// The game server stand-in as a console program: `dotnet run --project stubs/GameServer -- 18080`
// serves the login, game and pay messages on http://127.0.0.1:<port>/ until stopped (Ctrl+C or
// `quit`), and reads the operator's lines on stdin: `mail ACCOUNT_ID GOLD TREASURE`, `clock MINUTES`.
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
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    int gold, treasure, minutes;
                    if (w.Length == 4 && w[0] == "mail" && int.TryParse(w[2], out gold) && int.TryParse(w[3], out treasure))
                        Console.WriteLine(server.AddMail(w[1], gold, treasure) ? "ok" : "unknown account " + w[1]);
                    else if (w.Length == 2 && w[0] == "clock" && int.TryParse(w[1], out minutes))
                    {
                        // The server's clock moves on by that many minutes (the time a cooldown counts).
                        Func<long> was = server.Now;
                        server.Now = () => was() + minutes * 60000L;
                        Console.WriteLine("ok");
                    }
                    else Console.WriteLine("usage: mail ACCOUNT_ID GOLD TREASURE | clock MINUTES | quit");
                }
                if (line != null) quit.Set();   // `quit`; at the end of stdin it serves on until Ctrl+C
            }) { IsBackground = true }.Start();
            quit.Wait();
            server.Stop();
            return 0;
        }
    }
}
