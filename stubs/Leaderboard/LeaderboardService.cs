// Stand-in for the dreamlo leaderboard web service: HTTP on 127.0.0.1, scores in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// GET /lb/{privateCode}/add/{name}/{score} keeps a name's best score and answers OK;
/// GET /lb/{publicCode}/pipe lists name|score|seconds|text|date|index a line, best first.
/// </summary>
public sealed class LeaderboardService : IDisposable
{
    readonly HttpListener m_Listener = new HttpListener();
    readonly Dictionary<string, Dictionary<string, (long Score, DateTime Date)>> m_ByPrivate = new Dictionary<string, Dictionary<string, (long, DateTime)>>();
    readonly Dictionary<string, Dictionary<string, (long Score, DateTime Date)>> m_ByPublic = new Dictionary<string, Dictionary<string, (long, DateTime)>>();

    /// <summary>Starts on a free loopback port, with one board for each pair of codes.</summary>
    public LeaderboardService(params (string PrivateCode, string PublicCode)[] boards)
    {
        foreach (var (privateCode, publicCode) in boards)
        {
            m_ByPrivate[privateCode] = m_ByPublic[publicCode] = new Dictionary<string, (long, DateTime)>();
        }
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        m_Listener.Prefixes.Add(BaseUrl + "/");
        m_Listener.Start();
        Task.Run(Serve);
    }

    public string BaseUrl { get; }

    async Task Serve()
    {
        while (m_Listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await m_Listener.GetContextAsync();
            }
            catch (Exception) when (!m_Listener.IsListening)
            {
                return;
            }
            string answer;
            lock (m_ByPublic)
            {
                answer = Answer(context.Request.Url.AbsolutePath.Split('/'));
            }
            context.Response.StatusCode = answer == null ? 404 : 200;
            byte[] body = Encoding.UTF8.GetBytes(answer ?? "Not found");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    string Answer(string[] path)
    {
        if (path.Length == 6 && path[1] == "lb" && path[3] == "add" && m_ByPrivate.TryGetValue(path[2], out var board) && long.TryParse(path[5], out long score))
        {
            string name = Uri.UnescapeDataString(path[4]);
            if (!board.TryGetValue(name, out var entry) || entry.Score < score)
            {
                board[name] = (score, DateTime.Now);
            }
            return "OK";
        }
        if (path.Length == 4 && path[1] == "lb" && path[3] == "pipe" && m_ByPublic.TryGetValue(path[2], out board))
        {
            return string.Concat(board.OrderByDescending(e => e.Value.Score).Select((e, i) =>
                $"{e.Key}|{e.Value.Score}|0||{e.Value.Date:M/d/yyyy h:mm:ss tt}|{i}\n"));
        }
        return null;
    }

    public void Dispose() => m_Listener.Close();
}
