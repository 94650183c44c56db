using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TeamTelemetry_F1_2022.Classes
{
    // One line of the final classification (times already formatted by the caller)
    public class ResultEntry
    {
        public int CarIndex { get; set; }
        public int Position { get; set; }
        public string Driver { get; set; } = "";
        public string Team { get; set; } = "";
        public string BestLap { get; set; } = "";
        public string TotalTime { get; set; } = "";
        public int PenaltiesTime { get; set; }
        public int NumPenalties { get; set; }
        public int Points { get; set; }
        public string Status { get; set; } = "";
        // racingHub user mapped to the car slot ("" none)
        public string User { get; set; } = "";
    }

    public static class SessionResults
    {
        // F1 22 team ids (others are shown by number)
        private static readonly string[] teams = { "Mercedes", "Ferrari", "Red Bull Racing", "Williams", "Aston Martin", "Alpine", "Alpha Tauri", "Haas", "McLaren", "Alfa Romeo" };

        public static string TeamName(int teamId)
        {
            if (teamId >= 0 && teamId < teams.Length) return teams[teamId];
            return teamId == 104 ? "My Team" : "Team " + teamId;
        }

        // Results file: title line, header, one line per car by position (; separated like the other csv files)
        public static string Format(string title, IEnumerable<ResultEntry> rows)
        {
            var sb = new StringBuilder();
            sb.AppendLine(title);
            sb.AppendLine("Pos;Driver;Team;Best Lap;Total Time;Penalties;Penalty Time;Points;Status");
            foreach (var r in rows.OrderBy(r => r.Position))
            {
                sb.AppendLine(r.Position + ";" + r.Driver + ";" + r.Team + ";" + r.BestLap + ";" + r.TotalTime + ";" + r.NumPenalties + ";" + r.PenaltiesTime + "s;" + r.Points + ";" + r.Status);
            }
            return sb.ToString();
        }

        // Writes the file into folder (created if missing) and returns its path
        public static string Save(string folder, string fileName, string title, IEnumerable<ResultEntry> rows)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, fileName);
            File.WriteAllText(path, Format(title, rows));
            return path;
        }
    }
}
