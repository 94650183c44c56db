/*
 * Checks that a MeasurementFile written sample by sample is gzip-compressed when closed, and that
 * MeasurementFile.Read restores all 49 channels while skipping lines it cannot parse.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using TeamTelemetry_F1_2022.Classes;
using Xunit;

public class MeasurementFileTests
{
    /// <summary>
    /// Every channel gets a distinct value, c * 1.25 + k * 100.5 - 30, so channel 48 of sample 2 is
    /// 60 + 201 - 30 = 231.
    /// </summary>
    static MeasurementSample Sample(int k) =>
        MeasurementSample.FromValues(Enumerable.Range(0, 49).Select(c => c * 1.25 + k * 100.5 - 30).ToArray());

    static string TempDir() => Path.Combine(Path.GetTempPath(), "meas_" + Guid.NewGuid().ToString("N"));

    [Fact]
    public void RecordedLap_IsGzippedAndReadsBackEveryChannel()
    {
        string dir = TempDir();
        string plain = Path.Combine(dir, "20260101_120000_Monza.csv");
        var lap = new MeasurementFile(plain);
        for (int k = 0; k < 3; k++) lap.Append(Sample(k));
        // Closing writes the compressed copy under the plain name plus .gz and deletes the plain
        // file.
        string gz = lap.CloseAndCompress();

        Assert.Equal(plain + ".gz", gz);
        Assert.False(File.Exists(plain));
        using (var src = new GZipStream(File.OpenRead(gz), CompressionMode.Decompress))
        using (var dst = File.Create(plain)) src.CopyTo(dst);

        var read = MeasurementFile.Read(plain);
        Assert.Equal(3, read.Count);
        for (int k = 0; k < 3; k++) Assert.Equal(Sample(k).ToValues(), read[k].ToValues());
        Assert.Equal(Sample(2).worldZ, read[2].worldZ);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void Read_SkipsTruncatedAndMalformedLines()
    {
        string dir = TempDir();
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, "lap.csv");
        string good = MeasurementFile.FormatLine(Sample(1));
        // After the header come two whole samples, a line cut in half, a line whose first field is
        // replaced by x, and an empty line, and only the two whole samples should be read.
        File.WriteAllLines(path, new[] { MeasurementFile.Header, good, good.Substring(0, good.Length / 2), "x" + good.Substring(good.IndexOf(';')), "", good });

        var read = MeasurementFile.Read(path);
        Assert.Equal(2, read.Count);
        Assert.All(read, s => Assert.Equal(Sample(1).ToValues(), s.ToValues()));
        Directory.Delete(dir, true);
    }
}
