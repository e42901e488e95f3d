// The start (stand-in for the Unity player on the device; typed commands for its touch screen and display): `dotnet run --project player -- [--server URL] [--data DIR] [--prefs DIR] [--nick NAME] [--setting FIELD=VALUE]...`, then typed commands on standard input.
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
                    // A field of the in-process server stand-in's ServerSettings (e.g. FortuneEvent=true, NewbiePackDays=3).
                    case "--setting":
                    {
                        options.ServerSettings ??= new GameServer.ServerSettings();
                        string[] kv = (value ?? "").Split('=', 2);
                        System.Reflection.FieldInfo f = kv.Length == 2 ? typeof(GameServer.ServerSettings).GetField(kv[0]) : null;
                        if (f == null) { Console.Error.WriteLine("no server setting: " + value); return 2; }
                        // A list field (e.g. StartCharacters=1,2,3) takes comma-separated values; a list of lists
                        // (e.g. RegisterCharacters=2:20:5,4:20:5) comma-separated entries of colon-separated values.
                        f.SetValue(options.ServerSettings, f.FieldType == typeof(int[]) ? Array.ConvertAll(kv[1].Split(','), int.Parse)
                            : f.FieldType == typeof(int[][]) ? Array.ConvertAll(kv[1].Split(','), e => Array.ConvertAll(e.Split(':'), int.Parse))
                            : Convert.ChangeType(kv[1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                        i++;
                        break;
                    }
                    default:
                        Console.Error.WriteLine("usage: Player [--server URL] [--data DIR] [--prefs DIR] [--nick NAME] [--setting FIELD=VALUE]...");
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
