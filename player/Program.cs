// The start: `dotnet run --project player -- [--server URL] [--data DIR] [--prefs DIR] [--nick NAME]`, then typed commands on standard input.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new HostOptions();
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--server": options.Server = value; i++; break;
                    case "--data": options.Data = value; i++; break;
                    case "--prefs": options.Prefs = value; i++; break;
                    case "--nick": options.Nick = value; i++; break;
                    default:
                        Console.Error.WriteLine("usage: Player [--server URL] [--data DIR] [--prefs DIR] [--nick NAME]");
                        return 2;
                }
            }
            using Host host = Host.Start(options);
            string line;
            while (!host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string output = host.Execute(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            return 0;
        }
    }
}
