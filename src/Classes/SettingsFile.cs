/*
 * Keeps every setting as text in one in-memory map: Load fills it from a file, the typed Set
 * overloads write invariant-culture text into it, the typed Get overloads parse it back with a
 * fallback default, and Save writes the whole map out. Array overloads expand one key into indexed
 * keys, so each element is an ordinary entry. Keys read from a file but never set again stay in
 * the map and are written back by Save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace TeamTelemetry_F1_2022.Classes
{
    /// <summary>
    /// The settings file (Default_TT2022.ttSettings): plain text, one "key=value" line per setting,
    /// numbers in invariant culture, arrays as "key.0=..", "key.1=..". Lines without '=' are skipped,
    /// and a value that does not parse gives the caller's default.
    /// </summary>
    public class SettingsFile
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// A missing file gives an empty object, so every Get returns its default.
        /// </summary>
        public static SettingsFile Load(string path)
        {
            SettingsFile file = new SettingsFile();
            if (!File.Exists(path))
                return file;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                // Skips lines without '=' and lines starting with '=', which would have an empty
                // key.
                if (eq <= 0)
                    continue;
                // Only the key is trimmed. The split is at the first '=', so "a=b=c" stores "b=c"
                // under "a", and a repeated key keeps its last value.
                file.values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
            }
            return file;
        }

        public void Save(string path)
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values)
                lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(path, lines);
        }

        //A value must stay on its line
        public void Set(string key, string value) => values[key] = (value ?? "").Replace("\r", " ").Replace("\n", " ");
        /// <summary>
        /// Get accepts "1"/"0" and also "true"/"false" in any case.
        /// </summary>
        public void Set(string key, bool value) => values[key] = value ? "1" : "0";
        public void Set(string key, int value) => values[key] = value.ToString(CultureInfo.InvariantCulture);
        public void Set(string key, uint value) => values[key] = value.ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// The "R" format makes the text parse back to the same double.
        /// </summary>
        public void Set(string key, double value) => values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        public void Set(string key, string[] array) => SetAll(key, array, Set);
        public void Set(string key, int[] array) => SetAll(key, array, Set);
        public void Set(string key, bool[] array) => SetAll(key, array, Set);
        public void Set(string key, double[] array) => SetAll(key, array, Set);
        /// <summary>
        /// Only keys key.0 to key.(n-1) are written, so entries beyond a shorter array stay in the
        /// map.
        /// </summary>
        private static void SetAll<T>(string key, T[] array, Action<string, T> set)
        {
            for (int i = 0; i < array.Length; i++)
                set(key + "." + i, array[i]);
        }

        public string Get(string key, string def) => values.TryGetValue(key, out string? v) ? v : def;
        public bool Get(string key, bool def)
        {
            // A missing key reads as "", which matches no case and gives def.
            string v = Get(key, "").Trim();
            if (v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
            if (v == "0" || v.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
            return def;
        }
        /// <summary>
        /// Overflowing or non-numeric text gives def, so "3000000000" read as int returns def.
        /// </summary>
        public int Get(string key, int def) => int.TryParse(Get(key, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : def;
        public uint Get(string key, uint def) => uint.TryParse(Get(key, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out uint v) ? v : def;
        public double Get(string key, double def) => double.TryParse(Get(key, ""), NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : def;

        //Arrays are filled in place: an entry missing in the file keeps its current value
        public void Get(string key, string[] array) => GetAll(key, array, Get);
        public void Get(string key, int[] array) => GetAll(key, array, Get);
        public void Get(string key, bool[] array) => GetAll(key, array, Get);
        public void Get(string key, double[] array) => GetAll(key, array, Get);
        /// <summary>
        /// The current element is the default, which is why a missing entry keeps its value.
        /// </summary>
        private static void GetAll<T>(string key, T[] array, Func<string, T, T> get)
        {
            for (int i = 0; i < array.Length; i++)
                array[i] = get(key + "." + i, array[i]);
        }
    }
}
