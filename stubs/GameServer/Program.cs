// The game's server stand-in, run on its own: `dotnet run --project stubs/GameServer -- [--port N] [--data DIR] [--min-ver V] [--account PLAYERID:NICK]... [--nick NAME]`.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var settings = new ServerSettings();
            var accounts = new System.Collections.Generic.List<string[]>();
            int port = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--data": settings.DataFolder = args[i + 1]; break;
                    case "--min-ver": settings.MinVersion = args[i + 1]; break;
                    case "--max-ver": settings.MaxVersion = args[i + 1]; break;
                    case "--notice": settings.Notice = args[i + 1]; break;
                    case "--chat-port": settings.ChatPort = int.Parse(args[i + 1]); break;
                    case "--account": accounts.Add(args[i + 1].Split(':', 2)); break;
                    case "--nick": settings.RegisterNick = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            using Server server = Server.Start(settings, port);
            foreach (string[] a in accounts) server.State.CreateAccount(a[0], a.Length > 1 ? a[1] : a[0]);
            Console.WriteLine("Game server stand-in at " + server.Url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
