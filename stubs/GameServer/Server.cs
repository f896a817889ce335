// Stands in for the game's server: an HTTP server on 127.0.0.1 only. Each request is a POST whose body
// is the query as JSON text, or (header "X-Encrypted: Default|Simple") the base64 text of that JSON
// encrypted with the game's Aes (see src/JSON.cs). Each answer is one JSON object:
// {"success":bool,"status":int,"error":{"message"}?,"timestamp":ms, <entities>...}. The session is a cookie set by register and login.
// A test starts it in-process: var s = new Server(Server.FreePort()); s.Start(); ... s.Users ...; s.Stop();
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>One request, as a route method sees it.</summary>
    public class Request
    {
        /// <summary>The URL path, e.g. "/base/user/login".</summary>
        public string Path;
        /// <summary>The part of Path before the route, e.g. "/base" (the client's BASE_URL path).</summary>
        public string Prefix;
        /// <summary>"http://host:port" as the client addressed it.</summary>
        public string Origin;
        /// <summary>The query (decrypted when it came encrypted); empty for a GET.</summary>
        public JObject Body;
        /// <summary>The logged-in user of the session cookie, or null.</summary>
        public Account User;
        public string Session;
        /// <summary>A session to set in the answer's cookie (login, register), or "" to clear it.</summary>
        public string NewSession;
    }

    /// <summary>What a route answers: a JSON object, or other bytes (the table asset).</summary>
    public class Reply
    {
        public int HttpStatus = 200;
        public string ContentType = "application/json; charset=utf-8";
        public byte[] Body;

        /// <summary>Each answer carries the server's time, "timestamp" (milliseconds since 1970, UTC), which the client's clock follows.</summary>
        public static Reply Json(JObject answer, int httpStatus = 200)
        {
            answer["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            return new Reply { HttpStatus = httpStatus, Body = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None)) };
        }
    }

    public partial class Server
    {
        public const int DefaultPort = 5080;
        const string SessionCookie = "session";

        readonly object gate = new object();
        readonly Dictionary<string, Func<Request, Reply>> routes = new Dictionary<string, Func<Request, Reply>>();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, int> sessions = new Dictionary<string, int>();
        HttpListener listener;
        Thread loop;
        int nextAccountId = 1;

        public int Port { get; private set; }
        /// <summary>"http://127.0.0.1:PORT", what the client's BASE_URL is set to.</summary>
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }
        public Tables Tables { get; private set; }
        public Entities Entities { get; private set; }
        /// <summary>What a new user's stored account begins with (--start FILE); null for the built-in start.</summary>
        public StartState StartState { get; set; }
        /// <summary>The challenge (EFC) season, UTC (--season FROM TO); by default this week's, from Monday 00:00.</summary>
        public DateTime SeasonStart { get; set; }
        public DateTime SeasonEnd { get; set; }

        /// <summary>dataDir defaults to the data folder beside the program.</summary>
        public Server(int port = DefaultPort, string dataDir = null)
        {
            Port = port;
            Tables = new Tables(dataDir ?? Path.Combine(AppContext.BaseDirectory, "data"));
            Entities = new Entities(this);
            DateTime today = DateTime.UtcNow.Date;
            SeasonStart = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            SeasonEnd = SeasonStart.AddDays(7);
            AddRoutes();
        }

        /// <summary>A free loopback port to start a server on.</summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Prefixes.Add("http://localhost:" + Port + "/");
            listener.Start();
            loop = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
            loop.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
            loop.Join(2000);
        }

        /// <summary>The stored users (a copy of the list; the objects are the live ones).</summary>
        public IReadOnlyList<Account> Users
        {
            get { lock (gate) { return accounts.Values.OrderBy(a => a.Id).ToList(); } }
        }

        /// <summary>The stored user of a key ("userType/username", or "userType/deviceId" for a guest), or null.</summary>
        public Account FindUser(string key)
        {
            lock (gate)
            {
                Account a;
                return accounts.TryGetValue(key, out a) ? a : null;
            }
        }

        // For routes and entities (the gate is held).
        public Account FindAccount(int id)
        {
            foreach (Account a in accounts.Values)
            {
                if (a.Id == id) return a;
            }
            return null;
        }

        public IEnumerable<Account> AllAccounts()
        {
            return accounts.Values;
        }

        public int AccountCount { get { return accounts.Count; } }

        void Route(string path, Func<Request, Reply> handler)
        {
            routes[path] = handler;
        }

        void Listen()
        {
            HttpListener l = listener;
            while (l.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = l.GetContext();
                }
                catch (Exception)
                {
                    break;
                }
                Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            Reply reply;
            Request req = null;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                string route = routes.Keys.Where(r => path.EndsWith(r, StringComparison.Ordinal)).OrderByDescending(r => r.Length).FirstOrDefault();
                if (route == null)
                {
                    reply = Reply.Json(Error(404, "no such route: " + path), 404);
                }
                else
                {
                    req = new Request { Path = path, Prefix = path.Substring(0, path.Length - route.Length), Origin = context.Request.Url.GetLeftPart(UriPartial.Authority) };
                    string error = ReadBody(context.Request, req);
                    if (error != null)
                    {
                        reply = Reply.Json(Error(400, error), 400);
                    }
                    else
                    {
                        lock (gate)
                        {
                            Cookie cookie = context.Request.Cookies[SessionCookie];
                            int id;
                            if (cookie != null && sessions.TryGetValue(cookie.Value, out id))
                            {
                                req.Session = cookie.Value;
                                req.User = FindAccount(id);
                                if (req.User != null) req.User.ChargeStars(DateTime.UtcNow);
                            }
                            reply = routes[route](req);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e);
                reply = Reply.Json(Error(500, e.Message), 500);
            }

            try
            {
                HttpListenerResponse response = context.Response;
                response.StatusCode = reply.HttpStatus;
                response.ContentType = reply.ContentType;
                if (req != null && req.NewSession != null)
                {
                    response.AppendHeader("Set-Cookie", req.NewSession.Length > 0
                        ? SessionCookie + "=" + req.NewSession + "; Path=/"
                        : SessionCookie + "=; Path=/; Max-Age=0");
                }
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        // Reads the query into req.Body; an error text when it is not one.
        static string ReadBody(HttpListenerRequest request, Request req)
        {
            string text;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                text = reader.ReadToEnd().Trim();
            }
            string encrypted = request.Headers["X-Encrypted"];
            if (!string.IsNullOrEmpty(encrypted) && text.Length > 0)
            {
                global::Aes.Type type;
                byte[] data;
                byte[] plain;
                try
                {
                    data = Convert.FromBase64String(text);
                }
                catch (FormatException)
                {
                    return "the encrypted body is not base64 text";
                }
                if (!Enum.TryParse(encrypted, out type) || !global::Aes.Decrypt(data, type, out plain)) return "the body does not decrypt with Aes " + encrypted;
                text = Encoding.UTF8.GetString(plain);
            }
            if (text.Length == 0)
            {
                req.Body = new JObject();
                return null;
            }
            try
            {
                req.Body = JObject.Parse(text);
                return null;
            }
            catch (JsonException)
            {
                return "the body is not a JSON object";
            }
        }

        /// <summary>A success answer holding the entities that the request's "entities" list asks for.</summary>
        public JObject Ok(Request req)
        {
            JObject answer = new JObject { ["success"] = true, ["status"] = 200 };
            if (req.User != null) Entities.AddTo(answer, req.User, req.Body["entities"]);
            return answer;
        }

        public static JObject Error(int status, string message)
        {
            return new JObject { ["success"] = false, ["status"] = status, ["error"] = new JObject { ["message"] = message } };
        }

        // A new session for a user (the gate is held).
        string OpenSession(Account a)
        {
            string token = Guid.NewGuid().ToString("N");
            sessions[token] = a.Id;
            return token;
        }
    }
}
