// Stand-in for the client's back-end server and for the WeChat and WxWork QR login pages, for
// running and testing the service on this machine. It answers every AppUrls path and the QR pages
// that LoginService and WxLoginService read, from its own state and its command line:
//   --urls http://127.0.0.1:5180   where it listens
//   --users alice:secret,bob:pw    the users and their passwords
//   --apps DIR                     web apps and the resources package: DIR/<package>/<version>/files;
//                                  the package "resources" is the resources package
//   --client-version 1.2.0         the newest desktop client
// SMS codes it issues, uploaded logs and install reports are printed to its console.
// POST /qr/scan/{sessionId}?user=NAME marks a QR session as scanned by that user.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

// All state lives in process memory. Tokens map to user ids, and SMS and bind codes are kept per
// phone and removed once used. A QR session starts empty until /qr/scan stores a fresh auth code
// in it; the WeChat and WxWork poll routes then report that code, and the login and bind routes
// accept it. Package zips are built on first request into a per-process temp folder and reused
// after that, so a restart forgets every login.
var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var config = builder.Configuration;

var users = (config["users"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
    .Select(u => u.Split(':', 2)).ToDictionary(u => u[0], u => u.Length > 1 ? u[1] : "");
string appsDir = Path.GetFullPath(config["apps"] ?? "apps");
string clientVersion = config["client-version"] ?? "1.0.0";
string zipCache = Path.Combine(Path.GetTempPath(), "galvivel-server-" + Environment.ProcessId);
byte[] sigKey = RandomNumberGenerator.GetBytes(32);

var smsCodes = new ConcurrentDictionary<string, string>();
var bindCodes = new ConcurrentDictionary<string, string>();
var tokens = new ConcurrentDictionary<string, string>();
var phones = new ConcurrentDictionary<string, string>();
var qrSessions = new ConcurrentDictionary<string, string>();
var authCodes = new ConcurrentDictionary<string, string>();

IResult Answer(bool flag, string message, object data = null) =>
    Results.Text(JsonSerializer.Serialize(new { Flag = flag, Message = message, Data = data }), "application/json");
IResult Ok(object data = null) => Answer(true, "", data);
IResult Fail(string message) => Answer(false, message);
string NewId() => Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
string Md5(string text) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
async Task<JsonNode> Body(HttpRequest request) => await JsonNode.ParseAsync(request.Body) ?? new JsonObject();
string Text(JsonNode body, string key) => body is JsonObject o && o[key] is JsonValue v ? v.ToString() : null;
string UserOf(HttpRequest request) => tokens.TryGetValue(request.Headers["token"].ToString(), out var u) ? u : null;
string NewToken(string userId)
{
    string token = NewId();
    tokens[token] = userId;
    return token;
}
object Login(string userId) => new { userId, token = NewToken(userId) };
string IssueCode(ConcurrentDictionary<string, string> codes, string phone, string kind)
{
    string code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
    codes[phone] = code;
    Console.WriteLine($"SMS {kind} code for {phone}: {code}");
    return code;
}
int CompareVersions(string a, string b) =>
    Version.TryParse(a, out var va) && Version.TryParse(b, out var vb) ? va.CompareTo(vb) : string.CompareOrdinal(a, b);
void Print(string what, JsonNode body) => Console.WriteLine($"{what}: {body.ToJsonString()}");

// Log upload and reports
app.MapPost("/api/log/upload", async (HttpRequest r) => { Print("Log", await Body(r)); return Ok(); });
app.MapPost("/api/client/saveClientInstallInfo", async (HttpRequest r) => { Print("Install", await Body(r)); return Ok(); });
app.MapPost("/api/client/updateClientVersion", async (HttpRequest r) => { Print("Versions", await Body(r)); return Ok(); });

// SMS codes
app.MapPost("/api/login/getValidateCode", async (HttpRequest r) =>
{
    string phone = Text(await Body(r), "phone");
    if (string.IsNullOrEmpty(phone)) return Fail("手机号不能为空");
    IssueCode(smsCodes, phone, "login");
    return Ok();
});
app.MapPost("/api/login/getBindPhoneValidateCode", async (HttpRequest r) =>
{
    string phone = Text(await Body(r), "phone");
    if (string.IsNullOrEmpty(phone)) return Fail("手机号不能为空");
    IssueCode(bindCodes, phone, "bind");
    return Ok();
});

// Logins
app.MapPost("/api/login/passwordDoLogin", async (HttpRequest r) =>
{
    var body = await Body(r);
    string user = Text(body, "userName") ?? "";
    if (!users.TryGetValue(user, out var password) || Md5(password) != Text(body, "password"))
        return Fail("用户名或密码错误");
    return Ok(Login(user));
});
app.MapPost("/api/login/smsDoLoginUnPassword", async (HttpRequest r) =>
{
    var body = await Body(r);
    string phone = Text(body, "userName") ?? "";
    if (!smsCodes.TryGetValue(phone, out var code) || code != Text(body, "loginCode"))
        return Fail("验证码错误");
    smsCodes.TryRemove(phone, out _);
    return Ok(Login(phones.TryGetValue(phone, out var user) ? user : phone));
});
app.MapPost("/api/login/wechatDoLogin", async (HttpRequest r) =>
    authCodes.TryGetValue(Text(await Body(r), "code") ?? "", out var user) ? Ok(Login(user)) : Fail("code无效"));
app.MapPost("/api/login/yaoFaCaiLogin", () => Ok(new { }));
app.MapPost("/api/login/bindPhone", async (HttpRequest r) =>
{
    var body = await Body(r);
    string phone = Text(body, "phone") ?? "";
    if (!authCodes.TryGetValue(Text(body, "code") ?? "", out var user)) return Fail("code无效");
    if (!bindCodes.TryGetValue(phone, out var code) || code != Text(body, "validateCode")) return Fail("验证码错误");
    bindCodes.TryRemove(phone, out _);
    phones[phone] = user;
    return Ok(Login(user));
});
app.MapPost("/api/login/bindPhoneConfirm", async (HttpRequest r) =>
{
    var body = await Body(r);
    if (!authCodes.TryGetValue(Text(body, "code") ?? "", out var user)) return Fail("code无效");
    return phones.TryGetValue(Text(body, "phone") ?? "", out var bound) && bound == user ? Ok(Login(user)) : Fail("手机号未绑定");
});

// Calls of a logged-in user
app.MapPost("/api/user/selectHumanByToken", (HttpRequest r) =>
    UserOf(r) is string user ? Ok(new { userId = user, userName = user }) : Fail("token无效"));
app.MapPost("/api/login/refreshToken", async (HttpRequest r) =>
{
    string org = Text(await Body(r), "dataOwnerOrgId");
    if (UserOf(r) is not string user || string.IsNullOrEmpty(org)) return Fail("token无效");
    Console.WriteLine($"{user} changes to organisation {org}");
    return Ok(NewToken(user));
});
app.MapPost("/api/im/login", (HttpRequest r) =>
{
    if (UserOf(r) is not string user) return Fail("token无效");
    long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    string sig = Convert.ToBase64String(HMACSHA256.HashData(sigKey, Encoding.UTF8.GetBytes($"{user}:{now}:{NewId()}")));
    return Ok(new { id = NewId(), userId = user, userSig = sig, createTime = now, userSigExpire = 180L * 24 * 3600 });
});
app.MapPost("/api/toolbar/getToolbarMenus", (HttpRequest r) =>
    UserOf(r) == null ? Fail("token无效") : Ok(new { menus = Packages().Where(p => p != "resources").ToList() }));
app.MapPost("/api/client/getClientUpdateSetting", async (HttpRequest r) =>
{
    string version = Text(await Body(r), "version") ?? "";
    return Ok(new { version = clientVersion, needUpdate = CompareVersions(clientVersion, version) > 0 });
});

// Web apps: each package's newest version folder, zipped
IEnumerable<string> Packages() =>
    Directory.Exists(appsDir) ? Directory.GetDirectories(appsDir).Select(Path.GetFileName).OrderBy(p => p) : Enumerable.Empty<string>();
string ZipOf(string package, string version)
{
    string zip = Path.Combine(zipCache, package, version + ".zip");
    lock (zipCache)
    {
        if (!File.Exists(zip))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            ZipFile.CreateFromDirectory(Path.Combine(appsDir, package, version), zip);
        }
    }
    return zip;
}
app.MapPost("/api/webapp/getUserWebAppUpdateSetting", async (HttpRequest r) =>
{
    var body = await Body(r);
    if (UserOf(r) == null) return Fail("token无效");
    object resources = null;
    var webApps = new List<object>();
    foreach (string package in Packages())
    {
        string version = Directory.GetDirectories(Path.Combine(appsDir, package)).Select(Path.GetFileName)
            .OrderBy(v => v, Comparer<string>.Create(CompareVersions)).LastOrDefault();
        if (version == null) continue;
        var setting = new
        {
            software_id = package,
            software_name = package,
            app_package_name = package,
            webapp_url = "",
            zip_path = $"{r.Scheme}://{r.Host}/download/{package}/{version}.zip",
            version,
            version_id = package + "_" + version,
            force_update = false,
            file_hash_code = Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(ZipOf(package, version)))),
            using_online_url = false
        };
        if (package == "resources") resources = setting; else webApps.Add(setting);
    }
    var clientInfo = new { clientId = Text(body, "clientId"), ip = r.HttpContext.Connection.RemoteIpAddress?.ToString() };
    return Ok(new { clientInfo, resources, webApps });
});
app.MapGet("/download/{package}/{version}.zip", (string package, string version) =>
    Packages().Contains(package) && Directory.Exists(Path.Combine(appsDir, package, version))
        ? Results.File(ZipOf(package, version), "application/zip") : Results.NotFound());

// QR login pages
string NewQrSession()
{
    string id = NewId();
    qrSessions[id] = "";
    return id;
}
app.MapGet("/connect/qrconnect", () => Results.Content(
    $"<html><body><div><div><div><div class=\"waiting panelContent\"><div class=\"wrp_code\"><img src=\"/connect/qrcode/{NewQrSession()}\"/></div></div></div></div></div></body></html>",
    "text/html"));
app.MapMethods("/connect/l/qrconnect", new[] { "GET", "POST" }, (string uuid) =>
    qrSessions.TryGetValue(uuid ?? "", out var code) && code != ""
        ? $"window.wx_errcode=405;window.wx_code='{code}';" : "window.wx_errcode=408;window.wx_code='';");
app.MapGet("/wwopen/sso/qrConnect", (HttpRequest r) => Results.Content(
    $"<html><body><div><div><div><div class=\"main impowerBox\"><div><div class=\"waiting panelContent\"><div class=\"wrp_code\"><img src=\"//{r.Host}/wwopen/sso/qrImg?key={NewQrSession()}\"/></div></div></div></div></div></div></div></body></html>",
    "text/html"));
app.MapGet("/wwopen/sso/l/qrConnect", (string key) =>
    qrSessions.TryGetValue(key ?? "", out var code) && code != ""
        ? $"({{\"status\":\"QRCODE_SCAN_SUCC\",\"auth_code\":\"{code}\"}})" : "({\"status\":\"QRCODE_SCAN_NEVER\"})");
app.MapPost("/qr/scan/{sessionId}", (string sessionId, string user) =>
{
    if (!qrSessions.ContainsKey(sessionId) || string.IsNullOrEmpty(user)) return Results.NotFound();
    string code = NewId();
    authCodes[code] = user;
    qrSessions[sessionId] = code;
    Console.WriteLine($"QR session {sessionId} scanned by {user}");
    return Ok();
});

app.Run();
