/*
 * Integration tests for TeamServer against the database named in Conn. They cover creating a user
 * and checking its key, and the CheckUserPW codes for a refused connection (0) and a server that
 * never answers (2). They also cover lap uploads with the friend-best lookup, and uploading and
 * fetching names by session id. Each test makes fresh users, tracks or session ids so that reruns
 * against the same database do not collide.
 */
using System;
using System.Net;
using System.Net.Sockets;
using TeamTelemetry_F1_2022.Classes;
using Xunit;

namespace TeamTelemetry_F1_2022.Tests
{
    // Needs the team server stand-in running: sh stubs/tt_server_start.sh (the TeamTelemetry.ini defaults)
    public class TeamServerTests
    {
        const string Conn = "Server=127.0.0.1;Database=teamtelemetry;port=3306;User Id=tt_user;password=tt_local;SslMode=Required";

        [Fact]
        public void CreatedUserSignsInOnlyWithItsKey()
        {
            TeamServer server = new TeamServer(Conn);
            string key = TeamServer.NewKey();
            int id = server.CreateUser(key);
            Assert.True(id > 0);
            // A second user must get a different id.
            Assert.NotEqual(id, server.CreateUser(TeamServer.NewKey()));
            // CheckUserPW returns 1 for the matching key and 0 for any other key.
            Assert.Equal(1, server.CheckUserPW(id, key));
            Assert.Equal(0, server.CheckUserPW(id, TeamServer.NewKey()));
            Assert.Contains(id, server.GetUserList());
            Assert.True(server.CheckUserStatus(id, "test"));
        }

        [Fact]
        public void NoServerGivesZeroAndSilentServerGivesTimeout()
        {
            // Binding port 0 yields a free port, and stopping at once leaves a port nobody listens
            // on, so the connection is refused.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            Assert.Equal(0, new TeamServer(Conn.Replace("port=3306", "port=" + closedPort)).CheckUserPW(1, "x"));

            // accepts the connection but never greets
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            int silentPort = ((IPEndPoint)silent.LocalEndpoint).Port;
            try
            {
                // This listener accepts TCP but sends nothing, and the appended Connection
                // Timeout=2 caps the wait, so the call reports 2.
                Assert.Equal(2, new TeamServer(Conn.Replace("port=3306", "port=" + silentPort) + ";Connection Timeout=2").CheckUserPW(1, "x"));
            }
            finally { silent.Stop(); }
        }

        [Fact]
        public void FriendBestIsTheFriendsFastestLapAtTheTrack()
        {
            TeamServer server = new TeamServer(Conn);
            int friend = server.CreateUser(TeamServer.NewKey()), other = server.CreateUser(TeamServer.NewKey());
            // The track is derived from the new user id, so only this run's laps are found on it.
            int track = 1000 + friend;  // a track no other test run uses
            // Tick-based session ids differ between runs, so replacements happen only within this
            // test.
            ulong session = (ulong)DateTime.UtcNow.Ticks;
            Assert.True(server.UploadLap(friend, session, track, 92.5, 30, 31, 31.5, false));
            Assert.True(server.UploadLap(friend, session, track, 91.25, 30, 30.5, 30.75, true));   // same session: replaced
            Assert.True(server.UploadLap(friend, session + 1, track, 93, 31, 31, 31, false));
            Assert.True(server.UploadLap(friend, session + 2, track + 1, 80, 26, 27, 27, false)); // other track
            Assert.True(server.UploadLap(other, session, track, 85, 28, 28, 29, true));           // not a friend
            // The friend list is a comma-separated string in which "x" is tolerated. Expected are
            // 91.25 and its three sector values. The 93 s lap is slower, and the 80 s and 85 s
            // laps are excluded by track and by user.
            Assert.Equal(new[] { 91.25, 30, 30.5, 30.75 }, server.FriendBest(track, friend + ", x"));
            // No laps exist on that track, or no friends are given, so the result is null.
            Assert.Null(server.FriendBest(track + 2, friend.ToString()));
            Assert.Null(server.FriendBest(track, ""));
        }

        [Fact]
        public void MultiplayerNamesRoundTripBySessionId()
        {
            TeamServer server = new TeamServer(Conn);
            string sessionId = Guid.NewGuid().ToString("N");
            string[] names = new string[22], namesLong = new string[22];
            for (int i = 0; i < 22; i++) { names[i] = "D" + i; namesLong[i] = "Driver " + i; }
            Assert.True(server.UploadNames(sessionId, names, namesLong, 7));
            names[3] = "X3";
            // Re-uploading under the same session id overwrites the stored set, so the fetch
            // returns "X3".
            Assert.True(server.UploadNames(sessionId, names, namesLong, 7));

            string[] got = new string[22], gotLong = new string[22];
            Assert.True(server.FetchNames(sessionId, got, gotLong));
            Assert.Equal(names, got);
            Assert.Equal(namesLong, gotLong);
            // FetchNames returns false for an unknown session id.
            Assert.False(server.FetchNames(sessionId + "x", new string[22], new string[22]));
        }
    }
}
