// Stand-in for the game's multiplayer server (the REST service behind "leaderboardServer"): players,
// login sessions, the day identifier and daily level, opponents, ghosts, league leaderboards, ratings
// and rewards, kept in memory and, when started with a data file, saved there and loaded at the next
// start. When the day changes it keeps each league's top three and every player's rank of the day
// before. Answers the endpoints the game's requests call, in their JSON shapes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace Server
{
    public class MultiplayerServer : IDisposable
    {
        public const string LoginTokenHeader = "Login-Token";

        // League ids as the game sends them (LeagueType): None -1, Bronze 0, Silver 1, Gold 2.
        public const int None = -1, Bronze = 0, Silver = 1, Gold = 2;

        /// <summary>Lowest rating of each league (Bronze, Silver, Gold).</summary>
        private static readonly int[] LeagueMinRating = { 0, 1200, 1600 };
        private const int RatingK = 32;

        private class Player
        {
            public int Id;
            public string Name;
            public int League = None;
            public int Rating;
            public int MatchCount;
            public int CostumeId;
            public string GhostData;
            public string RewardCollectedDay;
            /// <summary>The rank of the day before (from 0, as the entries give it); null when unranked then.</summary>
            public int? PreviousRank;
        }

        private class Winner
        {
            public int PlayerId { get; set; }
            public string Name { get; set; }
            public int League { get; set; }
            public int Rank { get; set; }
        }

        /// <summary>What the data file holds.</summary>
        private class State
        {
            public string Day { get; set; }
            public List<Player> Players { get; set; }
            public Dictionary<int, List<Winner>> Winners { get; set; }
        }

        /// <summary>The requests after which the data file is saved.</summary>
        private static readonly HashSet<string> Changes = new HashSet<string>
        {
            "/api/Player/CreatePlayer", "/api/Leaderboard/UploadPlacementMatchResults", "/api/Leaderboard/UploadMatchResult", "/api/Rewards/CollectReward",
        };
        private static readonly JsonSerializerOptions FileOptions = new JsonSerializerOptions { IncludeFields = true };

        private readonly object gate = new object();
        private readonly Dictionary<int, Player> players = new Dictionary<int, Player>();
        private readonly Dictionary<string, int> sessions = new Dictionary<string, int>();
        private Dictionary<int, List<Winner>> winners = new Dictionary<int, List<Winner>>();
        private string day;
        private string dataFile;
        private readonly HttpListener listener = new HttpListener();
        private readonly Random random = new Random();
        private Thread thread;
        private int nextId = 1;

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }

        /// <summary>The client version the server asks for; null accepts every version.</summary>
        public string RequiredVersion { get; set; }

        /// <summary>Trickset ids of the daily level (the multiplayer trickset in the game's Resources), and the world it is played in.</summary>
        public List<string> DailyTricksets { get; set; } = new List<string> { "MultiplayerTrickset1" };
        public int DailyWorldId { get; set; } = 1;

        /// <summary>How many requests reached each path (e.g. "/api/Leaderboard/GetLeaderboard").</summary>
        public Dictionary<string, int> Calls { get; } = new Dictionary<string, int>();

        /// <summary>Starts listening on 127.0.0.1; port 0 takes a free port. With a data file, the players
        /// saved there are loaded, and what changes is saved there.</summary>
        public static MultiplayerServer Start(int port = 0, string dataFile = null)
        {
            var server = new MultiplayerServer { dataFile = dataFile };
            if (dataFile != null && File.Exists(dataFile)) server.Load();
            server.Port = port != 0 ? port : FreePort();
            server.listener.Prefixes.Add(server.Url + "/");
            server.listener.Start();
            server.thread = new Thread(server.Serve) { IsBackground = true, Name = "MultiplayerServer" };
            server.thread.Start();
            return server;
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }

        private void Load()
        {
            State state = JsonSerializer.Deserialize<State>(File.ReadAllText(dataFile), FileOptions);
            day = state.Day;
            foreach (Player player in state.Players ?? new List<Player>()) players[player.Id] = player;
            winners = state.Winners ?? winners;
            nextId = players.Count == 0 ? 1 : players.Keys.Max() + 1;
        }

        private void Save()
        {
            if (dataFile == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dataFile)));
            File.WriteAllText(dataFile, JsonSerializer.Serialize(new State { Day = day, Players = players.Values.ToList(), Winners = winners }, FileOptions));
        }

        /// <summary>
        /// On the first request of a new day the leagues of the day before end: each keeps its top three
        /// as the previous winners, and each player the rank they had.
        /// </summary>
        private void StartDay()
        {
            if (day == DayIdentifier) return;
            if (day != null)
            {
                foreach (Player player in players.Values) player.PreviousRank = player.League == None ? (int?)null : Rank(player);
                winners = new[] { Bronze, Silver, Gold }.ToDictionary(league => league, league => Ranked(league).Take(3)
                    .Select((p, i) => new Winner { PlayerId = p.Id, Name = p.Name, League = league, Rank = i + 1 }).ToList());
            }
            day = DayIdentifier;
            Save();
        }

        public int CallCount(string path)
        {
            lock (gate) { int n; return Calls.TryGetValue(path, out n) ? n : 0; }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status = 200;
            object answer;
            // "http://host/" + "/api/..." gives a doubled slash: the path is read without it.
            string path = "/" + context.Request.Url.AbsolutePath.Trim('/');
            while (path.Contains("//")) path = path.Replace("//", "/");
            try
            {
                JsonObject body = ReadBody(context.Request);
                lock (gate)
                {
                    int n;
                    Calls[path] = Calls.TryGetValue(path, out n) ? n + 1 : 1;
                    StartDay();
                    answer = Answer(path, body, context.Request.Headers[LoginTokenHeader], out status);
                    if (status == 200 && Changes.Contains(path)) Save();
                }
            }
            catch (Exception e)
            {
                status = 400;
                answer = new { Message = e.Message };
            }
            byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
            Console.WriteLine("[Server] " + context.Request.HttpMethod + " " + path + " -> " + status);
        }

        private static JsonObject ReadBody(HttpListenerRequest request)
        {
            if (!request.HasEntityBody) return new JsonObject();
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                string text = reader.ReadToEnd();
                return string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text).AsObject();
            }
        }

        private object Answer(string path, JsonObject body, string token, out int status)
        {
            status = 200;
            if (path.StartsWith("/api/SeverConfiguration/"))
            {
                string version = path.Substring("/api/SeverConfiguration/".Length);
                return new { Valid = RequiredVersion == null || RequiredVersion == version, RequiredVersion = RequiredVersion ?? version };
            }
            switch (path)
            {
                case "/api/Player/CreatePlayer":
                {
                    var player = new Player { Id = nextId++, Name = (string)body["Name"] ?? "Guest", Rating = 1000, CostumeId = 1 }; // the outfit every player starts in, until a match uploads the worn one
                    players[player.Id] = player;
                    return new { Id = player.Id, Name = player.Name };
                }
                case "/api/Login/LoginPlayer":
                {
                    Player player;
                    if (!players.TryGetValue(Int(body, "id"), out player)) { status = 404; return new { Message = "No such player" }; }
                    string newToken = Guid.NewGuid().ToString("N");
                    sessions[newToken] = player.Id;
                    return new { LoginToken = newToken, DayIdentifier = DayIdentifier, Player = Model(player) };
                }
            }

            // Every other endpoint needs the token of a login.
            int playerId;
            if (token == null || !sessions.TryGetValue(token, out playerId)) { status = 401; return new { Message = "Not logged in" }; }
            Player me = players[playerId];

            switch (path)
            {
                case "/api/Player/Get":
                {
                    Player player;
                    if (!players.TryGetValue(Int(body, "id"), out player)) { status = 404; return new { Message = "No such player" }; }
                    return new { Player = Model(player) };
                }
                case "/api/DailyChallenge/GetDayIdentifier":
                    return new { Time = DayEnd.Ticks, DayIdentifier = DayIdentifier };
                case "/api/DailyChallenge/GetDailyChallengeLevel":
                    return new { Level = DailyTricksets, WorldId = DailyWorldId, IsRegularShow = false };
                case "/api/DailyChallenge/GetLeagueRatings":
                    return new
                    {
                        BronzeRatings = new { min = LeagueMinRating[Bronze], max = LeagueMinRating[Silver] - 1 },
                        SilverRatings = new { min = LeagueMinRating[Silver], max = LeagueMinRating[Gold] - 1 },
                        GoldRatings = new { min = LeagueMinRating[Gold], max = int.MaxValue },
                    };
                case "/api/DailyChallenge/GetGhostData":
                {
                    Player player;
                    if (!players.TryGetValue(Int(body, "id"), out player) || player.GhostData == null) { status = 404; return new { Message = "No ghost" }; }
                    return new { Id = player.Id, GhostData = player.GhostData };
                }
                case "/api/DailyChallenge/GetRandomOpponent":
                {
                    // Another player of the same league who has played (has a ghost); the nearest
                    // rating first among a few random ones.
                    var candidates = players.Values.Where(p => p.Id != me.Id && p.GhostData != null && p.League == me.League).ToList();
                    if (candidates.Count == 0) { status = 404; return new { Message = "No opponent found" }; }
                    Player opponent = candidates.OrderBy(p => random.Next()).Take(5).OrderBy(p => Math.Abs(p.Rating - me.Rating)).First();
                    return new { OpponentEntry = Entry(opponent), GhostData = opponent.GhostData };
                }
                case "/api/Leaderboard/GetLeaderboard":
                {
                    int league = Int(body, "LeagueId");
                    int start = Math.Max(0, Int(body, "StartRange")), end = Int(body, "EndRange");
                    var entries = Ranked(league).Skip(start).Take(Math.Max(0, end - start + 1)).Select(Entry).ToList();
                    return new { League = league, Entries = entries };
                }
                case "/api/Leaderboard/GetLeaderboardEntry":
                {
                    Player player;
                    if (!players.TryGetValue(Int(body, "PlayerId"), out player)) { status = 404; return new { Message = "No such player" }; }
                    return new { Entry = Entry(player) };
                }
                case "/api/Leaderboard/GetPreviousWinners":
                {
                    // The top three of the league's day before (none before the first day change).
                    List<Winner> top;
                    int league = Int(body, "LeagueId");
                    return new { League = league, Winners = winners.TryGetValue(league, out top) ? top : new List<Winner>() };
                }
                case "/api/Leaderboard/UploadPlacementMatchResults":
                {
                    // The placement score sets the first rating (1000 + score / 20), which gives the league:
                    // 8000 points make 1400 (Silver), 16000 make 1800 (Gold).
                    me.Rating = 1000 + Math.Max(0, Int(body, "Score")) / 20;
                    me.League = LeagueOf(me.Rating);
                    return new { League = me.League };
                }
                case "/api/Leaderboard/UploadMatchResult":
                    return UploadMatchResult(me, body, out status);
                case "/api/Rewards/GetLeagueRewards":
                {
                    int league = Int(body, "id");
                    return new { League = league, Rewards = Rewards(league) };
                }
                case "/api/Rewards/CollectReward":
                {
                    // Once a day, the reward of the player's rank in their league on the day that ended (none on the day of placement).
                    if (me.League == None || me.PreviousRank == null || me.RewardCollectedDay == DayIdentifier) { status = 404; return new { Message = "No reward to collect" }; }
                    me.RewardCollectedDay = DayIdentifier;
                    int rank = me.PreviousRank.Value + 1;
                    var reward = Rewards(me.League).First(r => rank >= r.MinRank && (r.MaxRank == null || rank <= r.MaxRank));
                    return new { PlayerRank = rank, Reward = reward };
                }
            }
            status = 404;
            return new { Message = "Unknown endpoint " + path };
        }

        /// <summary>
        /// Elo: the rating moves by K * (score - expected), score 1 for a win, 0.5 for a draw, 0 for a
        /// loss; an unknown opponent counts as one of the same rating. The league follows the rating.
        /// </summary>
        private object UploadMatchResult(Player me, JsonObject body, out int status)
        {
            status = 200;
            if ((string)body["DayIdentifier"] != DayIdentifier) { status = 409; return new { Message = "Day is over" }; }
            JsonObject result = JsonNode.Parse((string)body["Result"]).AsObject();
            if (Int(result, "PlayerId") != me.Id) { status = 403; return new { Message = "Not your result" }; }
            Player opponent;
            players.TryGetValue(Int(result, "OpponentId"), out opponent);
            int outcome = Int(result, "Result");   // MatchResult: Win 0, Draw 1, Fail 2
            double score = outcome == 0 ? 1 : outcome == 1 ? 0.5 : 0;
            int opponentRating = opponent != null ? opponent.Rating : me.Rating;
            double expected = 1.0 / (1.0 + Math.Pow(10, (opponentRating - me.Rating) / 400.0));
            int change = (int)Math.Round(RatingK * (score - expected));

            me.Rating = Math.Max(0, me.Rating + change);
            if (me.League != None) me.League = LeagueOf(me.Rating);
            me.MatchCount++;
            me.CostumeId = Int(result, "CostumeId");
            if (result["GhostData"] != null) me.GhostData = (string)result["GhostData"];
            return new { RatingChange = change, PlayerEntry = Entry(me) };
        }

        private class Reward
        {
            public int League { get; set; }
            public int MinRank { get; set; }
            public int? MaxRank { get; set; }
            public int CoinReward { get; set; }
            public int? CostumeRewardId { get; set; }
        }

        /// <summary>Coins by rank (1 is first), the higher leagues paying more.</summary>
        private static List<Reward> Rewards(int league)
        {
            int factor = Math.Max(1, league + 1);
            return new List<Reward>
            {
                new Reward { League = league, MinRank = 1, MaxRank = 1, CoinReward = 500 * factor },
                new Reward { League = league, MinRank = 2, MaxRank = 2, CoinReward = 300 * factor },
                new Reward { League = league, MinRank = 3, MaxRank = 3, CoinReward = 200 * factor },
                new Reward { League = league, MinRank = 4, MaxRank = 10, CoinReward = 100 * factor },
                new Reward { League = league, MinRank = 11, MaxRank = null, CoinReward = 50 * factor },
            };
        }

        private static int LeagueOf(int rating)
        {
            return rating >= LeagueMinRating[Gold] ? Gold : rating >= LeagueMinRating[Silver] ? Silver : Bronze;
        }

        private List<Player> Ranked(int league)
        {
            return players.Values.Where(p => p.League == league).OrderByDescending(p => p.Rating).ThenBy(p => p.Id).ToList();
        }

        /// <summary>The place in the league from 0, as the entries give it (the game shows it plus one).</summary>
        private int Rank(Player player)
        {
            return Ranked(player.League).FindIndex(p => p.Id == player.Id);
        }

        private object Entry(Player p)
        {
            int rank = Rank(p);
            return new { PlayerId = p.Id, Rank = rank, PreviousRank = p.PreviousRank ?? rank, League = p.League, Username = p.Name, CostumeId = p.CostumeId, MatchCount = p.MatchCount, Rating = p.Rating };
        }

        private static object Model(Player p)
        {
            return new { ID = p.Id, Name = p.Name, League = p.League };
        }

        private static int Int(JsonObject body, string key)
        {
            JsonNode node = body[key];
            if (node == null) return 0;
            return node.GetValueKind() == JsonValueKind.String ? int.Parse((string)node) : (int)node;
        }

        /// <summary>The day is the UTC date; it ends at the next UTC midnight.</summary>
        private static string DayIdentifier { get { return DateTime.UtcNow.ToString("yyyy-MM-dd"); } }
        private static DateTime DayEnd { get { return DateTime.UtcNow.Date.AddDays(1); } }
    }
}
