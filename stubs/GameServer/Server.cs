// The game's server stand-in: an HTTP server on 127.0.0.1 (a free port) serving the CDN files and the game API from in-memory state.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
    // What a test or the host may change, also while the server runs (each answer reads it afresh).
    public sealed partial class ServerSettings
    {
        // The server list's version window: a game below MinVersion must update, below MaxVersion may.
        public string MinVersion = "1.0.0";
        public string MaxVersion = "1.0.0";
        // A maintenance notice: while set, only the player ids in SuperUsers get past the title.
        public string Notice = string.Empty;
        public string[] SuperUsers = new string[0];
        public string Zone = "real";
        // The chat server stand-in's port on 127.0.0.1, as the server list names it.
        public int ChatPort;
        // The folder whose text tables the patch publishes (the "text" bundle).
        public string DataFolder = "data";

        // When set, a player's first login without a nickname creates the account with this one (numbered if taken)
        // instead of answering "login-input-nick" (which sends a new player to the tutorial battle first).
        public string RegisterNick;

        // A new account.
        public int StartCoin = 3000;
        public int StartCash = 30;
        public int StartLife = 5;
        public int MaxLife = 5;
        public int LifeCooltime = 600;
        public int[] StartCharacters = { 1 };
        public int MaxCharacters = 50;
        public int MaxItems = 50;
    }

    // One request: its path under the API, the query and form values, and the signed-in user (from "sid").
    public sealed class Request
    {
        public string Path;
        public NameValueCollection Query;
        public NameValueCollection Form;
        public Account User;

        public string this[string name] => Query[name] ?? Form?[name];
    }

    // An answer: JSON (a dictionary or any object) or bytes with a content type.
    public sealed class Answer
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public byte[] Body;
        public Dictionary<string, string> Headers = new Dictionary<string, string>();

        public static Answer Json(object value) =>
            new Answer { Body = JsonSerializer.SerializeToUtf8Bytes(value) };

        // An error answer, as the game's WWWUtil tells them: a non-zero "err" and the "reason" its handlers switch on.
        public static Answer Error(string reason) =>
            Json(new Dictionary<string, object> { ["err"] = 1, ["reason"] = reason });

        public static Answer NotFound(string what) =>
            new Answer { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("404 not found: " + what) };
    }

    public sealed class Server : IDisposable
    {
        public ServerSettings Settings { get; }
        public GameState State { get; }
        // "http://127.0.0.1:PORT/": the CDN's base address (the game's PatchSystem.base_url).
        public string Url { get; }
        // The game API's address (the server list's websvr).
        public string ApiUrl => Url + "game/";
        public Cdn Cdn { get; }
        public GameApi Api { get; }
        // The chat server stand-in (its first server on Settings.ChatPort).
        public ChatServer Chat { get; }

        private readonly HttpListener listener_;
        private readonly Thread thread_;

        private Server(ServerSettings settings, HttpListener listener, string url)
        {
            Settings = settings;
            State = new GameState(settings);
            listener_ = listener;
            Url = url;
            Chat = new ChatServer(this);
            Cdn = new Cdn(this);
            Api = new GameApi(this);
            thread_ = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread_.Start();
        }

        // Starts on a free loopback port (or the given one).
        public static Server Start(ServerSettings settings = null, int port = 0)
        {
            settings ??= new ServerSettings();
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                string url = "http://127.0.0.1:" + p + "/";
                var listener = new HttpListener();
                listener.Prefixes.Add(url);
                try
                {
                    listener.Start();
                    return new Server(settings, listener, url);
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5)
                {
                    listener.Close();
                }
            }
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            try { listener_.Stop(); listener_.Close(); } catch (ObjectDisposedException) { }
            Chat.Dispose();
        }

        private void Loop()
        {
            while (listener_.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener_.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            try
            {
                Answer answer;
                try { answer = Route(ctx.Request); }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[GameServer] " + ctx.Request.Url + ": " + e);
                    answer = new Answer { Status = 500, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes(e.Message) };
                }
                Send(ctx, answer);
            }
            catch (Exception) { }
            finally { try { ctx.Response.Close(); } catch (Exception) { } }
        }

        private Answer Route(HttpListenerRequest req)
        {
            string path = Uri.UnescapeDataString(req.Url.AbsolutePath).TrimStart('/');
            NameValueCollection query = HttpUtility.ParseQueryString(req.Url.Query);
            if (path.StartsWith("game/", StringComparison.Ordinal))
            {
                var r = new Request { Path = path.Substring(5), Query = query, Form = ReadForm(req) };
                return Api.Handle(r);
            }
            return Cdn.Handle(path, req.Headers["Range"]);
        }

        private static NameValueCollection ReadForm(HttpListenerRequest req)
        {
            if (!req.HasEntityBody) return new NameValueCollection();
            string body;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            return HttpUtility.ParseQueryString(body);
        }

        private static void Send(HttpListenerContext ctx, Answer answer)
        {
            HttpListenerResponse res = ctx.Response;
            res.StatusCode = answer.Status;
            res.ContentType = answer.ContentType;
            res.KeepAlive = false;
            foreach (var h in answer.Headers) res.Headers[h.Key] = h.Value;
            byte[] body = answer.Body ?? new byte[0];
            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
        }
    }
}
