// Stand-in for the game's HTTP server: answers the POST forms that Sync and TestPay send (a STATUS
// field and its values) in the formats that they parse, keeps its players in memory and prints each
// one-time code as if it were texted. It listens on a loopback address only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

public class GameServer
{
    class Player
    {
        public string Phone, Name = "", LastName = "", Inviter;
        public int MaxScore, Coin, Invites, Pay, LoginCount;
    }

    public int Version = 1;
    public bool Maintenance;
    public string UpdateUrl = "https://update.example/game";
    public int TournamentState = 1;
    public string TournamentText = "برای شرکت در مسابقات وارد شوید";
    public DateTime TournamentStart = DateTime.Today.AddDays(3), TournamentEnd = DateTime.Today.AddDays(10);
    public Func<DateTime> Now = () => DateTime.Now;
    public Action<string> Print = Console.WriteLine;
    public string Url { get; private set; }

    readonly Dictionary<string, Player> _players = new Dictionary<string, Player>();
    readonly HttpListener _listener = new HttpListener();
    readonly Random _random = new Random();

    /// <summary>Starts listening on 127.0.0.1 at the port, or at a free one for 0.</summary>
    public static GameServer Start(int port = 0)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        var server = new GameServer { Url = $"http://127.0.0.1:{port}/" };
        server._listener.Prefixes.Add(server.Url);
        server._listener.Start();
        server._listener.BeginGetContext(server._serve, null);
        return server;
    }

    public void Stop() => _listener.Close();

    void _serve(IAsyncResult result)
    {
        HttpListenerContext context;
        try { context = _listener.EndGetContext(result); }
        catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException) { return; }
        _listener.BeginGetContext(_serve, null);
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        string answer;
        lock (_players) answer = Answer(HttpUtility.ParseQueryString(body));
        var bytes = Encoding.UTF8.GetBytes(answer);
        context.Response.ContentType = "text/plain; charset=utf-8";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    Player _player(string phone) => phone != null && _players.TryGetValue(phone, out var p) ? p : null;
    int _int(string value) => int.TryParse(value, out var i) ? i : 0;

    string _board(Func<Player, int> by)
    {
        var ranked = _players.Values.OrderByDescending(by).ToList();
        return string.Concat(ranked.Select(p => p.Phone + "^")) + "|" + string.Concat(ranked.Select(p => "$" + p.Name + " " + p.LastName));
    }

    public string Answer(NameValueCollection form)
    {
        var now = Now();
        var player = _player(form["phone"]);
        switch (form["STATUS"])
        {
            case "get_game_status":
                return $"{Version}^{(Maintenance ? 1 : 0)}^^{UpdateUrl}";
            case "check":
                string phone = form["phone"] ?? "";
                if (phone.Length != 11 || !phone.All(char.IsDigit)) return "-1%";
                string code = _random.Next(10000, 100000).ToString();
                Print($"sms to {phone}: {code}");
                return (player != null ? "1%" : "0%") + code;
            case "get_name":
                return player?.Name ?? "";
            case "r":
                if (string.IsNullOrEmpty(form["phone"]) || string.IsNullOrEmpty(form["name"]) || string.IsNullOrEmpty(form["lastname"])) return "0";
                player ??= _players[form["phone"]] = new Player { Phone = form["phone"] };
                player.Name = form["name"];
                player.LastName = form["lastname"];
                return "1";
            case "get_data":
                return player == null ? "-1" : $"0^{player.MaxScore}^{player.Coin}^{player.Invites}^{player.Pay}^{player.LoginCount}^{player.Phone}";
            case "send_data":
                if (player == null) return "0";
                player.MaxScore = _int(form["score"]);
                player.Coin = _int(form["coin"]);
                return "1";
            case "send_login_count":
                if (player == null) return "0";
                player.LoginCount = _int(form["login_count"]);
                return "1";
            case "send_coin":
                if (player == null) return "0";
                player.Coin = _int(form["coin"]);
                return "1";
            case "leader_board_score":
                return _board(p => p.MaxScore);
            case "leader_board_invite":
                return _board(p => p.Invites);
            case "net_time":
                return $"{now.Month}%{now.Day}%{now.Hour}%{now.Minute}";
            case "start_gift":
                return $"{TournamentStart.Month}%{TournamentStart.Day}";
            case "end_gift":
                return $"{TournamentEnd.Month}%{TournamentEnd.Day}";
            case "tournament":
                return $"{TournamentState}^{TournamentText}^{_players.Count}";
            case "get_hour":
                return now.Hour.ToString();
            case "get_day":
                return $"{now.Month}%{now.Day}";
            case "get_day_to_start":
                return Math.Clamp((int)(TournamentStart.Date - now.Date).TotalDays, 0, 255).ToString();
            case "invite":
                var inviter = _player(form["person"]);
                if (player == null) return "-4";
                if (form["person"] == player.Phone) return "-2";
                if (player.Inviter != null) return "1";
                if (inviter == null) return "2";
                if (inviter.Pay == 0) return "-3";
                player.Inviter = inviter.Phone;
                inviter.Invites++;
                return "0";
            case "send_pay":
                if (player == null) return "0";
                player.Pay = 1;
                return "1";
            default:
                return "";
        }
    }
}
