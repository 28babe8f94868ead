// Stand-in for the management server (HTTPS, 127.0.0.1:8081, with its update file over plain HTTP
// on 127.0.0.1:8082) and for the agent on each managed server (HTTPS, port 6361 on 127.0.0.2, 127.0.0.3, …).
// Its account, servers, logs and agents come from data.json beside it; changes are kept in memory.
// The certificate is self-signed and made at start.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

JsonObject data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))).AsObject();
JsonObject account = data["account"].AsObject();
JsonArray servers = data["servers"].AsArray();
JsonArray agents = data["agents"].AsArray();
Dictionary<string, DateTime> sessions = new Dictionary<string, DateTime>();
List<string[]> feedbacks = new List<string[]>();
object sync = new object();
const string ManagementAddress = "127.0.0.1";

X509Certificate2 certificate = MakeCertificate();
WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(kestrel =>
{
    kestrel.Listen(IPAddress.Parse(ManagementAddress), 8081, listen => listen.UseHttps(certificate));
    kestrel.Listen(IPAddress.Parse(ManagementAddress), 8082);
    foreach (JsonNode agent in agents)
    {
        kestrel.Listen(IPAddress.Parse((string)agent["address"]), 6361, listen => listen.UseHttps(certificate));
    }
});
WebApplication app = builder.Build();

app.MapGet("/update_server.xml", () => Results.File(Path.Combine(AppContext.BaseDirectory, "update_server.xml"), "text/xml"));

// ---- management server ----
app.MapPost("/a/user/login", (HttpRequest request) =>
{
    IFormCollection form = request.Form;
    if (form["user"] != (string)account["user"] || form["pwd"] != (string)account["pwd"])
    {
        return Fail("1101", "用户名或密码错误");
    }
    string session = Guid.NewGuid().ToString("N");
    lock (sync) sessions[session] = DateTime.Now;
    return Ok(new JsonObject { ["session"] = session, ["api_version"] = (string)account["api_version"] });
});
app.MapPost("/a/user/active", (HttpRequest request) => WithSession(request, () => Ok(null)));
app.MapPost("/a/servers/list", (HttpRequest request) => WithSession(request, () =>
    Page(request, servers.Select(server => new JsonObject
    {
        ["serverID"] = (string)server["serverID"], ["ip"] = (string)server["ip"], ["wwwip"] = (string)server["wwwip"],
        ["alias"] = (string)server["alias"], ["userid"] = (string)account["userid"],
        ["Status"] = (string)server["Status"], ["SysType"] = (string)server["SysType"],
    }))));
app.MapPost("/a/servers/edit_alias", (HttpRequest request) => WithSession(request, () =>
{
    string alias = request.Form["alias"].ToString().Trim();
    string serverID = request.Form["server_id"];
    JsonNode server = FindServer(serverID);
    if (request.Form["userid"] != (string)account["userid"] || server == null) return Fail("1004", "服务器不存在");
    if (alias.Length == 0) return Fail("1001", "别名不能为空");
    if (alias.Length > 16) return Fail("1002", "别名过长");
    if (servers.Any(other => (string)other["alias"] == alias && (string)other["serverID"] != serverID)) return Fail("1003", "别名已存在");
    server["alias"] = alias;
    return Ok(null);
}));
app.MapPost("/a/prolog/list", (HttpRequest request) => WithSession(request, () => Page(request, Logs("prologs", false))));
app.MapPost("/a/prolog/today", (HttpRequest request) => WithSession(request, () => Page(request, Logs("prologs", true))));
app.MapPost("/a/warnlog/list", (HttpRequest request) => WithSession(request, () => Page(request, Logs("warnlogs", false))));
app.MapPost("/a/warnlog/today", (HttpRequest request) => WithSession(request, () => Page(request, Logs("warnlogs", true))));
app.MapPost("/a/report/server_count", (HttpRequest request) => WithSession(request, () => Ok(new JsonObject
{
    ["counts"] = servers.Count.ToString(),
    ["outlines"] = servers.Count(server => (string)server["Status"] == "离线").ToString(),
    ["unsafes"] = servers.Count(server => (bool)server["unsafe"]).ToString(),
})));
app.MapPost("/a/transfer/feedback", (HttpRequest request) =>
{
    // type, detail and contact_way are Base64 of UTF-8 text.
    string[] names = { "type", "detail", "contact_way" };
    string[] feedback = new string[names.Length];
    for (int index = 0; index < names.Length; index++)
    {
        try
        {
            feedback[index] = new UTF8Encoding(false, true).GetString(Convert.FromBase64String(request.Form[names[index]].ToString()));
        }
        catch (Exception error) when (error is FormatException || error is ArgumentException)
        {
            return Fail("1302", names[index] + " 编码错误");
        }
    }
    if (feedback[1].Length == 0) return Fail("1301", "反馈内容为空");
    lock (sync) feedbacks.Add(feedback);
    Console.WriteLine("feedback {0} [{1}] {2} ({3})", feedbacks.Count, feedback[0], feedback[1], feedback[2]);
    return Ok(null);
});

// ---- agents ----
app.MapPost("/check", (HttpContext context) =>
{
    JsonNode agent = FindAgent(context);
    return AgentReply(agent, context.Request.Form, () => "ok");
});
app.MapPost("/remote", (HttpContext context) =>
{
    JsonNode agent = FindAgent(context);
    IFormCollection form = context.Request.Form;
    return AgentReply(agent, form, () =>
    {
        if (form["cloud_ip"] != ManagementAddress) return "无法连接云服务器";
        if (form["cloud_user"] != (string)account["user"] || form["cloud_pwd"] != (string)account["pwd"]) return "云账号验证失败";
        string serverID = (string)agent["serverID"];
        JsonNode server = FindServer(serverID);
        string type = form["type"];
        if (type == "link")
        {
            if (server == null)
            {
                servers.Add(new JsonObject
                {
                    ["serverID"] = serverID, ["alias"] = serverID, ["ip"] = (string)agent["address"], ["wwwip"] = (string)agent["address"],
                    ["Status"] = "在线", ["SysType"] = (string)agent["agentOS"], ["unsafe"] = false,
                });
                return "ok";
            }
            server["Status"] = "在线";
            return "ok";
        }
        if (server == null) return "该服务器未添加到云账号";
        if (type == "logout")
        {
            server["Status"] = "离线";
            return "ok";
        }
        if (type == "synip")
        {
            server["ip"] = (string)agent["address"];
            return "ok";
        }
        return "未知操作";
    });
});

app.Run();

// Checks the agent's credentials and the client's version, then runs the action; its text is validres.
IResult AgentReply(JsonNode agent, IFormCollection form, Func<string> action)
{
    JsonObject reply = new JsonObject { ["update"] = "0" };
    if (form["user"] != (string)agent["user"] || form["pwd"] != (string)agent["pwd"])
    {
        reply["validres"] = "用户名或密码错误";
        return Results.Json(reply);
    }
    foreach (string key in new[] { "serverID", "AgentVersion", "LibraryVersion", "agentOS", "updatePort" })
    {
        reply[key] = (string)agent[key];
    }
    reply["serverip"] = (string)agent["address"];
    reply["session"] = Guid.NewGuid().ToString("N");
    if (!Version.TryParse(form["client_version"], out Version client) || client < Version.Parse((string)agent["needClient"]))
    {
        reply["validres"] = "客户端版本过低，请更新客户端";
        reply["update"] = "1";
        return Results.Json(reply);
    }
    lock (sync) reply["validres"] = action();
    return Results.Json(reply);
}

JsonNode FindAgent(HttpContext context)
{
    string address = context.Connection.LocalIpAddress.MapToIPv4().ToString();
    return agents.First(agent => (string)agent["address"] == address);
}

JsonNode FindServer(string serverID)
{
    return servers.FirstOrDefault(server => (string)server["serverID"] == serverID);
}

// Logs newest first, with the server's alias and the time worked out from daysAgo and clock.
IEnumerable<JsonObject> Logs(string name, bool todayOnly)
{
    return data[name].AsArray()
        .Where(log => !todayOnly || (int)log["daysAgo"] == 0)
        .Select(log =>
        {
            JsonObject row = new JsonObject
            {
                ["alias"] = (string)FindServer((string)log["serverID"])?["alias"] ?? (string)log["serverID"],
                ["time"] = DateTime.Today.AddDays(-(int)log["daysAgo"]).Add(TimeSpan.Parse((string)log["clock"])).ToString("yyyy-MM-dd HH:mm:ss"),
            };
            foreach (string key in new[] { "type", "times", "text" })
            {
                if (log[key] != null) row[key] = (string)log[key];
            }
            return row;
        })
        .OrderByDescending(row => (string)row["time"]);
}

IResult Page(HttpRequest request, IEnumerable<JsonObject> rows)
{
    if (!int.TryParse(request.Form["page"], out int page) || !int.TryParse(request.Form["size"], out int size) || page < 1 || size < 1)
    {
        return Fail("1201", "参数错误");
    }
    return Ok(new JsonArray(rows.Skip((page - 1) * size).Take(size).ToArray<JsonNode>()));
}

// Every call but login and feedback needs a session that was used within the last 30 minutes.
IResult WithSession(HttpRequest request, Func<IResult> handler)
{
    string session = request.Form["session"];
    lock (sync)
    {
        if (session == null || !sessions.TryGetValue(session, out DateTime lastSeen) || DateTime.Now - lastSeen > TimeSpan.FromMinutes(30))
        {
            return Fail("1401", "会话已失效，请重新登录");
        }
        sessions[session] = DateTime.Now;
        return handler();
    }
}

static IResult Ok(JsonNode payload)
{
    return Results.Json(new JsonObject { ["q_result"] = "1", ["data"] = payload });
}

static IResult Fail(string code, string message)
{
    return Results.Json(new JsonObject { ["q_result"] = "0", ["e_code"] = code, ["e_msg"] = message });
}

static X509Certificate2 MakeCertificate()
{
    using RSA key = RSA.Create(2048);
    CertificateRequest request = new CertificateRequest("CN=Sellaro stand-in", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    using X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
    return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
}
