// Stand-in for the game's server (absent here): a small HTTP server on 127.0.0.1 answering the requests of
// ServerService at ObriTroDomain's paths, with its state in memory, seeded from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

/// <summary>
/// Every reply is the envelope HttpResponse reads: {"status_no", "status_message", "time", "data", "config_data"}.
/// Who asks is the player_key of the body (ObriTroUtilities.GetPostData); /login gives a new one and
/// /account/login binds the asking key to that user.
/// </summary>
public class GameServer
{
    const int Page = 10, Day = 86400;
    const int BAD_PARAMETER = 10, BAD_INPUT = 11, INVALID_GAME_USER = 100, USER_PASSWORD_MISMATCH = 510,
        USERNAME_ALREADY_EXISTS = 511, ALREADY_LIKED_POST = 512;
    static readonly JsonSerializerOptions s_json = new() { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip,
        Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    class User { public int uid, credits; public string username, email, password, avatar = ""; public List<int> traits = new(), tasks = new(); public long searched; }
    class Rank { public int min; public string title; }
    class Forum { public int fid; public string name; }
    class Topic { public int tid, fid, authorid, views; public bool pinned; public string subject; }
    class Post { public int pid, tid, authorid; public long dateline; public string message; public List<Attach> attachments = new(); public List<int> likes = new(); }
    class Attach { public int aid; public string file; }
    class Comment { public int cid, uid, authorid; public long dateline; public string message, quote = ""; }
    class Mood { public int doid, uid; public long dateline; public string message; }
    class Video { public int vid, tid; public string subject, video, image; }
    class Fav { public int favid, uid, tid; }
    class Seed
    {
        public List<User> users; public List<Rank> ranks; public List<Forum> forums; public List<Topic> threads; public List<Post> posts;
        public List<Comment> comments; public List<Mood> moods; public List<Video> videos; public List<Fav> favorites;
        public List<string> adverts; public int mission_tid, mission_fid, update_version;
    }
    class Refuse(int code, string message) : Exception(message) { public readonly int Code = code; }

    /// <summary>The body's fields, and the user its player_key is bound to (null for a guest).</summary>
    class Req(JsonObject f, User me)
    {
        public readonly JsonObject F = f;
        public readonly User Me = me;
        public bool Has(string k) => F[k] != null;
        public string S(string k) => F[k]?.ToString() ?? "";
        public int I(string k) => int.TryParse(S(k), out int v) ? v : throw new Refuse(BAD_PARAMETER, "bad " + k);
        public User User => Me ?? throw new Refuse(INVALID_GAME_USER, "log in first");
    }

    readonly Seed m_s;
    readonly Dictionary<string, int> m_keys = new();        // player_key → uid (0: guest)
    readonly Dictionary<string, long> m_claims = new();     // player_key → time of the last free key
    readonly Dictionary<string, byte[]> m_files = new();    // served under /files/
    readonly Dictionary<string, Func<Req, object>> m_routes;
    readonly string m_dir;
    readonly object m_lock = new();
    HttpListener m_listener;

    public int Port { get; private set; }
    public string BaseUrl => $"http://127.0.0.1:{Port}/";
    static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    /// <summary>dataDir holds seed.json, update.sql and files/ (default: beside this assembly).</summary>
    public GameServer(string dataDir = null)
    {
        m_dir = dataDir ?? AppContext.BaseDirectory;
        m_s = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(m_dir, "seed.json")), s_json);
        foreach (string f in Directory.GetFiles(Path.Combine(m_dir, "files")))
            m_files[Path.GetFileName(f)] = File.ReadAllBytes(f);
        m_routes = new()
        {
            ["/gettime"] = r => null,
            ["/login"] = r => { string key = Guid.NewGuid().ToString("N"); m_keys[key] = 0; return Login(key, null); },
            ["/session"] = r =>
            {
                string key = r.Has("player_key") ? r.S("player_key") : Guid.NewGuid().ToString("N");
                m_keys.TryAdd(key, 0);
                return Login(key, r.Me);
            },
            ["/account/register"] = Register,
            ["/account/login"] = r =>
            {
                User u = m_s.users.Find(x => Same(x.username, r.S("username")));
                if (u == null || u.password != r.S("password")) throw new Refuse(USER_PASSWORD_MISMATCH, "wrong name or password");
                string key = r.Has("player_key") ? r.S("player_key") : Guid.NewGuid().ToString("N");
                m_keys[key] = u.uid;
                return Login(key, u);
            },
            ["/thread/get"] = r => Threads(r.I("fid"), int.MaxValue, false),
            ["/thread/more"] = r => Threads(r.I("fid"), r.I("tid"), false),
            ["/thread/update"] = r => Threads(r.I("fid"), r.I("tid"), true),
            ["/thread/mine"] = r => new { thread_data = Rows(m_s.threads.Where(t => t.authorid == r.User.uid).OrderByDescending(t => t.tid), ThreadJson) },
            ["/thread/mine/more"] = r => new { thread_data = Rows(m_s.threads.Where(t => t.authorid == r.User.uid && t.tid < r.I("tid")).OrderByDescending(t => t.tid), ThreadJson) },
            ["/thread/insert"] = InsertThread,
            ["/post/insert"] = InsertPost,
            ["/post/get"] = r => { TopicOf(r.I("tid")).views++; return PostPage(r.I("tid"), 0); },
            ["/post/more"] = r => PostPage(r.I("tid"), r.I("pid")),
            ["/post/mine"] = r => MyPosts(r.User, int.MaxValue),
            ["/post/mine/more"] = r => MyPosts(r.User, r.I("pid")),
            ["/post/like"] = r =>
            {
                Post p = m_s.posts.Find(x => x.pid == r.I("pid") && x.tid == r.I("tid")) ?? throw new Refuse(BAD_PARAMETER, "no such post");
                if (p.likes.Contains(r.User.uid)) throw new Refuse(ALREADY_LIKED_POST, "already liked");
                p.likes.Add(r.User.uid);
                return new { likes = p.likes.Count };
            },
            ["/search"] = r => Search(r, int.MaxValue),
            ["/search/more"] = r => Search(r, r.I("tid")),
            ["/favorite/get"] = r => Favorites(r.User, int.MaxValue),
            ["/favorite/more"] = r => Favorites(r.User, r.I("favid")),
            ["/comment/get"] = r => Comments(Board(r), int.MaxValue),
            ["/comment/more"] = r => Comments(Board(r), r.I("cid")),
            ["/comment/insert"] = r => AddComment(Board(r), r.User, Text(r, "message"), ""),
            ["/comment/reply"] = r =>
            {
                Comment c = m_s.comments.Find(x => x.cid == r.I("cid")) ?? throw new Refuse(BAD_PARAMETER, "no such comment");
                return AddComment(c.uid, r.User, Text(r, "message"), c.message);
            },
            ["/do/get"] = r => Moods(Board(r), int.MaxValue),
            ["/do/more"] = r => Moods(Board(r), r.I("doid")),
            ["/do/insert"] = r =>
            {
                var m = new Mood { doid = m_s.moods.Select(x => x.doid).DefaultIfEmpty().Max() + 1, uid = r.User.uid, dateline = Now, message = Text(r, "message") };
                m_s.moods.Add(m);
                return MoodJson(m);
            },
            ["/video/get"] = r => Videos(v => true),
            ["/video/more"] = r => Videos(v => r.I("vid") <= 0 || v.vid < r.I("vid")),
            ["/video/update"] = r => Videos(v => v.vid > r.I("vid")),
            ["/user/get"] = r => new { user_data = m_s.users.Where(u => u.uid == r.I("uid")).Select(PlayerJson).ToList() },
            ["/matchmaking"] = MatchMaking,
            ["/task/status"] = r => new { mytask_data = r.User.tasks.Select(id => new { taskid = id }).ToList() },
            ["/key/check"] = r => Claim(r, false),
            ["/key/claim"] = r => Claim(r, true),
            ["/checkforupdate"] = r => new
            {
                diary_update_data = new[] { new { version_timestamp = r.I("timestamp") < m_s.update_version ? m_s.update_version : 0,
                    file_link = BaseUrl + "dlc/diary.sq", server_timestamp = (int)Now } }
            },
        };
    }

    /// <summary>Listens on 127.0.0.1:port (0: a free port); returns the port.</summary>
    public int Start(int port = 0)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Port = port;
        m_listener = new HttpListener();
        m_listener.Prefixes.Add(BaseUrl);
        m_listener.Start();
        var listener = m_listener;
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try { c = listener.GetContext(); } catch (Exception) { break; }
                ThreadPool.QueueUserWorkItem(_ => Handle(c));
            }
        }) { IsBackground = true }.Start();
        return port;
    }

    public void Stop()
    {
        m_listener?.Close();
        m_listener = null;
    }

    void Handle(HttpListenerContext c)
    {
        try
        {
            string path = c.Request.Url.AbsolutePath, body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
            byte[] reply;
            string type = "application/json; charset=utf-8";
            lock (m_lock)
            {
                if (path.StartsWith("/files/") && m_files.TryGetValue(path[7..], out reply))
                    type = "image/png";
                else if (path == "/dlc/diary.sq")
                {
                    reply = Encoding.UTF8.GetBytes(DiarySql());
                    type = "text/plain; charset=utf-8";
                }
                else if (m_routes.TryGetValue(path, out var route))
                    reply = Encoding.UTF8.GetBytes(Answer(route, body));
                else
                {
                    c.Response.StatusCode = 404;
                    reply = Encoding.UTF8.GetBytes(Envelope(BAD_PARAMETER, "no such path: " + path, null, false));
                }
            }
            c.Response.ContentType = type;
            c.Response.ContentLength64 = reply.Length;
            c.Response.OutputStream.Write(reply);
            c.Response.Close();
        }
        catch (Exception e) when (e is HttpListenerException or IOException or ObjectDisposedException) { }   // the asker has gone
    }

    string Answer(Func<Req, object> route, string body)
    {
        JsonObject f;
        try { f = body.Trim().Length == 0 ? new JsonObject() : JsonNode.Parse(body) as JsonObject; }
        catch (JsonException) { f = null; }
        if (f == null) return Envelope(BAD_INPUT, "the body is not a JSON object", null, false);
        m_keys.TryGetValue(f["player_key"]?.ToString() ?? "", out int uid);
        try { return Envelope(0, "", route(new Req(f, m_s.users.Find(u => u.uid == uid))), f["game_configs"]?.ToString() == "1"); }
        catch (Refuse e) { return Envelope(e.Code, e.Message, null, false); }
        catch (Exception e) { return Envelope(BAD_INPUT, e.GetType().Name + ": " + e.Message, null, false); }
    }

    /// <summary>data and config_data are left out when null.</summary>
    string Envelope(int status, string message, object data, bool config)
    {
        var reply = new Dictionary<string, object> { ["status_no"] = status, ["status_message"] = message, ["time"] = Now };
        if (data != null) reply["data"] = data;
        if (config)
            reply["config_data"] = new { _id = 1, localization_file_name = "diary.sq", dlc_base_url = BaseUrl + "dlc/", game_state_upload_delta = 300,
                logs_upload_delta = 3600, live_version = "1.0", cognito_pool_id = "", languages = "EN,ES,PR,DE" };
        return JsonSerializer.Serialize(reply, s_json).Replace("{base}", BaseUrl);
    }

    // ---- accounts

    object Login(string key, User u) => new
    {
        server_identifier = "standin-1", player_key = key, player_token = key, session_token = key, advert_data = m_s.adverts,
        forum_data = m_s.forums.Select(f => new { f.fid, f.name }).ToList(), credit = new List<object>(), player_data = PlayerJson(u),
    };

    object PlayerJson(User u) => u == null
        ? new { username = "", grouptitle = "", thread_count = 0, post_count = 0, credits = 0, avatar_url = "", groupid = 0, favorite_count = 0 }
        : new
        {
            u.username, grouptitle = RankOf(u.credits).title, thread_count = m_s.threads.Count(t => t.authorid == u.uid),
            post_count = m_s.posts.Count(p => p.authorid == u.uid && FirstPost(p.tid) != p), u.credits, avatar_url = u.avatar,
            groupid = 10 + m_s.ranks.IndexOf(RankOf(u.credits)), favorite_count = m_s.favorites.Count(f => f.uid == u.uid),
        };

    object Register(Req r)
    {
        string name = r.S("username").Trim(), email = r.S("email"), password = r.S("password");
        if (name.Length < 3 || password.Length < 6 || !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
            throw new Refuse(BAD_INPUT, "name of 3, password of 6 characters and an e-mail address needed");
        if (m_s.users.Any(u => Same(u.username, name))) throw new Refuse(USERNAME_ALREADY_EXISTS, "name taken");
        var user = new User { uid = m_s.users.Max(u => u.uid) + 1, username = name, email = email, password = password };
        m_s.users.Add(user);
        return new { user.uid, user.username };
    }

    static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
    Rank RankOf(int credits) => m_s.ranks.Last(k => credits >= k.min);
    User UserOf(int uid) => m_s.users.Find(u => u.uid == uid);
    int Board(Req r) => r.Has("uid") ? r.I("uid") : r.User.uid;

    /// <summary>Adds credit; userpromoted is the new group title when the credit changed it.</summary>
    object Credit(User u, int amount, string reason)
    {
        string before = RankOf(u.credits).title;
        u.credits += amount;
        string after = RankOf(u.credits).title;
        return new { amount, reason, userpromoted = after == before ? "" : after };
    }

    // ---- forum

    Topic TopicOf(int tid) => m_s.threads.Find(t => t.tid == tid) ?? throw new Refuse(BAD_PARAMETER, "no such thread");
    Post FirstPost(int tid) => m_s.posts.Where(p => p.tid == tid).MinBy(p => p.pid);
    static List<object> Rows<T>(IEnumerable<T> items, Func<T, object> row) => items.Take(Page).Select(row).ToList();

    /// <summary>A row of a thread list: the first post's text without tags, and its first picture.</summary>
    object ThreadJson(Topic t)
    {
        Post p = FirstPost(t.tid);
        string text = Regex.Replace(Regex.Replace(p?.message ?? "", @"\[img\].*?\[/img\]|\[attach\]\d+\[/attach\]|\[/?\w+(=[^\]]*)?\]", ""), @"\s+", " ").Trim();
        string image = p?.attachments.FirstOrDefault()?.file ?? Regex.Match(p?.message ?? "", @"\[img\](.*?)\[/img\]").Groups[1].Value;
        return new { t.tid, t.subject, message = text.Length > 60 ? text[..60] + "…" : text, image, t.views };
    }

    object Threads(int fid, int tid, bool newer)
    {
        var list = m_s.threads.Where(t => t.fid == fid && !t.pinned && (newer ? t.tid > tid : t.tid < tid)).OrderByDescending(t => t.tid);
        return new
        {
            thread_data = newer ? list.Select(ThreadJson).ToList() : Rows(list, ThreadJson),
            pinned_data = m_s.threads.Where(t => t.fid == fid && t.pinned).Select(ThreadJson).ToList(), credit = new List<object>(),
        };
    }

    object PostJson(Post p) => new
    {
        p.pid, p.tid, p.authorid, author = UserOf(p.authorid)?.username ?? "", avatar_url = UserOf(p.authorid)?.avatar ?? "", p.message,
        date = p.dateline, likes = p.likes.Count, attachment_data = p.attachments.Select(a => new { a.aid, attachment = a.file }).ToList(),
    };

    object PostPage(int tid, int after) => new { post_data = Rows(m_s.posts.Where(p => p.tid == tid && p.pid > after).OrderBy(p => p.pid), PostJson) };
    object MyPosts(User u, int before) => new { post_data = Rows(m_s.posts.Where(p => p.authorid == u.uid && p.pid < before).OrderByDescending(p => p.pid), PostJson) };

    /// <summary>post_body: blocks {"type": 1, "data": text} and {"type": 2, "data": Base64 picture}, in order.</summary>
    Post AddPost(int tid, User u, JsonNode body)
    {
        var p = new Post { pid = m_s.posts.Select(x => x.pid).DefaultIfEmpty().Max() + 1, tid = tid, authorid = u.uid, dateline = Now };
        var text = new StringBuilder();
        foreach (JsonNode block in body as JsonArray ?? throw new Refuse(BAD_INPUT, "post_body must be a list"))
        {
            string data = block?["data"]?.ToString() ?? "";
            if (block?["type"]?.ToString() == "2")
            {
                int aid = m_s.posts.SelectMany(x => x.attachments).Select(a => a.aid).Concat(p.attachments.Select(a => a.aid)).DefaultIfEmpty().Max() + 1;
                m_files[$"a{aid}.png"] = Convert.FromBase64String(data);
                p.attachments.Add(new Attach { aid = aid, file = $"{{base}}files/a{aid}.png" });
                text.Append($"[attach]{aid}[/attach]\n");
            }
            else text.Append(data).Append('\n');
        }
        p.message = text.ToString().TrimEnd('\n');
        if (p.message.Trim().Length == 0) throw new Refuse(BAD_INPUT, "empty post");
        m_s.posts.Add(p);
        return p;
    }

    object InsertPost(Req r)
    {
        Topic t = TopicOf(r.I("tid"));
        AddPost(t.tid, r.User, r.F["post_body"]);
        return Earned(r.User, t.tid == m_s.mission_tid ? 101 : 0, Credit(r.User, 2, "reply"));
    }

    object InsertThread(Req r)
    {
        User u = r.User;
        int fid = r.I("fid");
        string subject = Text(r, "subject");
        if (!m_s.forums.Any(f => f.fid == fid)) throw new Refuse(BAD_PARAMETER, "no such forum");
        var t = new Topic { tid = m_s.threads.Max(x => x.tid) + 1, fid = fid, authorid = u.uid, subject = subject };
        AddPost(t.tid, u, r.F["post_body"]);
        m_s.threads.Add(t);
        return Earned(u, fid == m_s.mission_fid ? 102 : 0, Credit(u, 5, "post"));
    }

    /// <summary>The reply's credit, and the mission's when this request completed it first.</summary>
    object Earned(User u, int mission, object credit)
    {
        var missions = new List<object>();
        if (mission != 0 && !u.tasks.Contains(mission))
        {
            u.tasks.Add(mission);
            missions.Add(Credit(u, 20, "完成任务"));
        }
        return new { credit = new List<object> { credit }, mission = missions };
    }

    object Search(Req r, int before)
    {
        string q = Text(r, "search");
        var hits = m_s.threads.Where(t => t.tid < before && (t.subject.Contains(q, StringComparison.OrdinalIgnoreCase)
            || m_s.posts.Any(p => p.tid == t.tid && p.message.Contains(q, StringComparison.OrdinalIgnoreCase)))).OrderByDescending(t => t.tid);
        var credit = new List<object>();
        if (r.Me != null && r.Me.searched / Day != Now / Day)
        {
            r.Me.searched = Now;
            credit.Add(Credit(r.Me, 1, "search"));
        }
        return new { thread_data = Rows(hits, ThreadJson), pinned_data = new List<object>(), credit };
    }

    object Favorites(User u, int before) => new
    {
        favorite_data = Rows(m_s.favorites.Where(f => f.uid == u.uid && f.favid < before).OrderByDescending(f => f.favid),
            f => new { f.favid, thread_data = new List<object> { ThreadJson(TopicOf(f.tid)) } }),
    };

    static string Text(Req r, string key) =>
        r.S(key).Trim().Length > 0 ? r.S(key).Trim() : throw new Refuse(BAD_INPUT, key + " is empty");

    // ---- social

    object CommentJson(Comment c) => new
    {
        c.cid, c.authorid, author = UserOf(c.authorid)?.username ?? "", avatar_url = UserOf(c.authorid)?.avatar ?? "", c.message, c.quote, date = (int)c.dateline,
    };

    object Comments(int board, int before) =>
        new { comment_data = Rows(m_s.comments.Where(c => c.uid == board && c.cid < before).OrderByDescending(c => c.cid), CommentJson) };

    /// <summary>A comment on uid's board; a reply quotes the comment it answers and stands on the same board.</summary>
    object AddComment(int board, User author, string message, string quote)
    {
        if (UserOf(board) == null) throw new Refuse(BAD_PARAMETER, "no such user");
        var c = new Comment { cid = m_s.comments.Select(x => x.cid).DefaultIfEmpty().Max() + 1, uid = board, authorid = author.uid, dateline = Now, message = message, quote = quote };
        m_s.comments.Add(c);
        return CommentJson(c);
    }

    object MoodJson(Mood m) => new { m.doid, username = UserOf(m.uid)?.username ?? "", avatar_url = UserOf(m.uid)?.avatar ?? "", m.message, dateline = (int)m.dateline };
    object Moods(int uid, int before) => new { do_data = Rows(m_s.moods.Where(m => m.uid == uid && m.doid < before).OrderByDescending(m => m.doid), MoodJson) };

    object Videos(Func<Video, bool> which) => new
    {
        videocache_data = Rows(m_s.videos.Where(which).OrderByDescending(v => v.vid), v => new
        {
            v.vid, v.tid, author = UserOf(m_s.threads.Find(t => t.tid == v.tid)?.authorid ?? 0)?.username ?? "", v.subject, video_url = v.video, image_url = v.image,
        }),
    };

    /// <summary>Trait ids: 0 male, 1 female, 2.. the check boxes. Keeps the asker's traits; a match has the
    /// sought gender and, when boxes are ticked, one of them.</summary>
    object MatchMaking(Req r)
    {
        List<int> Ids(string k) => (r.F[k] as JsonArray ?? new JsonArray()).Select(n => (int)n).ToList();
        User me = r.User;
        me.traits = Ids("user_trait");
        List<int> want = Ids("partner_trait"), genders = want.Where(t => t < 2).ToList(), boxes = want.Where(t => t >= 2).ToList();
        return new
        {
            match_making_data = m_s.users.Where(u => u != me && genders.All(u.traits.Contains) && (boxes.Count == 0 || boxes.Any(u.traits.Contains)))
                .Select(u => new { u.uid, u.username, avatar_url = u.avatar }).ToList(),
        };
    }

    // ---- diary

    /// <summary>One free key per player_key every 24 hours; check only reports, claim takes it.</summary>
    object Claim(Req r, bool take)
    {
        string key = r.S("player_key");
        if (!m_keys.ContainsKey(key)) throw new Refuse(INVALID_GAME_USER, "unknown player_key");
        m_claims.TryGetValue(key, out long last);
        bool free = Now >= last + Day;
        if (free && take) m_claims[key] = last = Now;
        return new { claim_data = new[] { new { If_Applicable = free, current_timestamp = (int)Now, CurrTimeStamp = (int)Now, ClaimTimeStamp = (int)last } } };
    }

    /// <summary>The new diary database: the game's bundled SQL text (src/StreamingAssets/diary.sq.sql) with update.sql after it.</summary>
    string DiarySql()
    {
        string bundled = "";
        foreach (string start in new[] { m_dir, Environment.CurrentDirectory })
            for (var d = new DirectoryInfo(start); d != null && bundled == ""; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "src", "StreamingAssets", "diary.sq.sql")))
                    bundled = File.ReadAllText(Path.Combine(d.FullName, "src", "StreamingAssets", "diary.sq.sql"));
        return bundled + "\n" + File.ReadAllText(Path.Combine(m_dir, "update.sql")).Replace("{base}", BaseUrl);
    }
}
