/*
 * Checks the program's outputs to the outside world: the results CSV from SessionResults.Save,
 * RacingHubClient against a local HttpListener, the StreamLabsExport text and JSON files, and
 * UdpForwarder resending raw bytes. Files go to fresh temporary folders that the code under test
 * has to create itself. The network tests use loopback addresses with ports picked at run time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TeamTelemetry_F1_2022.Classes;
using Xunit;

public class OutsideServicesTests
{
    private static string TempDir() => Path.Combine(Path.GetTempPath(), "tt_out_" + Guid.NewGuid().ToString("N"));

    [Fact]
    public void ResultsFile_ListsTheClassificationByPositionInANewFolder()
    {
        string dir = TempDir();
        // The rows are given out of position order, so any sorting in the file has to come from
        // Save.
        var rows = new List<ResultEntry>
        {
            new ResultEntry { Position = 2, Driver = "B", Team = SessionResults.TeamName(1), BestLap = "1:21.000", TotalTime = "80:00.000", NumPenalties = 1, PenaltiesTime = 5, Points = 18, Status = "Finished" },
            new ResultEntry { Position = 1, Driver = "A", Team = SessionResults.TeamName(0), BestLap = "1:20.500", TotalTime = "79:58.000", Points = 25, Status = "Finished" },
        };
        string file = SessionResults.Save(dir, "race.csv", "Monza - Race", rows);
        string[] lines = File.ReadAllLines(file);
        Assert.Equal(Path.Combine(dir, "race.csv"), file);
        // The first line of the file holds the title and the second is not checked. The
        // classification starts on the third line, position first, with the penalty time followed
        // by s.
        Assert.Equal("Monza - Race", lines[0]);
        // As the expected strings show, TeamName gives Mercedes for 0 and Ferrari for 1.
        Assert.Equal("1;A;Mercedes;1:20.500;79:58.000;0;0s;25;Finished", lines[2]);
        Assert.Equal("2;B;Ferrari;1:21.000;80:00.000;1;5s;18;Finished", lines[3]);
        Directory.Delete(dir, true);
    }

    [Fact]
    public async Task RacingHubClient_FetchesUsersSendsResultsAndFailsOnARefusedKey()
    {
        int port = FreeTcpPort();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        string posted = "";
        // The server answers exactly three requests in turn: the user list, the posted results and
        // the wrong-key call. A key other than k1 gets 403 while the user list is still written as
        // the body, so the client has to fail on the status and not on the body.
        Task server = Task.Run(async () =>
        {
            for (int i = 0; i < 3; i++)
            {
                HttpListenerContext ctx = await listener.GetContextAsync();
                bool ok = ctx.Request.QueryString["key"] == "k1";
                string answer = "[\"Ann\",\"Bob\"]";
                // The POST body is kept so the test can inspect the JSON the client serialised.
                if (ctx.Request.HttpMethod == "POST") { posted = new StreamReader(ctx.Request.InputStream).ReadToEnd(); answer = "{}"; }
                ctx.Response.StatusCode = ok ? 200 : 403;
                byte[] b = Encoding.UTF8.GetBytes(answer);
                ctx.Response.OutputStream.Write(b, 0, b.Length);
                ctx.Response.Close();
            }
        });
        try
        {
            var hub = new RacingHubClient("http://127.0.0.1:" + port + "/", "k1");
            Assert.Equal(new[] { "Ann", "Bob" }, await hub.GetUsersAsync());
            await hub.SendResultsAsync(new RacingHubResults { Track = "Monza", Results = { new ResultEntry { Position = 1, CarIndex = 3, User = "Bob" } } });
            JObject sent = JObject.Parse(posted);
            Assert.Equal("Monza", (string?)sent["Track"]);
            Assert.Equal("Bob", (string?)sent["Results"]![0]!["User"]);
            // This base URL has no trailing slash, yet the request still has to reach the server,
            // because the wait below ends only after the third request.
            await Assert.ThrowsAsync<HttpRequestException>(() => new RacingHubClient("http://127.0.0.1:" + port, "wrong").GetUsersAsync());
            // If fewer than three requests arrive, this times out after ten seconds and fails the
            // test.
            await server.WaitAsync(TimeSpan.FromSeconds(10));
        }
        finally { listener.Close(); }
    }

    [Fact]
    public void StreamLabs_WritesTextFilesAndJsonOnlyWhenEnabled()
    {
        string dir = TempDir();
        // The first flag turns on the four text files and the second turns on the JSON file.
        StreamLabsExport.Write(dir, true, false, 3, 12, "1:22.100", "1:21.900");
        Assert.Equal("3", File.ReadAllText(Path.Combine(dir, "position.txt")));
        Assert.Equal("12", File.ReadAllText(Path.Combine(dir, "lap.txt")));
        Assert.Equal("1:22.100", File.ReadAllText(Path.Combine(dir, "lastlap.txt")));
        Assert.Equal("1:21.900", File.ReadAllText(Path.Combine(dir, "bestlap.txt")));
        Assert.False(File.Exists(Path.Combine(dir, "teamtelemetry.json")));

        StreamLabsExport.Write(dir, false, true, 2, 13, "1:21.800", "1:21.800");
        JObject json = JObject.Parse(File.ReadAllText(Path.Combine(dir, "teamtelemetry.json")));
        Assert.Equal(2, (int)json["position"]!);
        Assert.Equal(13, (int)json["lap"]!);
        Assert.Equal("1:21.800", (string?)json["bestLap"]);
        // With its flag off, each text file keeps the value the earlier call wrote.
        Assert.Equal("3", File.ReadAllText(Path.Combine(dir, "position.txt")));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void UdpForwarder_SendsTheGivenBytesUnchangedFollowsAPortChangeAndNeverItsOwnReceivePort()
    {
        using var first = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        using var second = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        // A receive fails after five seconds, so a missing datagram fails the test rather than
        // hanging it.
        first.Client.ReceiveTimeout = second.Client.ReceiveTimeout = 5000;
        int firstPort = ((IPEndPoint)first.Client.LocalEndPoint!).Port;
        var forwarder = new UdpForwarder();
        byte[] packet = { 230, 7, 1, 2, 3, 99, 99, 99 };
        IPEndPoint? from = null;

        forwarder.Send(new byte[] { 1 }, 1, "127.0.0.1", firstPort, firstPort);   // own receive port: would loop, not sent
        forwarder.Send(packet, 5, "127.0.0.1", firstPort, 20777);
        // The five-byte packet arriving first shows that the one-byte datagram was dropped, and
        // that only the given length of the buffer is sent.
        Assert.Equal(new byte[] { 230, 7, 1, 2, 3 }, first.Receive(ref from));

        // Changing the destination port between calls delivers all eight bytes to the second
        // socket.
        forwarder.Send(packet, 8, "127.0.0.1", ((IPEndPoint)second.Client.LocalEndPoint!).Port, 20777);
        Assert.Equal(packet, second.Receive(ref from));
    }

    /// <summary>
    /// Binding to port 0 lets the OS pick an unused port, which is then released so the
    /// HttpListener can take it.
    /// </summary>
    private static int FreeTcpPort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}
