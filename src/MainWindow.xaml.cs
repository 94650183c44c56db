/*
 * Holds the program-wide state as statics of the main window: the long-lived secondary windows,
 * the paths the splash screen fills, the values of TeamTelemetry.ini, and the lookup tables that
 * turn the game's numeric codes into text. The constructor counts the start, writes the ini back,
 * starts the background parts, and runs a one-second timer that refreshes the status label.
 * ReadIniFile and WriteIniFile form a key=value round trip over the same twelve keys, so
 * telemetryIni must be set before a MainWindow is built. The debug helpers append to debugfile
 * under one lock, and the formatters turn lap times, date texts and weather codes into display
 * values.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using MahApps.Metro.IconPacks;

namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        // The windows live as long as the program; the splash reaches windowPreferences before any MainWindow exists
        public static Preferences windowPreferences = new Preferences();
        /// <summary>
        /// Like windowPreferences, these are built once at type initialisation and never replaced
        /// in the code shown here. Callers bring the same instance up again with Show and Activate.
        /// </summary>
        public static TabWindow windowTab = new TabWindow();
        public static StatsWindow windowStats = new StatsWindow();
        public static RaceTimingTable windowRaceTimingTable = new RaceTimingTable();
        public static VehicleStatus windowVehicleStatus = new VehicleStatus();

        //Paths (set by the splash screen)
        public static string telemetryDirectory = "";
        /// <summary>
        /// WriteIniFile overwrites this file. ReadIniFile instead builds its own path from the
        /// directory it is given.
        /// </summary>
        public static string telemetryIni = "";
        public static string pathMeasString = "";
        public static string pathResultString = "";
        public static string pathSetupString = "";
        public static string pathTracks = "";
        public static string pathDatabase = "";
        public static string pathStreamLabs = "";
        public static string pathMultiplayerSessionID = "";
        public static string telemetryCareerSeasonIDTable = "";
        public static string telemetryDirectory2021 = "";
        public static string debugfile = "";
        public static string pathSettings = "";

        //Version
        public static string teamtelemetry_version = "";
        public static string versionWeb = "";
        public static string changeLogText = "";

        //TeamTelemetry.ini: server, account, offline mode and counters
        public static string TThost = "127.0.0.1";
        public static string TThostAbout = "127.0.0.1";
        public static string port = "3306";
        public static string database = "teamtelemetry";
        public static string username = "tt_user";
        public static string mysql_password = "tt_local";
        public static string connString = "";
        public static int ttId = 0;
        public static string ttKey = "";
        /// <summary>
        /// This is read back as true only from the exact text "True", which is what WriteIniFile
        /// writes for a true bool.
        /// </summary>
        public static bool pOffline = false;
        public static int TT_AppStarted = 0;
        public static int TT_Crashes = 0;
        public static long TT_DistanceDriven = 0;       // whole metres
        public static int TT_SurveyDone = 0;

        //Setup export (tab window)
        public static string setupName = "";
        public static string setupComment = "";

        /// <summary>
        /// Serialises the appends in SimpleDebugTextIgnore, so lines written from several threads
        /// do not collide on the file.
        /// </summary>
        private static readonly object debugLock = new object();

        //Lookups of the F1 22 UDP specification
        public static string[] mTrack = { "Melbourne", "Paul_Ricard", "Shanghai", "Sakhir", "Catalunya", "Monaco", "Montreal", "Silverstone", "Hockenheim", "Hungaroring", "Spa", "Monza", "Singapore", "Suzuka", "Abu_Dhabi", "Texas", "Brazil", "Austria", "Sochi", "Mexico", "Baku", "Sakhir_Short", "Silverstone_Short", "Texas_Short", "Suzuka_Short", "Hanoi", "Zandvoort", "Imola", "Portimao", "Jeddah", "Miami" };
        // Full race laps, circuit, country
        public static string[,] trackInformation = {
            { "58", "Albert Park", "Australia" }, { "53", "Paul Ricard", "France" }, { "56", "Shanghai", "China" }, { "57", "Sakhir", "Bahrain" },
            { "66", "Catalunya", "Spain" }, { "78", "Monaco", "Monaco" }, { "70", "Montreal", "Canada" }, { "52", "Silverstone", "Great Britain" },
            { "67", "Hockenheim", "Germany" }, { "70", "Hungaroring", "Hungary" }, { "44", "Spa-Francorchamps", "Belgium" }, { "53", "Monza", "Italy" },
            { "61", "Marina Bay", "Singapore" }, { "53", "Suzuka", "Japan" }, { "58", "Yas Marina", "Abu Dhabi" }, { "56", "Circuit of the Americas", "USA" },
            { "71", "Interlagos", "Brazil" }, { "71", "Red Bull Ring", "Austria" }, { "53", "Sochi", "Russia" }, { "71", "Hermanos Rodriguez", "Mexico" },
            { "51", "Baku", "Azerbaijan" }, { "87", "Sakhir Short", "Bahrain" }, { "52", "Silverstone Short", "Great Britain" }, { "56", "Circuit of the Americas Short", "USA" },
            { "53", "Suzuka Short", "Japan" }, { "65", "Hanoi", "Vietnam" }, { "72", "Zandvoort", "Netherlands" }, { "63", "Imola", "Italy" },
            { "66", "Portimao", "Portugal" }, { "50", "Jeddah", "Saudi Arabia" }, { "57", "Miami", "USA" } };
        /// <summary>
        /// Each lookup array is indexed directly by the game's numeric code, so order matters:
        /// sessionLength[4] is "Medium" and mSession2[10] is "R". The rows of trackInformation line
        /// up with mTrack in the same way, so track id 7 is Silverstone in both.
        /// </summary>
        public static string[] sessionLength = { "None", "", "Very Short", "Short", "Medium", "Medium Long", "Long", "Full" };
        public static string[] mSession2 = { "Unknown", "P1", "P2", "P3", "Short P", "Q1", "Q2", "Q3", "Short Q", "OSQ", "R", "R2", "R3", "Time Trial" };
        public static string[] mSessionEra = { "Modern", "Classic", "F2", "Generic", "Beta", "Supercars", "Esports", "F2 2021" };
        public static string[] mResultStatus = { "Invalid", "Inactive", "Active", "Finished", "DNF", "Disqualified", "Not classified", "Retired" };
        // Visual tyre compound -> image (the art itself is not part of this program: blank placeholders)
        public static string[] mTyreImg = CreateTyreImages();

        /// <summary>
        /// A DispatcherTimer raises Tick on the UI thread, so the handler may write lb_status
        /// directly.
        /// </summary>
        private DispatcherTimer statusTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public MainWindow()
        {
            InitializeComponent();
            Application.Current.MainWindow = this;

            //Count starts in TeamTelemetry.ini
            TT_AppStarted++;
            // The increased start counter is written back at once, so the count persists even if
            // no later write happens.
            WriteIniFile();

            StartTelemetry();
            StartLiveViews();
            StartOnlineUpload();
            StartStreamLabs();

            // The track and session text is shown only for a track id inside mTrack (0..30). Any
            // other id shows "-".
            statusTimer.Tick += (s, e) => lb_status.Content = "UDP port " + udpPort + " - Packets received: " + packetsReceived + " - Session: " + (m_trackId >= 0 && m_trackId < mTrack.Length ? mTrack[m_trackId] + " " + mSession2[m_sessionType] : "-");
            statusTimer.Start();
        }

        /// <summary>
        /// Builds 23 relative image paths indexed by visual compound code; for example, index 16
        /// gives "Images/tyre_16.png".
        /// </summary>
        private static string[] CreateTyreImages()
        {
            string[] img = new string[23];
            for (int i = 0; i < img.Length; i++)
            {
                img[i] = "Images/tyre_" + i + ".png";
            }
            return img;
        }

        /// <summary>
        /// A TT_SurveyDone of 0 opens the first survey and 1 opens the second. Any other value
        /// opens no survey.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Surveys: the first until it is done or declined, then the short one
            if (TT_SurveyDone == 0)
            {
                new Survey().Show();
            }
            else if (TT_SurveyDone == 1)
            {
                new Survey_2021_12().Show();
            }
        }

        private void btn_TabWindow_Click(object sender, RoutedEventArgs e)
        {
            pTab = true;
            windowTab.Show();
            windowTab.Activate();
        }

        private void btn_Preferences_Click(object sender, RoutedEventArgs e)
        {
            windowPreferences.Show();
            windowPreferences.Activate();
        }

        private void btn_Statistics_Click(object sender, RoutedEventArgs e)
        {
            // Fills the statistics for the player's car. Passing show = 1 also brings the window
            // up.
            UpdateStats(m_playerCarIndex, 1);
        }

        private void btn_RaceTimingTable_Click(object sender, RoutedEventArgs e)
        {
            triggerRaceTable = true;
            windowRaceTimingTable.Show();
        }

        private void btn_VehicleStatus_Click(object sender, RoutedEventArgs e)
        {
            windowVehicleStatus.Show();
        }

        private void btn_Survey_Click(object sender, RoutedEventArgs e)
        {
            // Unlike Window_Loaded, every value other than 0 opens the second survey here,
            // including values above 1.
            if (TT_SurveyDone == 0) new Survey().Show();
            else new Survey_2021_12().Show();
        }

        // Shows the statistics window for one driver and fills it through the tab window
        public static void UpdateStats(int drvIndex, int show)
        {
            // The driver index and pStats are set before the tab window fills the statistics. A
            // show value other than 1 only refreshes the data without showing the window.
            statsDriverIdx = drvIndex;
            pStats = true;
            windowTab.UpdateStats(drvIndex);
            if (show == 1)
            {
                windowStats.Show();
                windowStats.Activate();
            }
        }

        #region Debug log
        // Written only while the debug setting is on
        public static void SimpleDebugText(string text)
        {
            // Gated on pDebugInfo. SimpleDebugTextIgnore below skips that test and writes
            // regardless.
            if (pDebugInfo) SimpleDebugTextIgnore(text);
        }

        // Always written
        public static void SimpleDebugTextIgnore(string text)
        {
            // While no debug file path is set, every log call does nothing instead of writing to
            // an empty path.
            if (debugfile == "") return;
            lock (debugLock)
            {
                try
                {
                    // Each call opens the file, appends one line and closes it again, so the file
                    // is not held open between calls.
                    File.AppendAllText(debugfile, text + Environment.NewLine);
                }
                catch (IOException e)
                {
                    // An IOException, for example a file held by another process, loses the line
                    // and only prints the message to the console.
                    Console.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Always prints to the console; the file gets the text only while pDebugInfo is on.
        /// </summary>
        public static void DebugText(string text)
        {
            Console.WriteLine(text);
            SimpleDebugText(text);
        }
        #endregion

        #region TeamTelemetry.ini
        public static void ReadIniFile(string directory)
        {
            // A missing TeamTelemetry.ini throws out of this method to the caller.
            foreach (string line in File.ReadAllLines(Path.Combine(directory, "TeamTelemetry.ini")))
            {
                int eq = line.IndexOf('=');
                // eq < 1 skips lines without '=' (-1) and lines that start with '=' (0), since
                // neither has a key.
                if (eq < 1) continue;
                // Only the first '=' splits the line, so "port = 3307" gives key "port" and value
                // "3307", and a value may itself contain '='.
                string value = line.Substring(eq + 1).Trim();
                // Unknown keys fall through the switch and are ignored. A key that appears twice
                // keeps its last value.
                switch (line.Substring(0, eq).Trim())
                {
                    case "TThost": TThost = value; break;
                    case "port": port = value; break;
                    case "database": database = value; break;
                    case "username": username = value; break;
                    case "mysql_password": mysql_password = value; break;
                    // TryParse sets the field to 0 when the text is not a number, so a bad counter
                    // resets to 0 rather than keeping its earlier value.
                    case "ttId": int.TryParse(value, out ttId); break;
                    case "ttKey": ttKey = value; break;
                    case "pOffline": pOffline = value == "True"; break;
                    case "TT_AppStarted": int.TryParse(value, out TT_AppStarted); break;
                    case "TT_Crashes": int.TryParse(value, out TT_Crashes); break;
                    case "TT_DistanceDriven": long.TryParse(value, out TT_DistanceDriven); break;
                    case "TT_SurveyDone": int.TryParse(value, out TT_SurveyDone); break;
                }
            }
        }

        public static void WriteIniFile()
        {
            // Rewrites the whole file with exactly the twelve keys ReadIniFile knows, so any other
            // lines in it are dropped.
            File.WriteAllLines(telemetryIni, new[] {
                "TThost=" + TThost,
                "port=" + port,
                "database=" + database,
                "username=" + username,
                "mysql_password=" + mysql_password,
                "ttId=" + ttId,
                "ttKey=" + ttKey,
                "pOffline=" + pOffline,
                "TT_AppStarted=" + TT_AppStarted,
                "TT_Crashes=" + TT_Crashes,
                "TT_DistanceDriven=" + TT_DistanceDriven,
                "TT_SurveyDone=" + TT_SurveyDone });
        }
        #endregion

        #region Formatters
        // m:ss.fff
        public static string timeFormat(double seconds)
        {
            // Zero, negative values and 999 s or more show "-". For example, 83.5 becomes a
            // TimeSpan of 1 min 23.5 s and prints "1:23.500".
            if (seconds <= 0 || seconds >= 999) return "-";
            TimeSpan t = TimeSpan.FromSeconds(seconds);
            return ((int)t.TotalMinutes).ToString() + ":" + t.Seconds.ToString("00") + "." + t.Milliseconds.ToString("000");
        }

        // ss.fff
        public static string timeFormatS(double seconds)
        {
            if (seconds <= 0 || seconds >= 999) return "-";
            // InvariantCulture keeps a decimal point whatever the Windows locale, so 7.25 gives
            // "7.250".
            return seconds.ToString("0.000", CultureInfo.InvariantCulture);
        }

        // Signed delta, e.g. +0.123 / -1.045
        public static string timeFormatDeltaW1(double delta)
        {
            // A delta of 900 s or more in either direction shows "-".
            if (Math.Abs(delta) >= 900) return "-";
            // The sign is added by hand so that zero also gets one: 0 gives "+0.000" and -1.045
            // gives "-1.045".
            return (delta >= 0 ? "+" : "-") + Math.Abs(delta).ToString("0.000", CultureInfo.InvariantCulture);
        }

        // Date text of the Career table (yyyyMMddHHmmss) -> dd.MM.yyyy HH:mm
        public static string convertDatum(string datum)
        {
            // Text that does not match the 14-digit pattern exactly is returned unchanged.
            if (DateTime.TryParseExact(datum, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
            {
                return d.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
            }
            return datum;
        }

        // Weather of the F1 22 spec: 0 clear, 1 light cloud, 2 overcast, 3 light rain, 4 heavy rain, 5 storm
        public static PackIconMaterialKind weatherSelect(int weather)
        {
            // Codes outside 0..5 give PackIconMaterialKind.None, which shows no icon.
            switch (weather)
            {
                case 0: return PackIconMaterialKind.WeatherSunny;
                case 1: return PackIconMaterialKind.WeatherPartlyCloudy;
                case 2: return PackIconMaterialKind.WeatherCloudy;
                case 3: return PackIconMaterialKind.WeatherRainy;
                case 4: return PackIconMaterialKind.WeatherPouring;
                case 5: return PackIconMaterialKind.WeatherLightning;
                default: return PackIconMaterialKind.None;
            }
        }
        #endregion
    }
}
