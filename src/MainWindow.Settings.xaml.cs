/*
 * Keeps the user's preferences as static fields with their defaults, and copies them to and from a
 * SettingsFile. Loading and saving both run SyncSettings, which names every setting once under its
 * key. Its save flag picks the direction. Overloads per type either write a field into the file,
 * or hand the field's current value to the file's Get and replace the field with what Get returns.
 * Array settings are synced in place. When the file is missing at startup, the current field
 * values are written out to create it.
 */
using System;
using System.Linq;
using System.Windows;
using TeamTelemetry_F1_2022.Classes;

namespace TeamTelemetry_F1_2022
{
    public partial class MainWindow
    {
        #region Preferences (saved in Default_TT2022.ttSettings)
        //Overlay widgets 0..5 and game in window (stored only)
        public static bool pGIW = false;
        public static uint toggleGIWButton = 0;
        public static bool pW1Race = false;
        /// <summary>
        /// Six entries each, one per overlay widget, indexed 0..5, and widgetSize starts every
        /// widget at factor 1. These arrays are loaded in place, so their length stays six whatever
        /// the file holds.
        /// </summary>
        public static bool[] pWidget = new bool[6];
        public static int[] widgetX = new int[6];
        public static int[] widgetY = new int[6];
        public static double[] widgetSize = { 1, 1, 1, 1, 1, 1 };

        //Info window (stored only, except pDebugInfo)
        public static uint cycleInfoButton = 0;
        public static bool pW2_Interval = true, pW2_TyreWear = true, pW2_Penalty = true, pW2_Stops = true, pW2_LastLapTimes = false, pW2_PositionOnly = false, pW2_PositionChange = false, pW2_Logo = false;
        public static int tyreWearMode = 0;     //0 percent, 1 percent estimated, 2 laps
        public static bool pDebugInfo = false;
        public static bool pClockOn = false, pTimeRemain = false;
        public static double w2UpdateFreq = 5;
        public static int w4Layout = 0;
        public static double w4Opacity = 1;

        //Tab window: tabs in the cycle and the F1 22 button flags (BUTN event) that cycle the tabs and the rival
        public static bool pTabW_statistics = true, pTabW_track = true, pTabW_Q = true, pTabW_Race = true, pTabW_Vehicle = true, pTabW_Rival = true;
        /// <summary>
        /// Each of these three values is a single distinct bit, so no two of them match the same
        /// flag. Like the other button settings, they are saved and loaded as uint under their own
        /// keys.
        /// </summary>
        public static uint tabCycleButton = 0x00100000;     //UDP Action 1
        public static uint rivalNextButton = 0x00200000;    //UDP Action 2
        public static uint rivalPrevButton = 0x00400000;    //UDP Action 3

        //Driver and team
        public static bool pTakeOver = false;
        public static string driversName = "", driversNameLong = "", driversAbrName = "", driversCarName = "", driversTeamName = "";
        public static string teamLogoPath = "";
        public static int pSpeed = 1;       //1 km/h, 2 mph
        public static bool pTakeColor = false, pTakeColorTeammate = false, pOverwriteTeamColor = false;
        /// <summary>
        /// A colour written as a text string with the alpha channel first (#AARRGGBB).
        /// </summary>
        public static string teamColor = "#FF1E90FF";

        //Font
        public static string fontPath = "";
        public static double pStatFontSize = 12;

        //Database and measurement
        public static bool pDatabase = false;
        public static bool pMeasurement = false;

        //Network, team server, UDP forwarding
        public static int udpPort = 20777;
        /// <summary>
        /// GetFriendBest returns null while this is empty or whitespace, so no friend lookup is
        /// started.
        /// </summary>
        public static string friendIds = "";
        public static bool pHallUpload = false, pOnlineDatabase = false;
        /// <summary>
        /// Seconds between online database uploads. StartOnlineUpload clamps it to at least 1, so 0
        /// or a negative value gives a one-second timer.
        /// </summary>
        public static int onlineFrequence = 60;
        public static bool pCopyUDP1 = false, pCopyUDP2 = false, pCopyUDP2Fanalab = false;
        public static string copyUDPAdress1 = "127.0.0.1", copyUDPAdress2 = "127.0.0.1", copyUDPAdress2Fanalab = "127.0.0.1";
        public static int copyUDPPort1 = 20778, copyUDPPort2 = 20779, copyUDPPort2Fanalab = 20780;
        public static bool pStreamLabs = false, pJsonExport = false;
        public static int streamLabsCycle = 10;

        //racingHub
        public static bool pRacingHub = false, pAutoSaveResult = false;
        public static string racingHubKey = "";
        public static string racingHubUrl = "http://127.0.0.1:5080";
        /// <summary>
        /// 22 entries, one per car slot, filled with empty strings so that no slot starts as null.
        /// The array is loaded in place and keeps this length.
        /// </summary>
        public static string[] racingHubUsers = Enumerable.Repeat("", 22).ToArray();

        //Multiplayer names per car slot
        public static bool pRename = false;
        /// <summary>
        /// The telemetry Rename callback uses a slot only when pRename is on and the entry is not
        /// empty. FetchMultiplayerNames passes these same two arrays to the server query, which
        /// fills them.
        /// </summary>
        public static string[] multiNames = Enumerable.Repeat("", 22).ToArray();
        public static string[] multiNamesLong = Enumerable.Repeat("", 22).ToArray();
        public static string multiNameFilter = "", multiCreator = "";
        public static bool pFetchAutomatic = false;

        //Debug
        public static string sessionIdName = "";
        #endregion

        /// <summary>
        /// Reads the settings file. A missing file keeps the defaults (at start the file is then created with them).
        /// </summary>
        public static void LoadSettingsFromFile(string path, bool startup)
        {
            // With no file, nothing is read and every field keeps its current value.
            if (!System.IO.File.Exists(path))
            {
                SimpleDebugTextIgnore(DateTime.Now.ToString() + ": " + path + " not existing. Default settings used.");
                // At startup the file is created from the current values, and a write failure is
                // only printed to the console so startup carries on. Outside startup no file is
                // written; the user is told instead.
                if (startup)
                {
                    try { SaveSettingsToFile(path); }
                    catch (Exception ex) { Console.WriteLine(ex.Message); }
                }
                else
                    MessageBox.Show("Settings file not found:\n" + path);
                return;
            }
            try
            {
                // Load runs before any field is touched, so if it throws, every setting stays as
                // it was. An exception raised later inside SyncSettings leaves the fields synced
                // before it with their loaded values and the rest unchanged.
                SyncSettings(SettingsFile.Load(path), false);
                SimpleDebugText(DateTime.Now.ToString() + ": Settings loaded from " + path);
            }
            catch (Exception ex)
            {
                SimpleDebugTextIgnore(DateTime.Now.ToString() + ": Settings can't be read from " + path + " (" + ex.Message + ")");
                // At startup a read error is only logged; at other times it is also shown in a
                // message box.
                if (!startup)
                    MessageBox.Show("Can't read settings file:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Builds a fresh SettingsFile from every synced field and writes it to path. Exceptions
        /// from Save reach the caller, and the success line is logged only after Save returns.
        /// </summary>
        public static void SaveSettingsToFile(string path)
        {
            SettingsFile file = new SettingsFile();
            SyncSettings(file, true);
            file.Save(path);
            SimpleDebugText(DateTime.Now.ToString() + ": Settings saved to " + path);
        }

        //One list for both directions, so the writer and the reader never drift apart
        private static void SyncSettings(SettingsFile f, bool save)
        {
            // Each key string appears only here, so renaming one changes what is written and what
            // is read alike. Values saved under the old key are then no longer looked up.
            SyncSetting(f, save, "pGIW", ref pGIW);
            SyncSetting(f, save, "toggleGIWButton", ref toggleGIWButton);
            SyncSetting(f, save, "pW1Race", ref pW1Race);
            SyncSetting(f, save, "pWidget", pWidget);
            SyncSetting(f, save, "widgetX", widgetX);
            SyncSetting(f, save, "widgetY", widgetY);
            SyncSetting(f, save, "widgetSize", widgetSize);

            SyncSetting(f, save, "cycleInfoButton", ref cycleInfoButton);
            SyncSetting(f, save, "pW2_Interval", ref pW2_Interval);
            SyncSetting(f, save, "pW2_TyreWear", ref pW2_TyreWear);
            SyncSetting(f, save, "pW2_Penalty", ref pW2_Penalty);
            SyncSetting(f, save, "pW2_Stops", ref pW2_Stops);
            SyncSetting(f, save, "pW2_LastLapTimes", ref pW2_LastLapTimes);
            SyncSetting(f, save, "pW2_PositionOnly", ref pW2_PositionOnly);
            SyncSetting(f, save, "pW2_PositionChange", ref pW2_PositionChange);
            SyncSetting(f, save, "pW2_Logo", ref pW2_Logo);
            SyncSetting(f, save, "tyreWearMode", ref tyreWearMode);
            SyncSetting(f, save, "pDebugInfo", ref pDebugInfo);
            SyncSetting(f, save, "pClockOn", ref pClockOn);
            SyncSetting(f, save, "pTimeRemain", ref pTimeRemain);
            SyncSetting(f, save, "w2UpdateFreq", ref w2UpdateFreq);
            SyncSetting(f, save, "w4Layout", ref w4Layout);
            SyncSetting(f, save, "w4Opacity", ref w4Opacity);

            SyncSetting(f, save, "pTabW_statistics", ref pTabW_statistics);
            SyncSetting(f, save, "pTabW_track", ref pTabW_track);
            SyncSetting(f, save, "pTabW_Q", ref pTabW_Q);
            SyncSetting(f, save, "pTabW_Race", ref pTabW_Race);
            SyncSetting(f, save, "pTabW_Vehicle", ref pTabW_Vehicle);
            SyncSetting(f, save, "pTabW_Rival", ref pTabW_Rival);
            SyncSetting(f, save, "tabCycleButton", ref tabCycleButton);
            SyncSetting(f, save, "rivalNextButton", ref rivalNextButton);
            SyncSetting(f, save, "rivalPrevButton", ref rivalPrevButton);

            SyncSetting(f, save, "pTakeOver", ref pTakeOver);
            SyncSetting(f, save, "driversName", ref driversName);
            SyncSetting(f, save, "driversNameLong", ref driversNameLong);
            SyncSetting(f, save, "driversAbrName", ref driversAbrName);
            SyncSetting(f, save, "driversCarName", ref driversCarName);
            SyncSetting(f, save, "driversTeamName", ref driversTeamName);
            SyncSetting(f, save, "teamLogoPath", ref teamLogoPath);
            SyncSetting(f, save, "pSpeed", ref pSpeed);
            SyncSetting(f, save, "pTakeColor", ref pTakeColor);
            SyncSetting(f, save, "pTakeColorTeammate", ref pTakeColorTeammate);
            SyncSetting(f, save, "pOverwriteTeamColor", ref pOverwriteTeamColor);
            SyncSetting(f, save, "teamColor", ref teamColor);

            SyncSetting(f, save, "fontPath", ref fontPath);
            SyncSetting(f, save, "pStatFontSize", ref pStatFontSize);

            SyncSetting(f, save, "pDatabase", ref pDatabase);
            SyncSetting(f, save, "pathDatabase", ref pathDatabase);
            SyncSetting(f, save, "pMeasurement", ref pMeasurement);

            SyncSetting(f, save, "udpPort", ref udpPort);
            SyncSetting(f, save, "friendIds", ref friendIds);
            SyncSetting(f, save, "pHallUpload", ref pHallUpload);
            SyncSetting(f, save, "pOnlineDatabase", ref pOnlineDatabase);
            SyncSetting(f, save, "onlineFrequence", ref onlineFrequence);
            SyncSetting(f, save, "pCopyUDP1", ref pCopyUDP1);
            SyncSetting(f, save, "pCopyUDP2", ref pCopyUDP2);
            SyncSetting(f, save, "pCopyUDP2Fanalab", ref pCopyUDP2Fanalab);
            SyncSetting(f, save, "copyUDPAdress1", ref copyUDPAdress1);
            SyncSetting(f, save, "copyUDPAdress2", ref copyUDPAdress2);
            SyncSetting(f, save, "copyUDPAdress2Fanalab", ref copyUDPAdress2Fanalab);
            SyncSetting(f, save, "copyUDPPort1", ref copyUDPPort1);
            SyncSetting(f, save, "copyUDPPort2", ref copyUDPPort2);
            SyncSetting(f, save, "copyUDPPort2Fanalab", ref copyUDPPort2Fanalab);
            SyncSetting(f, save, "pStreamLabs", ref pStreamLabs);
            SyncSetting(f, save, "pJsonExport", ref pJsonExport);
            SyncSetting(f, save, "streamLabsCycle", ref streamLabsCycle);

            SyncSetting(f, save, "pRacingHub", ref pRacingHub);
            SyncSetting(f, save, "pAutoSaveResult", ref pAutoSaveResult);
            SyncSetting(f, save, "racingHubKey", ref racingHubKey);
            SyncSetting(f, save, "racingHubUrl", ref racingHubUrl);
            SyncSetting(f, save, "racingHubUsers", racingHubUsers);

            SyncSetting(f, save, "pRename", ref pRename);
            SyncSetting(f, save, "multiNames", multiNames);
            SyncSetting(f, save, "multiNamesLong", multiNamesLong);
            SyncSetting(f, save, "multiNameFilter", ref multiNameFilter);
            SyncSetting(f, save, "multiCreator", ref multiCreator);
            SyncSetting(f, save, "pFetchAutomatic", ref pFetchAutomatic);

            SyncSetting(f, save, "sessionIdName", ref sessionIdName);
        }

        /// <summary>
        /// Scalars go by ref. Saving stores the field; loading passes the field's current value to
        /// Get along with the key and assigns Get's result back to the field.
        /// </summary>
        private static void SyncSetting(SettingsFile f, bool save, string key, ref bool v) { if (save) f.Set(key, v); else v = f.Get(key, v); }
        private static void SyncSetting(SettingsFile f, bool save, string key, ref int v) { if (save) f.Set(key, v); else v = f.Get(key, v); }
        private static void SyncSetting(SettingsFile f, bool save, string key, ref uint v) { if (save) f.Set(key, v); else v = f.Get(key, v); }
        private static void SyncSetting(SettingsFile f, bool save, string key, ref double v) { if (save) f.Set(key, v); else v = f.Get(key, v); }
        private static void SyncSetting(SettingsFile f, bool save, string key, ref string v) { if (save) f.Set(key, v); else v = f.Get(key, v); }
        /// <summary>
        /// Arrays go by value and Get's result is not assigned, so loading can only change the
        /// elements of the existing array. The field keeps the same array object and the same
        /// length.
        /// </summary>
        private static void SyncSetting(SettingsFile f, bool save, string key, bool[] v) { if (save) f.Set(key, v); else f.Get(key, v); }
        private static void SyncSetting(SettingsFile f, bool save, string key, int[] v) { if (save) f.Set(key, v); else f.Get(key, v); }
        private static void SyncSetting(SettingsFile f, bool save, string key, double[] v) { if (save) f.Set(key, v); else f.Get(key, v); }
        private static void SyncSetting(SettingsFile f, bool save, string key, string[] v) { if (save) f.Set(key, v); else f.Get(key, v); }
    }
}
