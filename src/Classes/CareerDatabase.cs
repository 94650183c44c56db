using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace TeamTelemetry_F1_2022.Classes
{
    /// <summary>
    /// One row of the local Career table: one finished session of the player. Each field carries
    /// the name of its column; the comment gives its position in the table.
    /// </summary>
    public class CareerRow
    {
        public long Date;                  // 0  yyyyMMddHHmmssfff, also the row's id (delete)
        public string DateText = "";       // 1  date text as convertDatum reads it
        public long SeasonId;              // 2
        public long WeekendId;             // 3
        public long SessionId;             // 4
        public int SessionType;            // 5  0..13, mSession2
        public string Track = "";          // 6  mTrack name
        public int TrackId;                // 7
        public int SessionLength;          // 8
        public int AiDifficulty;           // 9
        public double BestLapTime;         // 10 s
        public double BestSector1;         // 11 s
        public double BestSector2;         // 12 s
        public double BestSector3;         // 13 s
        public double TopSpeed;            // 14 km/h
        public double TrackTemperature;    // 15 °C
        public double AirTemperature;      // 16 °C
        public double TyreWearFL;          // 17 % at the end
        public double TyreWearFR;          // 18
        public double TyreWearRL;          // 19
        public double TyreWearRR;          // 20
        public double TyreWearSoftAvrg;    // 21 % per lap on the compound
        public double TyreWearMediumAvrg;  // 22
        public double TyreWearHardAvrg;    // 23
        public double TyreWearInterAvrg;   // 24
        public double FuelPerLap;          // 25 kg
        public string Car = "";            // 26 team name
        public int Position;               // 27
        public int GridPosition;           // 28
        public double FastestLapTime;      // 29 s, fastest lap of the session
        public double TotalRaceTime;       // 30 s
        public int Laps;                   // 31
        public int NumPenalties;           // 32
        public int PenaltiesTime;          // 33 s
        public int PitStops;               // 34
        public int Points;                 // 35
        public string Status = "";         // 36 mResultStatus text
        public int ResultStatus;           // 37
        public int FormulaType;            // 38 era, mSessionEra
        public int Overtakes;              // 39
        public int LeadingDistance;        // 40 metres led
        public int LapsLeading;            // 41
        public int PlayerCarIndex;         // 42
        public int TeamId;                 // 43
        public int NumCars;                // 44
        public double TopSpeedTrap;        // 45 km/h, the game's speed trap
        public string DriverName = "";     // 46
        public double StartReaction;       // 47 s
        public double TyreWearSuperSoftAvrg; // 48
        public double TyreWearWetAvrg;     // 49
        public int FastestLapCar;          // 50 car index, -1 none
        public string ProgramVersion = ""; // 51
        public long TtId;                  // 52
        public int Online;                 // 53 1 network (online) game, 0 offline
    }

    /// <summary>
    /// The local SQLite database of the career view and the race preparation. CareerDatabaseLoad
    /// and UpdateRacePrep read the columns by position, so the order below is fixed.
    /// </summary>
    public static class CareerDatabase
    {
        public const string DefaultFileName = "Career.db";

        public const string CreateTable = @"CREATE TABLE IF NOT EXISTS Career (
            Date INTEGER, DateText TEXT, SeasonId INTEGER, WeekendId INTEGER, SessionId INTEGER,
            SessionType INTEGER, Track TEXT, TrackId INTEGER, SessionLength INTEGER, AiDifficulty INTEGER,
            BestLapTime REAL, BestSector1 REAL, BestSector2 REAL, BestSector3 REAL, TopSpeed REAL,
            TrackTemperature REAL, AirTemperature REAL, TyreWearFL REAL, TyreWearFR REAL, TyreWearRL REAL,
            TyreWearRR REAL, TyreWearSoftAvrg REAL, TyreWearMediumAvrg REAL, TyreWearHardAvrg REAL, TyreWearInterAvrg REAL,
            FuelPerLap REAL, Car TEXT, Position INTEGER, GridPosition INTEGER, FastestLapTime REAL,
            TotalRaceTime REAL, Laps INTEGER, NumPenalties INTEGER, PenaltiesTime INTEGER, PitStops INTEGER,
            Points INTEGER, Status TEXT, ResultStatus INTEGER, FormulaType INTEGER, Overtakes INTEGER,
            LeadingDistance INTEGER, LapsLeading INTEGER, PlayerCarIndex INTEGER, TeamId INTEGER, NumCars INTEGER,
            TopSpeedTrap REAL, DriverName TEXT, StartReaction REAL, TyreWearSuperSoftAvrg REAL, TyreWearWetAvrg REAL,
            FastestLapCar INTEGER, ProgramVersion TEXT, TtId INTEGER, Online INTEGER);";

        /// <summary>
        /// pathDatabase is a folder (the splash sets ...\Database) or a file chosen in the
        /// Preferences. A folder, or a new path without extension, gets the default file inside it.
        /// </summary>
        public static string DatabaseFile(string pathDatabase)
        {
            if (!File.Exists(pathDatabase) && (Directory.Exists(pathDatabase) || Path.GetExtension(pathDatabase) == ""))
                return Path.Combine(pathDatabase, DefaultFileName);
            return pathDatabase;
        }

        /// <summary>
        /// Opens the database, creating its folder, the file and the Career table when missing.
        /// </summary>
        public static SQLiteConnection Open(string pathDatabase)
        {
            string file = DatabaseFile(pathDatabase);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file))!);
            SQLiteConnection conn = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = file }.ConnectionString);
            conn.Open();
            using (SQLiteCommand cmd = new SQLiteCommand(CreateTable, conn))
            {
                cmd.ExecuteNonQuery();
            }
            return conn;
        }

        public static void Insert(SQLiteConnection conn, CareerRow row)
        {
            var fields = typeof(CareerRow).GetFields();
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "INSERT INTO Career (" + string.Join(", ", fields.Select(f => f.Name)) +
                    ") VALUES (" + string.Join(", ", fields.Select(f => "@" + f.Name)) + ");";
                foreach (var f in fields)
                    cmd.Parameters.AddWithValue("@" + f.Name, f.GetValue(row));
                cmd.ExecuteNonQuery();
            }
        }
    }
}
