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
        public static uint tabCycleButton = 0x00100000;     //UDP Action 1
        public static uint rivalNextButton = 0x00200000;    //UDP Action 2
        public static uint rivalPrevButton = 0x00400000;    //UDP Action 3

        //Driver and team
        public static bool pTakeOver = false;
        public static string driversName = "", driversNameLong = "", driversAbrName = "", driversCarName = "", driversTeamName = "";
        public static string teamLogoPath = "";
        public static int pSpeed = 1;       //1 km/h, 2 mph
        public static bool pTakeColor = false, pTakeColorTeammate = false, pOverwriteTeamColor = false;
        public static string teamColor = "#FF1E90FF";

        //Font
        public static string fontPath = "";
        public static double pStatFontSize = 12;

        //Database and measurement
        public static bool pDatabase = false;
        public static bool pMeasurement = false;

        //Network, team server, UDP forwarding
        public static int udpPort = 20777;
        public static string friendIds = "";
        public static bool pHallUpload = false, pOnlineDatabase = false;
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
        public static string[] racingHubUsers = Enumerable.Repeat("", 22).ToArray();

        //Multiplayer names per car slot
        public static bool pRename = false;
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
            if (!System.IO.File.Exists(path))
            {
                SimpleDebugTextIgnore(DateTime.Now.ToString() + ": " + path + " not existing. Default settings used.");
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
                SyncSettings(SettingsFile.Load(path), false);
                SimpleDebugText(DateTime.Now.ToString() + ": Settings loaded from " + path);
            }
            catch (Exception ex)
            {
                SimpleDebugTextIgnore(DateTime.Now.ToString() + ": Settings can't be read from " + path + " (" + ex.Message + ")");
                if (!startup)
                    MessageBox.Show("Can't read settings file:\n" + ex.Message);
            }
        }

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
            S(f, save, "pGIW", ref pGIW);
            S(f, save, "toggleGIWButton", ref toggleGIWButton);
            S(f, save, "pW1Race", ref pW1Race);
            A(f, save, "pWidget", pWidget);
            A(f, save, "widgetX", widgetX);
            A(f, save, "widgetY", widgetY);
            A(f, save, "widgetSize", widgetSize);

            S(f, save, "cycleInfoButton", ref cycleInfoButton);
            S(f, save, "pW2_Interval", ref pW2_Interval);
            S(f, save, "pW2_TyreWear", ref pW2_TyreWear);
            S(f, save, "pW2_Penalty", ref pW2_Penalty);
            S(f, save, "pW2_Stops", ref pW2_Stops);
            S(f, save, "pW2_LastLapTimes", ref pW2_LastLapTimes);
            S(f, save, "pW2_PositionOnly", ref pW2_PositionOnly);
            S(f, save, "pW2_PositionChange", ref pW2_PositionChange);
            S(f, save, "pW2_Logo", ref pW2_Logo);
            S(f, save, "tyreWearMode", ref tyreWearMode);
            S(f, save, "pDebugInfo", ref pDebugInfo);
            S(f, save, "pClockOn", ref pClockOn);
            S(f, save, "pTimeRemain", ref pTimeRemain);
            S(f, save, "w2UpdateFreq", ref w2UpdateFreq);
            S(f, save, "w4Layout", ref w4Layout);
            S(f, save, "w4Opacity", ref w4Opacity);

            S(f, save, "pTabW_statistics", ref pTabW_statistics);
            S(f, save, "pTabW_track", ref pTabW_track);
            S(f, save, "pTabW_Q", ref pTabW_Q);
            S(f, save, "pTabW_Race", ref pTabW_Race);
            S(f, save, "pTabW_Vehicle", ref pTabW_Vehicle);
            S(f, save, "pTabW_Rival", ref pTabW_Rival);
            S(f, save, "tabCycleButton", ref tabCycleButton);
            S(f, save, "rivalNextButton", ref rivalNextButton);
            S(f, save, "rivalPrevButton", ref rivalPrevButton);

            S(f, save, "pTakeOver", ref pTakeOver);
            S(f, save, "driversName", ref driversName);
            S(f, save, "driversNameLong", ref driversNameLong);
            S(f, save, "driversAbrName", ref driversAbrName);
            S(f, save, "driversCarName", ref driversCarName);
            S(f, save, "driversTeamName", ref driversTeamName);
            S(f, save, "teamLogoPath", ref teamLogoPath);
            S(f, save, "pSpeed", ref pSpeed);
            S(f, save, "pTakeColor", ref pTakeColor);
            S(f, save, "pTakeColorTeammate", ref pTakeColorTeammate);
            S(f, save, "pOverwriteTeamColor", ref pOverwriteTeamColor);
            S(f, save, "teamColor", ref teamColor);

            S(f, save, "fontPath", ref fontPath);
            S(f, save, "pStatFontSize", ref pStatFontSize);

            S(f, save, "pDatabase", ref pDatabase);
            S(f, save, "pathDatabase", ref pathDatabase);
            S(f, save, "pMeasurement", ref pMeasurement);

            S(f, save, "udpPort", ref udpPort);
            S(f, save, "friendIds", ref friendIds);
            S(f, save, "pHallUpload", ref pHallUpload);
            S(f, save, "pOnlineDatabase", ref pOnlineDatabase);
            S(f, save, "onlineFrequence", ref onlineFrequence);
            S(f, save, "pCopyUDP1", ref pCopyUDP1);
            S(f, save, "pCopyUDP2", ref pCopyUDP2);
            S(f, save, "pCopyUDP2Fanalab", ref pCopyUDP2Fanalab);
            S(f, save, "copyUDPAdress1", ref copyUDPAdress1);
            S(f, save, "copyUDPAdress2", ref copyUDPAdress2);
            S(f, save, "copyUDPAdress2Fanalab", ref copyUDPAdress2Fanalab);
            S(f, save, "copyUDPPort1", ref copyUDPPort1);
            S(f, save, "copyUDPPort2", ref copyUDPPort2);
            S(f, save, "copyUDPPort2Fanalab", ref copyUDPPort2Fanalab);
            S(f, save, "pStreamLabs", ref pStreamLabs);
            S(f, save, "pJsonExport", ref pJsonExport);
            S(f, save, "streamLabsCycle", ref streamLabsCycle);

            S(f, save, "pRacingHub", ref pRacingHub);
            S(f, save, "pAutoSaveResult", ref pAutoSaveResult);
            S(f, save, "racingHubKey", ref racingHubKey);
            S(f, save, "racingHubUrl", ref racingHubUrl);
            A(f, save, "racingHubUsers", racingHubUsers);

            S(f, save, "pRename", ref pRename);
            A(f, save, "multiNames", multiNames);
            A(f, save, "multiNamesLong", multiNamesLong);
            S(f, save, "multiNameFilter", ref multiNameFilter);
            S(f, save, "multiCreator", ref multiCreator);
            S(f, save, "pFetchAutomatic", ref pFetchAutomatic);

            S(f, save, "sessionIdName", ref sessionIdName);
        }

        private static void S(SettingsFile f, bool save, string key, ref bool v) { if (save) f.Set(key, v); else v = f.Get(key, v); }
        private static void S(SettingsFile f, bool save, string key, ref int v) { if (save) f.Set(key, v); else v = f.Get(key, v); }
        private static void S(SettingsFile f, bool save, string key, ref uint v) { if (save) f.Set(key, v); else v = f.Get(key, v); }
        private static void S(SettingsFile f, bool save, string key, ref double v) { if (save) f.Set(key, v); else v = f.Get(key, v); }
        private static void S(SettingsFile f, bool save, string key, ref string v) { if (save) f.Set(key, v); else v = f.Get(key, v); }
        private static void A(SettingsFile f, bool save, string key, bool[] v) { if (save) f.Set(key, v); else f.Get(key, v); }
        private static void A(SettingsFile f, bool save, string key, int[] v) { if (save) f.Set(key, v); else f.Get(key, v); }
        private static void A(SettingsFile f, bool save, string key, double[] v) { if (save) f.Set(key, v); else f.Get(key, v); }
        private static void A(SettingsFile f, bool save, string key, string[] v) { if (save) f.Set(key, v); else f.Get(key, v); }
    }
}
