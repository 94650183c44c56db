using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using TeamTelemetry_F1_2022.Classes;

namespace TeamTelemetry_F1_2022
{
    // Local database: the Career table of the career view and the race preparation
    public partial class MainWindow
    {
        public static SQLiteConnection sqlite_conn = new SQLiteConnection();
        public static SQLiteCommand sqlite_cmd = new SQLiteCommand();
        public static SQLiteDataReader sqlite_datareader = null!;

        // Season id -> season name, from CareerSeasonIDTable.csv (TabWindow.getSeasonIdTable)
        public static Dictionary<string, string> CareerSessionIdTable = new Dictionary<string, string>();

        /// <summary>
        /// Opens the SQLite file at pathDatabase (a folder gets the default file inside it) and
        /// creates file and table when missing. An open connection to the same file is kept.
        /// </summary>
        public static void Datenbank_Laden()
        {
            string file = Path.GetFullPath(CareerDatabase.DatabaseFile(pathDatabase));
            if (sqlite_conn.State == ConnectionState.Open && sqlite_conn.FileName == file)
            {
                return;
            }
            sqlite_conn.Dispose();
            sqlite_conn = CareerDatabase.Open(file);
            Console.WriteLine("Local database opened: " + file);
        }

        /// <summary>
        /// Called by the receiver when the player's session ends: writes one Career row for the
        /// player while the local database is in use.
        /// </summary>
        public static void CareerInsertSession()
        {
            if (!pDatabase)
            {
                return;
            }
            try
            {
                Datenbank_Laden();
                int p = m_playerCarIndex;
                int laps = data_lap[p];
                DateTime now = DateTime.Now;
                CareerRow row = new CareerRow
                {
                    Date = long.Parse(now.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture)),
                    DateText = now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture),
                    SeasonId = m_seasonLinkIdentifier,
                    WeekendId = m_weekendLinkIdentifier,
                    SessionId = m_sessionLinkIdentifier,
                    SessionType = m_sessionType,
                    Track = mTrack[m_trackId],
                    TrackId = m_trackId,
                    SessionLength = m_sessionLength,
                    AiDifficulty = m_aiDifficulty,
                    BestLapTime = temp_bestLap[p],
                    BestSector1 = temp_bestS1R[p],
                    BestSector2 = temp_bestS2R[p],
                    BestSector3 = temp_bestS3R[p],
                    TopSpeed = m_car_topSpeed[p],
                    TrackTemperature = m_trackTemperature,
                    AirTemperature = m_airTemperature,
                    TyreWearFL = m_tyresWear[p, 2], // wheel order RL, RR, FL, FR
                    TyreWearFR = m_tyresWear[p, 3],
                    TyreWearRL = m_tyresWear[p, 0],
                    TyreWearRR = m_tyresWear[p, 1],
                    TyreWearSoftAvrg = data_tyreWearSoftAvrg[p],
                    TyreWearMediumAvrg = data_tyreWearMediumAvrg[p],
                    TyreWearHardAvrg = data_tyreWearHardAvrg[p],
                    TyreWearInterAvrg = data_tyreWearInterAvrg[p],
                    TyreWearSuperSoftAvrg = data_tyreWearSuperSoftAvrg[p],
                    TyreWearWetAvrg = data_tyreWearWetAvrg[p],
                    // data_fuel is the fuel in the tank at the end of each lap
                    FuelPerLap = laps > 1 ? (data_fuel[p, 1] - data_fuel[p, laps]) / (laps - 1) : 0,
                    Car = SessionResults.TeamName(m_teamId[p]),
                    TeamId = m_teamId[p],
                    // practice and qualifying have no final classification: the live position counts
                    Position = m_finalPosition[p] > 0 ? m_finalPosition[p] : m_carPosition[p],
                    GridPosition = m_gridPosition[p],
                    TotalRaceTime = m_finalTotalRaceTime[p],
                    Laps = laps,
                    NumPenalties = m_finalNumPenalties[p],
                    PenaltiesTime = m_finalPenaltiesTime[p],
                    PitStops = m_numPitStops[p],
                    Points = m_finalPoints[p],
                    ResultStatus = m_resultStatus[p],
                    Status = mResultStatus[m_resultStatus[p]],
                    FormulaType = m_era,
                    Overtakes = m_overtakes[p],
                    LeadingDistance = (int)m_leadingDistance[p],
                    LapsLeading = m_lapsLeading[p],
                    PlayerCarIndex = p,
                    NumCars = m_num_cars_calc,
                    TopSpeedTrap = m_car_topSpeedF1[p],
                    DriverName = driverName[m_driverIdAbr[p]],
                    StartReaction = m_startReaction,
                    FastestLapCar = m_fastestLapCar,
                    ProgramVersion = teamtelemetry_version,
                    TtId = ttId,
                    Online = m_networkGame
                };
                // The career view counts a fastest lap when both lap-time columns are equal
                row.FastestLapTime = row.FastestLapCar == p ? row.BestLapTime : temp_FastestLapTime;
                CareerDatabase.Insert(sqlite_conn, row);
                SimpleDebugText(DateTime.Now.ToString() + ": Session written to local database (" + row.Track + ", " + mSession2[row.SessionType] + ").");
            }
            catch (Exception ex)
            {
                SimpleDebugText(DateTime.Now.ToString() + ": Can't write session to local database (Reason: " + ex.Message + ").");
            }
        }
    }
}
