// Stand-in for the racingHub league results site (not the real service).
// GET  /api/users?key=KEY    -> JSON list of the league's users (users.txt, one a line)
// POST /api/results?key=KEY  -> JSON results of a session, appended as one line to results.jsonl
// A key other than the one in key.txt is refused (403).
// Usage: RacingHubStandIn [url, default http://127.0.0.1:5080/] [data folder, default the program's folder]
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

string url = args.Length > 0 ? args[0].TrimEnd('/') + "/" : "http://127.0.0.1:5080/";
string dir = args.Length > 1 ? args[1] : AppContext.BaseDirectory;
string leagueKey = File.ReadAllText(Path.Combine(dir, "key.txt")).Trim();

var listener = new HttpListener();
listener.Prefixes.Add(url);
listener.Start();
Console.WriteLine("racingHub stand-in on " + url + " (data: " + dir + ")");

while (true)
{
    HttpListenerContext ctx = listener.GetContext();
    HttpListenerRequest req = ctx.Request;
    int status = 200;
    object answer;
    if (req.QueryString["key"] != leagueKey)
    {
        status = 403;
        answer = new { error = "wrong key" };
    }
    else if (req.HttpMethod == "GET" && req.Url!.AbsolutePath == "/api/users")
    {
        answer = File.ReadAllLines(Path.Combine(dir, "users.txt")).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
    }
    else if (req.HttpMethod == "POST" && req.Url!.AbsolutePath == "/api/results")
    {
        string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
        try
        {
            JObject results = JObject.Parse(body);
            int count = (results["Results"] as JArray)?.Count ?? 0;
            var line = new JObject { ["received"] = DateTime.Now.ToString("s"), ["session"] = results };
            File.AppendAllText(Path.Combine(dir, "results.jsonl"), line.ToString(Formatting.None) + Environment.NewLine);
            answer = new { stored = count };
        }
        catch (JsonReaderException ex)
        {
            status = 400;
            answer = new { error = ex.Message };
        }
    }
    else
    {
        status = 404;
        answer = new { error = "unknown request" };
    }
    Console.WriteLine(DateTime.Now.ToString("s") + " " + req.HttpMethod + " " + req.Url!.AbsolutePath + " -> " + status);
    byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
    ctx.Response.StatusCode = status;
    ctx.Response.ContentType = "application/json";
    ctx.Response.OutputStream.Write(bytes);
    ctx.Response.Close();
}
