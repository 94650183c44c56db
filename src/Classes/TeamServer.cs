using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using MySqlConnector;

namespace TeamTelemetry_F1_2022.Classes
{
    /// <summary>
    /// The team server's SQL (tables of stubs/tt_server.sql): sign-in, users, lap times and
    /// multiplayer names. Every call opens its own connection from the given connection string.
    /// </summary>
    public class TeamServer
    {
        private readonly string connString;

        public TeamServer(string connString)
        {
            this.connString = connString;
        }

        //1 = the server knows this id with this key, 2 = timeout, 0 = wrong key or no connection
        public int CheckUserPW(int ttId, string ttKey)
        {
            return Run("checkUserPW", conn => Convert.ToInt64(Command(conn, "SELECT COUNT(*) FROM Users WHERE ttId = @ttId AND ttKey = @ttKey;",
                ("@ttId", ttId), ("@ttKey", ttKey)).ExecuteScalar()) == 1 ? 1 : 0, ex => IsTimeout(ex) ? 2 : 0);
        }

        private static bool IsTimeout(Exception? ex)
        {
            for (; ex != null; ex = ex.InnerException)
            {
                if (ex is TimeoutException || ex is OperationCanceledException) return true;
                if (ex is MySqlException m && m.ErrorCode == MySqlErrorCode.CommandTimeoutExpired) return true;
                if (ex is System.Net.Sockets.SocketException s && s.SocketErrorCode == System.Net.Sockets.SocketError.TimedOut) return true;
                if (ex.Message.Contains("Timeout", StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        //The users the friends list offers (empty on no connection)
        public List<int> GetUserList()
        {
            List<int> ids = new List<int>();
            return Run("GetUserList", conn =>
            {
                using (MySqlDataReader reader = Command(conn, "SELECT ttId FROM Users ORDER BY ttId;").ExecuteReader())
                {
                    while (reader.Read()) ids.Add(Convert.ToInt32(reader.GetInt64(0)));
                }
                return ids;
            }, ex => ids);
        }

        //Records the signed-in start on the user's row
        public bool CheckUserStatus(int ttId, string appVersion)
        {
            return Execute("UPDATE Users SET lastStart = NOW(), appVersion = @appVersion WHERE ttId = @ttId;",
                ("@ttId", ttId), ("@appVersion", appVersion)) == 1;
        }

        //A random key for a new user
        public static string NewKey()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        }

        //Creates the user: the server issues the id (AUTO_INCREMENT). 0 on no connection.
        public int CreateUser(string ttKey)
        {
            return Run("CreateUser", conn =>
            {
                MySqlCommand cmd = Command(conn, "INSERT INTO Users (ttKey, dateCreated) VALUES (@ttKey, NOW());", ("@ttKey", ttKey));
                cmd.ExecuteNonQuery();
                return (int)cmd.LastInsertedId;
            }, ex => 0);
        }

        //The player's bests of a session; the hall-of-fame upload marks the row, the online upload keeps it current
        public bool UploadLap(int ttId, ulong sessionUID, int trackId, double lapTime, double s1, double s2, double s3, bool hallOfFame)
        {
            return Execute("INSERT INTO LapTimes (ttId, sessionUID, trackId, lapTime, s1, s2, s3, hallOfFame, dateEntered) " +
                           "VALUES (@ttId, @sessionUID, @trackId, @lapTime, @s1, @s2, @s3, @hall, NOW()) " +
                           "ON DUPLICATE KEY UPDATE trackId = VALUES(trackId), lapTime = VALUES(lapTime), s1 = VALUES(s1), s2 = VALUES(s2), s3 = VALUES(s3), " +
                           "hallOfFame = GREATEST(hallOfFame, VALUES(hallOfFame)), dateEntered = NOW();",
                ("@ttId", ttId), ("@sessionUID", sessionUID), ("@trackId", trackId), ("@lapTime", lapTime),
                ("@s1", s1), ("@s2", s2), ("@s3", s3), ("@hall", hallOfFame ? 1 : 0)) > 0;
        }

        //Best lap of the friends (comma-separated ttIds) at a track: lap, s1, s2, s3 in seconds, or null
        public double[]? FriendBest(int trackId, string friendIds)
        {
            List<int> ids = friendIds.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(x => int.TryParse(x, out int id) ? id : 0).Where(id => id > 0).Distinct().ToList();
            if (ids.Count == 0) return null;
            return Run<double[]?>("FriendBest", conn =>
            {
                MySqlCommand cmd = Command(conn, "SELECT lapTime, s1, s2, s3 FROM LapTimes WHERE trackId = @trackId AND ttId IN (" +
                    string.Join(",", ids.Select((id, i) => "@f" + i)) + ") AND lapTime > 0 ORDER BY lapTime LIMIT 1;",
                    ids.Select((id, i) => ("@f" + i, (object)id)).Append(("@trackId", trackId)).ToArray());
                using (MySqlDataReader reader = cmd.ExecuteReader())
                {
                    if (!reader.Read()) return null;
                    return new double[] { reader.GetDouble(0), reader.GetDouble(1), reader.GetDouble(2), reader.GetDouble(3) };
                }
            }, ex => null);
        }

        //The slot names (short and long) under a session ID; replaces what was there
        public bool UploadNames(string sessionId, string[] names, string[] namesLong, int ttId)
        {
            return Run("UploadNames", conn =>
            {
                using (MySqlTransaction tr = conn.BeginTransaction())
                {
                    void InTransaction(string sql, params (string name, object value)[] parameters)
                    {
                        MySqlCommand cmd = Command(conn, sql, parameters);
                        cmd.Transaction = tr;
                        cmd.ExecuteNonQuery();
                    }
                    InTransaction("DELETE FROM MultiplayerNames WHERE sessionId = @sessionId;", ("@sessionId", sessionId));
                    for (int i = 0; i < names.Length && i < 22; i++)
                    {
                        InTransaction("INSERT INTO MultiplayerNames (sessionId, slot, name, nameLong, ttId, dateEntered) VALUES (@sessionId, @slot, @name, @nameLong, @ttId, NOW());",
                            ("@sessionId", sessionId), ("@slot", i), ("@name", names[i] ?? ""), ("@nameLong", i < namesLong.Length ? namesLong[i] ?? "" : ""), ("@ttId", ttId));
                    }
                    tr.Commit();
                }
                return true;
            }, ex => false);
        }

        //Fills the slots stored under a session ID; false when none are stored or no connection
        public bool FetchNames(string sessionId, string[] names, string[] namesLong)
        {
            bool found = false;
            return Run("FetchNames", conn =>
            {
                using (MySqlDataReader reader = Command(conn, "SELECT slot, name, nameLong FROM MultiplayerNames WHERE sessionId = @sessionId;", ("@sessionId", sessionId)).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int slot = reader.GetInt32(0);
                        if (slot < 0 || slot >= names.Length) continue;
                        names[slot] = reader.GetString(1);
                        if (slot < namesLong.Length) namesLong[slot] = reader.GetString(2);
                        found = true;
                    }
                }
                return found;
            }, ex => found);
        }

        //Opens, runs one parameterised statement; rows affected, -1 on no connection
        private int Execute(string sql, params (string name, object value)[] parameters)
        {
            return Run("TeamServer", conn => Command(conn, sql, parameters).ExecuteNonQuery(), ex => -1);
        }

        private static MySqlCommand Command(MySqlConnection conn, string sql, params (string name, object value)[] parameters)
        {
            MySqlCommand cmd = new MySqlCommand(sql, conn);
            foreach (var p in parameters) cmd.Parameters.AddWithValue(p.name, p.value);
            return cmd;
        }

        //Opens a connection and does the work on it; on no connection or an error, logs it and gives fail's value
        private T Run<T>(string name, Func<MySqlConnection, T> work, Func<Exception, T> fail)
        {
            try
            {
                using (MySqlConnection conn = new MySqlConnection(connString))
                {
                    conn.Open();
                    return work(conn);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(name + ": " + ex.Message);
                return fail(ex);
            }
        }
    }
}
