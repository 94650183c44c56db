using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;

namespace TeamTelemetry_F1_2022.Classes
{
    /// <summary>
    /// One telemetry frame of the player car, as the recorder writes it and LoadMeasurement reads
    /// it back into the mR_ buffers.
    /// </summary>
    public class MeasurementSample
    {
        public double sector, lapTime, engine, speed, throttle, gear, brake;
        public double susFL, susFR, susRL, susRR, susVelFL, susVelFR, susVelRL, susVelRR;
        public double gLat, gLon, gVer, gGes, yaw, pitch, roll;
        public double tempSurfaceFL, tempSurfaceFR, tempSurfaceRL, tempSurfaceRR;
        public double tempInnerFL, tempInnerFR, tempInnerRL, tempInnerRR;
        public double tyrePressureFL, tyrePressureFR, tyrePressureRL, tyrePressureRR;
        public double brakeFL, brakeFR, brakeRL, brakeRR;
        public double wheelSlipFL, wheelSlipFR, wheelSlipRL, wheelSlipRR;
        public double wheelSpeedFL, wheelSpeedFR, wheelSpeedRL, wheelSpeedRR;
        public double lapDistance, worldX, worldZ;

        // Column order of the file, the same as the header line.
        public double[] ToValues() => new[] { sector, lapTime, engine, speed, throttle, gear, brake,
            susFL, susFR, susRL, susRR, susVelFL, susVelFR, susVelRL, susVelRR,
            gLat, gLon, gVer, gGes, yaw, pitch, roll,
            tempSurfaceFL, tempSurfaceFR, tempSurfaceRL, tempSurfaceRR,
            tempInnerFL, tempInnerFR, tempInnerRL, tempInnerRR,
            tyrePressureFL, tyrePressureFR, tyrePressureRL, tyrePressureRR,
            brakeFL, brakeFR, brakeRL, brakeRR,
            wheelSlipFL, wheelSlipFR, wheelSlipRL, wheelSlipRR,
            wheelSpeedFL, wheelSpeedFR, wheelSpeedRL, wheelSpeedRR,
            lapDistance, worldX, worldZ };

        public static MeasurementSample FromValues(double[] v)
        {
            int i = 0;
            return new MeasurementSample
            {
                sector = v[i++], lapTime = v[i++], engine = v[i++], speed = v[i++], throttle = v[i++], gear = v[i++], brake = v[i++],
                susFL = v[i++], susFR = v[i++], susRL = v[i++], susRR = v[i++], susVelFL = v[i++], susVelFR = v[i++], susVelRL = v[i++], susVelRR = v[i++],
                gLat = v[i++], gLon = v[i++], gVer = v[i++], gGes = v[i++], yaw = v[i++], pitch = v[i++], roll = v[i++],
                tempSurfaceFL = v[i++], tempSurfaceFR = v[i++], tempSurfaceRL = v[i++], tempSurfaceRR = v[i++],
                tempInnerFL = v[i++], tempInnerFR = v[i++], tempInnerRL = v[i++], tempInnerRR = v[i++],
                tyrePressureFL = v[i++], tyrePressureFR = v[i++], tyrePressureRL = v[i++], tyrePressureRR = v[i++],
                brakeFL = v[i++], brakeFR = v[i++], brakeRL = v[i++], brakeRR = v[i++],
                wheelSlipFL = v[i++], wheelSlipFR = v[i++], wheelSlipRL = v[i++], wheelSlipRR = v[i++],
                wheelSpeedFL = v[i++], wheelSpeedFR = v[i++], wheelSpeedRL = v[i++], wheelSpeedRR = v[i++],
                lapDistance = v[i++], worldX = v[i++], worldZ = v[i++]
            };
        }
    }

    /// <summary>
    /// A recorded lap: one sample per line, values separated by ';' in invariant culture, after
    /// one header line. The recorder keeps one open per lap and gzips it when the lap ends.
    /// </summary>
    public class MeasurementFile : IDisposable
    {
        public const string Header = "sector;lapTime;engine;speed;throttle;gear;brake;susFL;susFR;susRL;susRR;susVelFL;susVelFR;susVelRL;susVelRR;"
            + "gLat;gLon;gVer;gGes;yaw;pitch;roll;tempSurfaceFL;tempSurfaceFR;tempSurfaceRL;tempSurfaceRR;tempInnerFL;tempInnerFR;tempInnerRL;tempInnerRR;"
            + "tyrePressureFL;tyrePressureFR;tyrePressureRL;tyrePressureRR;brakeFL;brakeFR;brakeRL;brakeRR;wheelSlipFL;wheelSlipFR;wheelSlipRL;wheelSlipRR;"
            + "wheelSpeedFL;wheelSpeedFR;wheelSpeedRL;wheelSpeedRR;lapDistance;worldX;worldZ";
        static readonly int columns = Header.Split(';').Length;

        public string Path { get; }
        public int Count { get; private set; }
        StreamWriter writer;

        // Creates the file (and its folder) and writes the header.
        public MeasurementFile(string path)
        {
            Path = path;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path))!);
            writer = new StreamWriter(path, false);
            writer.WriteLine(Header);
        }

        public void Append(MeasurementSample s)
        {
            writer.WriteLine(FormatLine(s));
            Count++;
        }

        /// <summary>
        /// Closes the file, writes it GZip-compressed to Path + ".gz" and deletes the plain file.
        /// Returns the path of the .gz file.
        /// </summary>
        public string CloseAndCompress()
        {
            Dispose();
            string gzPath = Path + ".gz";
            using (FileStream source = File.OpenRead(Path))
            using (FileStream target = File.Create(gzPath))
            using (GZipStream gzip = new GZipStream(target, CompressionLevel.Optimal))
            {
                source.CopyTo(gzip);
            }
            File.Delete(Path);
            return gzPath;
        }

        public void Dispose()
        {
            writer?.Dispose();
            writer = null!;
        }

        // Seven significant digits keep the game's float values as sent.
        public static string FormatLine(MeasurementSample s)
        {
            double[] v = s.ToValues();
            string[] parts = new string[v.Length];
            for (int i = 0; i < v.Length; i++) parts[i] = v[i].ToString("G7", CultureInfo.InvariantCulture);
            return string.Join(";", parts);
        }

        // Null for the header and for a line that is cut short or does not hold numbers.
        public static MeasurementSample? ParseLine(string line)
        {
            string[] parts = line.Split(';');
            if (parts.Length != columns) return null;
            double[] v = new double[columns];
            for (int i = 0; i < columns; i++)
            {
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i])) return null;
            }
            return MeasurementSample.FromValues(v);
        }

        // Reads every whole sample of a plain (not compressed) file; broken lines are skipped.
        public static List<MeasurementSample> Read(string path)
        {
            List<MeasurementSample> samples = new List<MeasurementSample>();
            foreach (string line in File.ReadLines(path))
            {
                MeasurementSample? s = ParseLine(line);
                if (s != null) samples.Add(s);
            }
            return samples;
        }
    }
}
