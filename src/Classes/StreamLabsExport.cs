/*
 * Overwrites the same files in folder on every call, so an overlay reading them always sees the
 * latest player values.
 */
using System.IO;
using Newtonsoft.Json;

namespace TeamTelemetry_F1_2022.Classes
{
    // Player values for stream overlays: one text file per value and/or one JSON file
    public static class StreamLabsExport
    {
        public static void Write(string folder, bool textFiles, bool json, int position, int lap, string lastLap, string bestLap)
        {
            Directory.CreateDirectory(folder);
            if (textFiles)
            {
                File.WriteAllText(Path.Combine(folder, "position.txt"), position.ToString());
                File.WriteAllText(Path.Combine(folder, "lap.txt"), lap.ToString());
                File.WriteAllText(Path.Combine(folder, "lastlap.txt"), lastLap);
                File.WriteAllText(Path.Combine(folder, "bestlap.txt"), bestLap);
            }
            if (json)
            {
                // The anonymous object's property names become the JSON keys: position, lap,
                // lastLap, bestLap.
                File.WriteAllText(Path.Combine(folder, "teamtelemetry.json"), JsonConvert.SerializeObject(new { position, lap, lastLap, bestLap }, Formatting.Indented));
            }
        }
    }
}
