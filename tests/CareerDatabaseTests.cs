/*
 * Checks that CareerDatabase creates or opens a SQLite file and that rows written with
 * CareerDatabase.Insert can be read back by column position and found by the kind of SQL the
 * career view runs. Each test instance gets its own temporary folder, which Dispose deletes. The
 * first test opens by folder path and the second by file path, and the second reopens the file to
 * show that the rows are kept.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using TeamTelemetry_F1_2022.Classes;
using Xunit;

public class CareerDatabaseTests : IDisposable
{
    /// <summary>
    /// A GUID-named folder for each test instance, so tests that run side by side never share a
    /// database file.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "tt_career_" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        // Pooled connections keep the database file open, so they are closed first or the
        // recursive delete below would fail on the open file.
        SQLiteConnection.ClearAllPools();
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    /// <summary>
    /// Runs the SQL with named parameters and returns an open reader, which the caller has to close
    /// or dispose.
    /// </summary>
    static SQLiteDataReader Query(SQLiteConnection conn, string sql, params (string, object)[] args)
    {
        SQLiteCommand cmd = conn.CreateCommand();
        cmd.CommandText = sql;
        foreach (var (name, value) in args) cmd.Parameters.AddWithValue(name, value);
        return cmd.ExecuteReader();
    }

    /// <summary>
    /// Only Date, WeekendId and FuelPerLap differ between the rows this builds, so the second test
    /// can tell rows apart by weekend and by fuel.
    /// </summary>
    static CareerRow Race(long date, long weekend, double fuel) => new CareerRow
    {
        Date = date, DateText = "20260314153000", SeasonId = 3000000001, WeekendId = weekend, SessionId = 77,
        SessionType = 10, Track = "Monza", BestLapTime = 81.234, TrackTemperature = 31, AirTemperature = 24,
        TyreWearFL = 40, TyreWearFR = 41, TyreWearRL = 35, TyreWearRR = 36, TyreWearSoftAvrg = 3.5,
        TyreWearMediumAvrg = 2.5, TyreWearHardAvrg = 1.5, FuelPerLap = fuel, Car = "Ferrari", Position = 1,
        GridPosition = 3, FastestLapTime = 81.234, Laps = 53, NumPenalties = 1, PenaltiesTime = 5, PitStops = 1,
        Points = 26, Status = "Finished", FormulaType = 0, Overtakes = 4, LeadingDistance = 120000,
        LapsLeading = 21, StartReaction = 0.35, Online = 1
    };

    [Fact]
    public void Row_written_by_the_program_is_read_back_at_the_positions_of_the_career_view()
    {
        using SQLiteConnection conn = CareerDatabase.Open(dir); // splash's folder path: file made inside
        Assert.True(File.Exists(Path.Combine(dir, CareerDatabase.DefaultFileName)));
        CareerDatabase.Insert(conn, Race(20260314153000123, 55, 1.6));

        using SQLiteDataReader r = Query(conn, "SELECT * FROM Career ORDER BY Date DESC;");
        Assert.True(r.Read());
        // The Career table has 54 columns and the checks below read them by ordinal, so adding or
        // reordering a column shifts the indexes used here.
        Assert.Equal(54, r.FieldCount);
        // Date is read through its string form and parsed, so the check holds whichever integer
        // type the provider returns for the column.
        Assert.Equal(20260314153000123, long.Parse(r["Date"].ToString()!));
        Assert.Equal("20260314153000", r.GetString(1));
        Assert.Equal((3000000001L, 55L, 77L), (r.GetInt64(2), r.GetInt64(3), r.GetInt64(4)));
        Assert.Equal(10, r.GetInt16(5));
        Assert.Equal("Monza", r.GetString(6));
        Assert.Equal(81.234, r.GetDouble(10));
        // Ordinals 15 to 23 in order are track and air temperature, the four tyre wear values,
        // then the soft, medium and hard average wear, all set in Race.
        Assert.Equal(new[] { 31d, 24, 40, 41, 35, 36, 3.5, 2.5, 1.5 }, new[] { 15, 16, 17, 18, 19, 20, 21, 22, 23 }.Select(r.GetDouble));
        Assert.Equal(1.6, r.GetDouble(25));
        Assert.Equal("Ferrari", r.GetString(26));
        Assert.Equal(new short[] { 1, 3 }, new[] { 27, 28 }.Select(r.GetInt16));
        Assert.Equal(r.GetDouble(10), r.GetDouble(29)); // fastest lap counts on exact equality
        Assert.Equal(new short[] { 53, 1, 5, 1, 26 }, new[] { 31, 32, 33, 34, 35 }.Select(r.GetInt16));
        Assert.Equal("Finished", r.GetString(36));
        Assert.Equal(new short[] { 0, 4 }, new[] { 38, 39 }.Select(r.GetInt16));
        Assert.Equal(120000, r.GetInt32(40)); // metres led
        Assert.Equal(21, r.GetInt16(41));
        Assert.Equal(0.35, r.GetDouble(47));
        Assert.Equal(1, r.GetInt16(53));
    }

    [Fact]
    public void Filters_race_preparation_and_delete_match_the_stored_types()
    {
        string file = Path.Combine(dir, "sub", "mine.db"); // file chosen in the Preferences
        using (SQLiteConnection conn = CareerDatabase.Open(file))
        {
            CareerDatabase.Insert(conn, Race(1, 55, 1.5));
            CareerDatabase.Insert(conn, Race(2, 56, 1.7));
        }
        using SQLiteConnection again = CareerDatabase.Open(file); // reopening keeps the rows
        // Given a file path, Open uses that file as the database and creates no default-named file
        // beneath it.
        Assert.False(File.Exists(Path.Combine(file, CareerDatabase.DefaultFileName)));

        // the career view's SQL compares the integer columns with text literals and text parameters
        static int Count(SQLiteDataReader r) { int n = 0; while (r.Read()) n++; r.Close(); return n; }
        // Both rows share the season, so the text literal has to match both integer values.
        Assert.Equal(2, Count(Query(again, "SELECT * FROM Career WHERE SeasonId = '3000000001' ORDER BY Date DESC;")));
        // WeekEndId differs in case from WeekendId, and SQLite matches column names without regard
        // to case.
        Assert.Equal(1, Count(Query(again, "SELECT * FROM Career WHERE WeekEndId = '56' ORDER BY Date DESC;")));
        Assert.Equal(2, Count(Query(again, "SELECT * FROM Career WHERE Track=@track AND FormulaType = @formulaType AND (SessionType > 9);",
            ("@track", "Monza"), ("@formulaType", "0"))));
        Assert.Equal(1, Count(Query(again, "SELECT * FROM Career WHERE WeekendId = @weekendId", ("@weekendId", "55"))));

        // Deleting by the text "1" removes the row whose integer Date is 1, which leaves only the
        // race with 1.7 fuel per lap.
        Query(again, "DELETE FROM Career WHERE Date = @date;", ("@date", "1")).Close();
        using SQLiteDataReader left = Query(again, "SELECT * FROM Career;");
        Assert.True(left.Read());
        Assert.Equal(1.7, left.GetDouble(25));
        Assert.False(left.Read());
    }
}
