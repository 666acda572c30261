// Stand-in for the game's multiplayer server, as a console program: `dotnet run --project stubs/Server [port]`
// serves on http://127.0.0.1:<port> (default 8080, as src/Resources/RuntimePlayerSettings.json says)
// until standard input closes or a line "quit" is typed; with `[port] [file]` it keeps its players in that file.
using System;

namespace Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using (MultiplayerServer server = MultiplayerServer.Start(port, args.Length > 1 ? args[1] : null))
            {
                Console.WriteLine("[Server] multiplayer server stand-in on " + server.Url);
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                }
            }
        }
    }
}
