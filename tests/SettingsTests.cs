/*
 * Tests that SettingsFile saves and reloads values, and that it falls back to defaults on bad
 * input. The first test writes seven kinds of value under a culture that uses a decimal comma,
 * then checks that the file holds a decimal point. It reloads the file and compares each value,
 * and array reads fill the caller's array in place. The second test feeds malformed lines and a
 * missing file, and expects each Get to return its default.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using TeamTelemetry_F1_2022.Classes;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void Settings_RoundTripEveryTypeInInvariantCulture()
    {
        // A unique temp name per run keeps runs apart, and the finally block deletes the file.
        string path = Path.Combine(Path.GetTempPath(), "tt_" + Guid.NewGuid().ToString("N") + ".ttSettings");
        // The thread culture is saved here and restored in finally, so later tests on this thread
        // are unaffected.
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");   //decimal comma must not reach the file
        try
        {
            var file = new SettingsFile();
            file.Set("pDebugInfo", true);
            file.Set("pSpeed", 2);
            // This value is above int.MaxValue, so the round trip must keep the full unsigned
            // value.
            file.Set("tabCycleButton", 0x80000000u);
            file.Set("pStatFontSize", 13.5);
            // The value holds an '=' of its own, so the reader must keep everything after the
            // key's first '='.
            file.Set("racingHubUrl", "http://127.0.0.1:5080/a=b");
            file.Set("multiNames", new[] { "AAA", "", "line\nbreak" });
            file.Set("widgetSize", new[] { 0.75, 2.0 });
            file.Save(path);
            Assert.Contains("pStatFontSize=13.5", File.ReadAllLines(path));

            var read = SettingsFile.Load(path);
            Assert.True(read.Get("pDebugInfo", false));
            Assert.Equal(2, read.Get("pSpeed", 1));
            Assert.Equal(0x80000000u, read.Get("tabCycleButton", 0u));
            Assert.Equal(13.5, read.Get("pStatFontSize", 12.0));
            Assert.Equal("http://127.0.0.1:5080/a=b", read.Get("racingHubUrl", ""));
            string[] names = { "x", "x", "x", "keep" };
            read.Get("multiNames", names);
            // Only the three stored entries are overwritten and "keep" survives, and the embedded
            // newline comes back as a space.
            Assert.Equal(new[] { "AAA", "", "line break", "keep" }, names);
            // The array is sized beforehand because Get fills it rather than returning one.
            double[] sizes = new double[2];
            read.Get("widgetSize", sizes);
            Assert.Equal(new[] { 0.75, 2.0 }, sizes);
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
            File.Delete(path);
        }
    }

    [Fact]
    public void Settings_MalformedOrMissingValuesKeepDefaults()
    {
        string path = Path.Combine(Path.GetTempPath(), "tt_" + Guid.NewGuid().ToString("N") + ".ttSettings");
        // Of these lines only udpPort=20800 parses. The others are a line with no '=', an empty
        // key, a non-number, a non-boolean and an empty value.
        File.WriteAllLines(path, new[] { "garbage line", "=novalue", "pSpeed=fast", "pDebugInfo=maybe", "udpPort=20800", "onlineFrequence=" });
        try
        {
            var read = SettingsFile.Load(path);
            Assert.Equal(1, read.Get("pSpeed", 1));
            Assert.False(read.Get("pDebugInfo", false));
            Assert.Equal(20800, read.Get("udpPort", 20777));
            Assert.Equal(60, read.Get("onlineFrequence", 60));
            Assert.Equal(7, read.Get("notThere", 7));
        }
        finally { File.Delete(path); }

        // The finally block has already deleted the file, so this loads from a path that does not
        // exist.
        var missing = SettingsFile.Load(path);     //no file: every default
        Assert.Equal(20777, missing.Get("udpPort", 20777));
    }
}
