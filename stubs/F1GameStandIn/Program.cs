// Stand-in for the F1 22 game (not the game): sends the packets of a scenario's session over UDP
// at the game's rates, so the program can be run and followed without the game.
// Usage: F1GameStandIn [scenario.json] [port 20777] [speed-up factor 1] [host 127.0.0.1]
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace F1GameStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "sample_race.json");
            int port = args.Length > 1 ? int.Parse(args[1]) : 20777;
            double speedUp = args.Length > 2 ? double.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture) : 1;
            string host = args.Length > 3 ? args[3] : "127.0.0.1";
            Scenario scenario = Scenario.Load(path);
            Console.WriteLine("F1 game stand-in: " + scenario.Cars.Count + " cars, track " + scenario.TrackId + ", session type " + scenario.SessionType + " -> " + host + ":" + port + " (x" + speedUp + ")");

            using var udp = new UdpClient();
            udp.Connect(host, port);
            var clock = Stopwatch.StartNew();
            double? first = null;
            int sent = 0;
            foreach (var (time, packet) in new GameSimulation(scenario).Run())
            {
                first ??= time;
                double due = (time - first.Value) / speedUp * 1000;
                double wait = due - clock.Elapsed.TotalMilliseconds;
                if (wait > 1) Thread.Sleep((int)wait);
                udp.Send(packet, packet.Length);
                sent++;
            }
            Console.WriteLine("Session sent: " + sent + " packets in " + clock.Elapsed.TotalSeconds.ToString("0.0") + " s");
            return 0;
        }
    }
}
