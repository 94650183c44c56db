/*
 * Copies every static setting of MainWindow into its control in ShowSettings. Most controls then
 * write back at once through their own Checked, TextChanged, SelectionChanged or ValueChanged
 * handler. Controls without a handler are read in bulk by ReadControls, which runs before every
 * save, and SaveSettings writes both the settings file and TeamTelemetry.ini. Game controller
 * buttons are kept as one-bit flags, shown both as a list of button names and as a number box,
 * which BitIndex keeps in step. The 22 multiplayer slots are reached by name through Slot, and the
 * window hides instead of closing so the same instance can be shown again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace TeamTelemetry_F1_2022
{
    public partial class Preferences
    {
        //F1 22 button flags of the BUTN event: bit i of m_buttonStatus
        private static readonly string[] buttonNames = { "Cross or A", "Triangle or Y", "Circle or B", "Square or X", "D-pad Left", "D-pad Right", "D-pad Up", "D-pad Down",
            "Options or Menu", "L1 or LB", "R1 or RB", "L2 or LT", "R2 or RT", "Left Stick Click", "Right Stick Click", "Right Stick Left", "Right Stick Right",
            "Right Stick Up", "Right Stick Down", "Special", "UDP Action 1", "UDP Action 2", "UDP Action 3", "UDP Action 4", "UDP Action 5", "UDP Action 6",
            "UDP Action 7", "UDP Action 8", "UDP Action 9", "UDP Action 10", "UDP Action 11", "UDP Action 12" };

        //The update host the splash reads: pages and the installer
        private const string pageUrl = "https://updates.example/Team_2022/";

        #region Version
        /// <summary>
        /// Version of this program (assembly version), shown in the update tab
        /// </summary>
        public string Tt_GetVersionNumber()
        {
            // An assembly without a version gives null here, which is stored as "".
            MainWindow.teamtelemetry_version = Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? "";
            lb_version.Content = MainWindow.teamtelemetry_version;
            return MainWindow.teamtelemetry_version;
        }
        #endregion

        #region Window
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Controls are filled on load. Button_LoadSettings calls ShowSettings again after
            // reading a file, so both paths show the same values.
            ShowSettings();
        }

        //Every control shows the current value of its setting
        private void ShowSettings()
        {
            // Setting a control here raises its change handler, which writes the same value back
            // to MainWindow. Steps must therefore run in an order where no handler overwrites a
            // setting that is still to be shown.
            lb_UserDirectory.Content = MainWindow.telemetryDirectory;
            lb_UserDirectory2.Content = MainWindow.telemetryDirectory;

            pChk_GIW.IsChecked = MainWindow.pGIW;
            // The list and the number box below show the same flag. The box's handler stores the
            // number and moves the list again.
            FillButtonCombo(cmb_ToggleGIW, MainWindow.toggleGIWButton);
            tb_pToggleGIW.Text = MainWindow.toggleGIWButton.ToString();
            pChk_W1Race.IsChecked = MainWindow.pW1Race;
            // The six overlay widgets are handled by index, so control i shows widgetX[i],
            // widgetY[i], widgetSize[i] and pWidget[i].
            TextBox[] x = { tb_pGameInX0, tb_pGameInX, tb_pGameInX2, tb_pGameInX3, tb_pGameInX4, tb_pGameInX5 };
            TextBox[] y = { tb_pGameInY0, tb_pGameInY, tb_pGameInY2, tb_pGameInY3, tb_pGameInY4, tb_pGameInY5 };
            Slider[] size = { Sld_SizeWidget0, Sld_SizeWidget1, Sld_SizeWidget2, Sld_SizeWidget3, Sld_SizeWidget4, Sld_SizeWidget5 };
            Label[] sizeLabel = { lb_sizeWidget0, lb_sizeWidget1, lb_sizeWidget2, lb_sizeWidget3, lb_sizeWidget4, lb_sizeWidget5 };
            CheckBox[] widget = { pChk_Widget0, pChk_Widget1, pChk_Widget2, pChk_Widget3, pChk_Widget4, pChk_Widget5 };
            for (int i = 0; i < 6; i++)
            {
                double s = MainWindow.widgetSize[i];
                x[i].Text = MainWindow.widgetX[i].ToString();
                y[i].Text = MainWindow.widgetY[i].ToString();
                // Setting the slider raises WidgetSize, which rewrites the same size and its
                // two-decimal label.
                size[i].Value = s;
                sizeLabel[i].Content = s.ToString("0.00");
                widget[i].IsChecked = MainWindow.pWidget[i];
            }

            FillButtonCombo(cmb_CycleInfoButton, MainWindow.cycleInfoButton);
            tb_pButton1.Text = MainWindow.cycleInfoButton.ToString();
            pChk_W2_Interval.IsChecked = MainWindow.pW2_Interval;
            pChk_W2_TyreWear.IsChecked = MainWindow.pW2_TyreWear;
            (MainWindow.tyreWearMode == 1 ? rb_tyreWearPercEst : MainWindow.tyreWearMode == 2 ? rb_tyreWearLaps : rb_tyreWearPerc).IsChecked = true;
            pChk_W2_Penalty.IsChecked = MainWindow.pW2_Penalty;
            pChk_W2_Stops.IsChecked = MainWindow.pW2_Stops;
            pChk_W2_LastLapTimes.IsChecked = MainWindow.pW2_LastLapTimes;
            pChk_W2_PositionOnly.IsChecked = MainWindow.pW2_PositionOnly;
            pChk_W2_PositionChange.IsChecked = MainWindow.pW2_PositionChange;
            pChk_W2_Logo.IsChecked = MainWindow.pW2_Logo;
            pChk_DebugInfo.IsChecked = MainWindow.pDebugInfo;
            pChk_ClockOn.IsChecked = MainWindow.pClockOn;
            pChk_TimeRemain.IsChecked = MainWindow.pTimeRemain;
            sld_W2_UpdateFreq.Value = MainWindow.w2UpdateFreq;
            // The stored layout is clamped into the list, so an out-of-range value still selects
            // an entry.
            FillLayoutCombo();
            sld_W4_Opacity.Value = MainWindow.w4Opacity;

            FillButtonCombo(cmb_TabCycleInfoButton, MainWindow.tabCycleButton);
            tb_pButton2.Text = MainWindow.tabCycleButton.ToString();
            FillButtonCombo(cmb_TabRivalNextButton, MainWindow.rivalNextButton);
            tb_pRivalNextButton.Text = MainWindow.rivalNextButton.ToString();
            FillButtonCombo(cmb_TabRivalPrevButton, MainWindow.rivalPrevButton);
            tb_pRivalPrevButton.Text = MainWindow.rivalPrevButton.ToString();
            pChk_tabW_statistics.IsChecked = MainWindow.pTabW_statistics;
            pChk_tabW_track.IsChecked = MainWindow.pTabW_track;
            pChk_tabW_Q.IsChecked = MainWindow.pTabW_Q;
            pChk_tabW_Race.IsChecked = MainWindow.pTabW_Race;
            pChk_tabW_Vehicle.IsChecked = MainWindow.pTabW_Vehicle;
            pChk_tabW_Rival.IsChecked = MainWindow.pTabW_Rival;

            pChk_TakeOver.IsChecked = MainWindow.pTakeOver;
            tb_pDriversName.Text = MainWindow.driversName;
            tb_pDriversNameLong.Text = MainWindow.driversNameLong;
            tb_pDriversAbrName.Text = MainWindow.driversAbrName;
            tb_pDriversCarName.Text = MainWindow.driversCarName;
            tb_pDriversTeamName.Text = MainWindow.driversTeamName;
            img_teamLogo.Source = LoadImage(MainWindow.teamLogoPath);
            (MainWindow.pSpeed == 1 ? rb_kmh : rb_mph).IsChecked = true;
            pChk_TakeColor.IsChecked = MainWindow.pTakeColor;
            pChk_TakeColorTeammate.IsChecked = MainWindow.pTakeColorTeammate;
            pChk_OverwriteTeamColor.IsChecked = MainWindow.pOverwriteTeamColor;
            tb_teamColor.Text = MainWindow.teamColor;
            // Colour text that cannot be read shows as a transparent swatch instead of throwing.
            rec_teamColor.Fill = ToBrush(MainWindow.teamColor);

            // An empty fontPath stands for the built-in font and is shown as "Default".
            lb_FontDirectory.Content = MainWindow.fontPath == "" ? "Default" : MainWindow.fontPath;
            FillFontSizeCombo();

            pChk_Database.IsChecked = MainWindow.pDatabase;
            tb_databaseLocation.Content = MainWindow.pathDatabase;
            pChk_Measurement.IsChecked = MainWindow.pMeasurement;
            // Also refreshes the measurement folder label and the size of the recordings in it.
            ShowMeasurementDiskUsage();

            pChk_HallUpload.IsChecked = MainWindow.pHallUpload;
            pChk_OnlineDatabase.IsChecked = MainWindow.pOnlineDatabase;
            ShowServerFields();
            // Lists this PC's IPv4 addresses, or the loopback address if they cannot be resolved.
            thisIP.Content = "This PC: " + string.Join(", ", LocalAddresses());
            // tb_DrFactor1 holds the UDP receive port.
            tb_DrFactor1.Text = MainWindow.udpPort.ToString();
            ckb_copyUDP1.IsChecked = MainWindow.pCopyUDP1;
            tb_copyUDPAdress1.Text = MainWindow.copyUDPAdress1;
            tb_copyUDPPort1.Text = MainWindow.copyUDPPort1.ToString();
            ckb_copyUDP2.IsChecked = MainWindow.pCopyUDP2;
            tb_copyUDPAdress2.Text = MainWindow.copyUDPAdress2;
            tb_copyUDPPort2.Text = MainWindow.copyUDPPort2.ToString();
            ckb_copyUDP2Fanalab.IsChecked = MainWindow.pCopyUDP2Fanalab;
            tb_copyUDPAdress2Fanalab.Text = MainWindow.copyUDPAdress2Fanalab;
            tb_copyUDPPort2Fanalab.Text = MainWindow.copyUDPPort2Fanalab.ToString();
            ckb_streamLabs.IsChecked = MainWindow.pStreamLabs;
            ckb_jsonExport.IsChecked = MainWindow.pJsonExport;
            tb_streamLabsCycle.Text = MainWindow.streamLabsCycle.ToString();

            ckb_racingHub.IsChecked = MainWindow.pRacingHub;
            tb_racingHubKey.Text = MainWindow.racingHubKey;
            ckb_autoSaveResult.IsChecked = MainWindow.pAutoSaveResult;
            // The saved slot->user mapping, until the users are fetched
            if (cmb_Drv1.ItemsSource == null) ShowRacingHubUsers(MainWindow.racingHubUsers.Where(u => !string.IsNullOrEmpty(u)).Distinct().ToList());

            ShowMultiNames();
            pChk_Rename.IsChecked = MainWindow.pRename;
            // Each box's TextChanged stores both boxes, so the creator is kept before the filter is shown
            string creator = MainWindow.multiCreator;
            // Both boxes raise the same handler, which copies the still-old creator box into
            // multiCreator. The next line writes the saved creator into its box and so into
            // multiCreator again.
            tb_pMultiPlayerNameFilter.Text = MainWindow.multiNameFilter;
            tb_pMultiPlayerCreator.Text = creator;
            pChk_FetchAutomatic.IsChecked = MainWindow.pFetchAutomatic;
            tb_sessionID.Text = MainWindow.multiSessionId;

            // Also stores the assembly version in MainWindow.teamtelemetry_version, which
            // FillVersionCombo below needs.
            Tt_GetVersionNumber();
            lb_versionWeb.Content = MainWindow.versionWeb;
            // Lines splits on '\n' and trims '\r', so both line-ending styles give one entry per
            // line.
            lb_changelog.ItemsSource = Lines(MainWindow.changeLogText);
            lb_about.ItemsSource = Lines(SplashScreen.aboutLinesString);
            FillVersionCombo();

            txtSessionIdName.Text = MainWindow.sessionIdName;
            ShowDebugInfo();
        }

        //Values of the controls that have no handler of their own
        private void ReadControls()
        {
            // "== true" maps both unchecked and indeterminate (null) to false.
            MainWindow.pW2_Interval = pChk_W2_Interval.IsChecked == true;
            MainWindow.pW2_TyreWear = pChk_W2_TyreWear.IsChecked == true;
            MainWindow.pW2_Penalty = pChk_W2_Penalty.IsChecked == true;
            MainWindow.pW2_Stops = pChk_W2_Stops.IsChecked == true;
            MainWindow.pW2_LastLapTimes = pChk_W2_LastLapTimes.IsChecked == true;
            MainWindow.pW2_PositionOnly = pChk_W2_PositionOnly.IsChecked == true;
            MainWindow.pW2_PositionChange = pChk_W2_PositionChange.IsChecked == true;
            MainWindow.pClockOn = pChk_ClockOn.IsChecked == true;
            MainWindow.pTimeRemain = pChk_TimeRemain.IsChecked == true;
            MainWindow.driversNameLong = tb_pDriversNameLong.Text;
            MainWindow.driversAbrName = tb_pDriversAbrName.Text;
            MainWindow.driversCarName = tb_pDriversCarName.Text;
            MainWindow.pOverwriteTeamColor = pChk_OverwriteTeamColor.IsChecked == true;
            MainWindow.pCopyUDP1 = ckb_copyUDP1.IsChecked == true;
            MainWindow.copyUDPAdress1 = tb_copyUDPAdress1.Text.Trim();
            // ParseInt keeps the current port when the box does not hold a whole number.
            MainWindow.copyUDPPort1 = ParseInt(tb_copyUDPPort1.Text, MainWindow.copyUDPPort1);
            MainWindow.pCopyUDP2 = ckb_copyUDP2.IsChecked == true;
            MainWindow.copyUDPAdress2 = tb_copyUDPAdress2.Text.Trim();
            MainWindow.copyUDPPort2 = ParseInt(tb_copyUDPPort2.Text, MainWindow.copyUDPPort2);
            MainWindow.pCopyUDP2Fanalab = ckb_copyUDP2Fanalab.IsChecked == true;
            MainWindow.copyUDPAdress2Fanalab = tb_copyUDPAdress2Fanalab.Text.Trim();
            MainWindow.copyUDPPort2Fanalab = ParseInt(tb_copyUDPPort2Fanalab.Text, MainWindow.copyUDPPort2Fanalab);
            MainWindow.racingHubKey = tb_racingHubKey.Text.Trim();
            // The short-name boxes of the 22 slots have no handler and are taken only here.
            ReadMultiNames();
        }

        private void lb_UserDirectory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) => OpenFolder(MainWindow.telemetryDirectory);

        //Opens the folder (created if missing) in Explorer
        private static void OpenFolder(string folder)
        {
            // CreateDirectory leaves an existing folder alone and creates a missing one, so
            // Explorer always gets a real folder to open.
            Directory.CreateDirectory(folder);
            Process.Start(new ProcessStartInfo() { FileName = "explorer.exe", Arguments = folder, UseShellExecute = true });
        }

        private void Button_SaveExit(object sender, RoutedEventArgs e)
        {
            // Values of controls without handlers reach MainWindow only here; saving without this
            // step would write their old values.
            ReadControls();
            SaveSettings(MainWindow.pathSettings);
            Hide();
        }

        private void Button_Cancel(object sender, RoutedEventArgs e)
        {
            // Cancel only hides the window. Values already written by the per-control handlers
            // stay changed in memory.
            Hide();
        }

        private void Button_SaveSettings(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog() { Filter = "TeamTelemetry settings (*.ttSettings)|*.ttSettings", InitialDirectory = MainWindow.telemetryDirectory, FileName = "Default_TT2022.ttSettings" };
            // A cancelled dialog returns before anything is read or saved.
            if (dialog.ShowDialog() != true)
                return;
            ReadControls();
            SaveSettings(dialog.FileName);
        }

        private void Button_LoadSettings(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "TeamTelemetry settings (*.ttSettings)|*.ttSettings", InitialDirectory = MainWindow.telemetryDirectory };
            if (dialog.ShowDialog() != true)
                return;
            MainWindow.LoadSettingsFromFile(dialog.FileName, false);
            // Refreshes every control from the loaded values; their handlers write the same values
            // back.
            ShowSettings();
        }

        private static void SaveSettings(string path)
        {
            try
            {
                // If the settings file cannot be written, the ini write is skipped and both end in
                // the same log entry and message box.
                MainWindow.SaveSettingsToFile(path);
                MainWindow.WriteIniFile();     //the server fields of the network tab live in TeamTelemetry.ini
            }
            catch (Exception ex)
            {
                // SimpleDebugTextIgnore writes even while the debug setting is off, so a failed
                // save is logged whenever a debug file is set.
                MainWindow.SimpleDebugTextIgnore(DateTime.Now.ToString() + ": Settings can't be saved to " + path + " (" + ex.Message + ")");
                MessageBox.Show("Can't save settings:\n" + ex.Message);
            }
        }

        //Closing only hides the window: it is a static of MainWindow and opened again later
        private void windowPreferences_Closing(object? sender, CancelEventArgs e)
        {
            // Cancelling the close keeps this instance usable. MainWindow.windowPreferences can be
            // shown again, which a closed WPF window could not be.
            e.Cancel = true;
            Hide();
        }

        private void windowPreferences_Closed(object? sender, EventArgs e)
        {
            // Raised only when a close is not cancelled, which the Closing handler above always
            // does.
            MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": Preferences closed");
        }
        #endregion

        #region Input filters
        /// <summary>
        /// Each pattern matches a forbidden character. A match in the typed text marks the input
        /// handled, which drops it.
        /// </summary>
        private static readonly Regex notNumber = new Regex("[^0-9]+");
        private static readonly Regex notHex = new Regex("[^#0-9a-fA-F]+");
        private static readonly Regex notKey = new Regex("[^0-9a-zA-Z_-]+");

        //Digits only
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Only the digits 0-9 pass, so a typed '-' or '.' is dropped.
            e.Handled = notNumber.IsMatch(e.Text);
        }

        //The session ID is the game's session UID, a whole number
        private void tb_sessionID_PreviewTextInput(object sender, TextCompositionEventArgs e) => NumberValidationTextBox(sender, e);

        //#RRGGBB or #AARRGGBB
        private void tb_teamColor_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The length after typing is the current length, minus the selection that the input
            // replaces, plus the new text. "#RRGGBB" (7) plus one character gives 8, and 9
            // ("#AARRGGBB") is the limit.
            e.Handled = notHex.IsMatch(e.Text) || tb_teamColor.Text.Length - tb_teamColor.SelectionLength + e.Text.Length > 9;
        }

        //racingHub key: letters, digits, '-' and '_', no blanks
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Letters, digits, '-' and '_' pass; a typed space is dropped.
            e.Handled = notKey.IsMatch(e.Text);
        }

        /// <summary>
        /// Returns current for text that is not a whole number, for example "" or "12a", so a
        /// half-typed box never clears a setting.
        /// </summary>
        private static int ParseInt(string text, int current) => int.TryParse(text, out int v) ? v : current;
        #endregion

        #region Overlay widgets (stored only)
        private void pChk_GIW_Checked(object sender, RoutedEventArgs e) => MainWindow.pGIW = true;
        private void pChk_GIW_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pGIW = false;
        private void Cmb_ToggleGIW_SelectionChanged(object sender, SelectionChangedEventArgs e) => ButtonSelected(cmb_ToggleGIW, tb_pToggleGIW);
        /// <summary>
        /// Typing a number stores the parsed flag and moves the list to the matching button.
        /// </summary>
        private void tb_pButtonGIW_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.toggleGIWButton = ButtonTyped(tb_pToggleGIW, cmb_ToggleGIW, MainWindow.toggleGIWButton);
        private void Tb_pButtonGIW_Loaded(object sender, RoutedEventArgs e) => tb_pToggleGIW.Text = MainWindow.toggleGIWButton.ToString();
        private void pChk_W1Race_Checked(object sender, RoutedEventArgs e) => MainWindow.pW1Race = true;
        private void pChk_W1Race_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pW1Race = false;

        /// <summary>
        /// Each box writes its own widget: X0/Y0 are widget 0, the unnumbered X/Y boxes widget 1,
        /// and X2..X5 widgets 2..5.
        /// </summary>
        private void tb_pGameInX0_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.widgetX[0] = ParseInt(tb_pGameInX0.Text, MainWindow.widgetX[0]);
        private void tb_pGameInY0_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.widgetY[0] = ParseInt(tb_pGameInY0.Text, MainWindow.widgetY[0]);
        private void tb_pGameInX_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.widgetX[1] = ParseInt(tb_pGameInX.Text, MainWindow.widgetX[1]);
        private void tb_pGameInY_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.widgetY[1] = ParseInt(tb_pGameInY.Text, MainWindow.widgetY[1]);
        private void tb_pGameInX2_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.widgetX[2] = ParseInt(tb_pGameInX2.Text, MainWindow.widgetX[2]);
        private void tb_pGameInY2_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.widgetY[2] = ParseInt(tb_pGameInY2.Text, MainWindow.widgetY[2]);
        private void tb_pGameInX3_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.widgetX[3] = ParseInt(tb_pGameInX3.Text, MainWindow.widgetX[3]);
        private void tb_pGameInY3_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.widgetY[3] = ParseInt(tb_pGameInY3.Text, MainWindow.widgetY[3]);
        private void tb_pGameInX4_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.widgetX[4] = ParseInt(tb_pGameInX4.Text, MainWindow.widgetX[4]);
        private void tb_pGameInY4_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.widgetY[4] = ParseInt(tb_pGameInY4.Text, MainWindow.widgetY[4]);
        private void tb_pGameInX5_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.widgetX[5] = ParseInt(tb_pGameInX5.Text, MainWindow.widgetX[5]);
        private void tb_pGameInY5_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.widgetY[5] = ParseInt(tb_pGameInY5.Text, MainWindow.widgetY[5]);

        /// <summary>
        /// Stores the slider value and shows it with two decimals, so 1.5 shows "1.50".
        /// </summary>
        private void WidgetSize(int widget, Label label, double value)
        {
            MainWindow.widgetSize[widget] = value;
            label.Content = value.ToString("0.00");
        }
        private void Sld_SizeWidget0_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) => WidgetSize(0, lb_sizeWidget0, e.NewValue);
        private void Sld_SizeWidget1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) => WidgetSize(1, lb_sizeWidget1, e.NewValue);
        /// <summary>
        /// Slider_ValueChanged is the handler for widget 2's size slider.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) => WidgetSize(2, lb_sizeWidget2, e.NewValue);
        private void Sld_SizeWidget3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) => WidgetSize(3, lb_sizeWidget3, e.NewValue);
        private void Sld_SizeWidget4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) => WidgetSize(4, lb_sizeWidget4, e.NewValue);
        private void Sld_SizeWidget5_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) => WidgetSize(5, lb_sizeWidget5, e.NewValue);

        private void pChk_Widget0_Checked(object sender, RoutedEventArgs e) => MainWindow.pWidget[0] = true;
        private void pChk_Widget0_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pWidget[0] = false;
        private void pChk_Widget1_Checked(object sender, RoutedEventArgs e) => MainWindow.pWidget[1] = true;
        private void pChk_Widget1_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pWidget[1] = false;
        private void pChk_Widget2_Checked(object sender, RoutedEventArgs e) => MainWindow.pWidget[2] = true;
        private void pChk_Widget2_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pWidget[2] = false;
        private void pChk_Widget3_Checked(object sender, RoutedEventArgs e) => MainWindow.pWidget[3] = true;
        private void pChk_Widget3_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pWidget[3] = false;
        private void pChk_Widget4_Checked(object sender, RoutedEventArgs e) => MainWindow.pWidget[4] = true;
        private void pChk_Widget4_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pWidget[4] = false;
        private void pChk_Widget5_Checked(object sender, RoutedEventArgs e) => MainWindow.pWidget[5] = true;
        private void pChk_Widget5_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pWidget[5] = false;
        #endregion

        #region Button selection (game controller buttons)
        private static void FillButtonCombo(ComboBox combo, uint flag)
        {
            // The button names are added only on the first fill. Later calls only move the
            // selection.
            if (combo.Items.Count == 0)
                foreach (string name in buttonNames)
                    combo.Items.Add(name);
            // A flag of 8 (bit 3) selects "Square or X". A flag of 0, or 12 (bits 2 and 3), gives
            // -1, which leaves no entry selected.
            combo.SelectedIndex = BitIndex(flag);
        }

        //Index of the single bit set, -1 for none or several
        private static int BitIndex(uint flag) => flag != 0 && (flag & (flag - 1)) == 0 ? System.Numerics.BitOperations.Log2(flag) : -1;

        //A button picked in the list writes its flag into the box beside it (whose handler stores it)
        private static void ButtonSelected(ComboBox combo, TextBox box)
        {
            // Writing the box raises its TextChanged handler, which stores the flag; selecting
            // index 4 writes 1 << 4 = 16.
            if (combo.SelectedIndex >= 0)
                box.Text = (1u << combo.SelectedIndex).ToString();
        }

        private static uint ButtonTyped(TextBox box, ComboBox combo, uint current)
        {
            // Text that is not an unsigned whole number keeps the current flag.
            if (!uint.TryParse(box.Text, out uint flag))
                return current;
            // Before the list is filled there is nothing to select. Once it is, setting the index
            // raises ButtonSelected, which writes back the same number for a one-bit flag and
            // nothing for -1, so the two handlers do not keep calling each other.
            if (combo.Items.Count > 0)
                combo.SelectedIndex = BitIndex(flag);
            // A flag with several bits is stored as typed, even though the list cannot show it.
            return flag;
        }

        //Shared by cmb_ToggleGIW and cmb_CycleInfoButton
        private void Cmb_CycleInfoButton_Loaded(object sender, RoutedEventArgs e)
        {
            // The shared handler picks the setting by comparing the sender with the named combo.
            ComboBox combo = (ComboBox)sender;
            FillButtonCombo(combo, combo == cmb_ToggleGIW ? MainWindow.toggleGIWButton : MainWindow.cycleInfoButton);
        }

        //Shared by the tab cycle and the rival next/previous lists
        private void Cmb_TabCycleInfoButton_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox combo = (ComboBox)sender;
            // Every combo other than the two rival lists gets tabCycleButton.
            FillButtonCombo(combo, combo == cmb_TabRivalNextButton ? MainWindow.rivalNextButton : combo == cmb_TabRivalPrevButton ? MainWindow.rivalPrevButton : MainWindow.tabCycleButton);
        }
        #endregion

        #region Info window (stored only, except the debug log)
        private void tb_pButton1_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.cycleInfoButton = ButtonTyped(tb_pButton1, cmb_CycleInfoButton, MainWindow.cycleInfoButton);
        private void Tb_pButton1_Loaded(object sender, RoutedEventArgs e) => tb_pButton1.Text = MainWindow.cycleInfoButton.ToString();
        private void Cmb_CycleInfoButton_SelectionChanged(object sender, SelectionChangedEventArgs e) => ButtonSelected(cmb_CycleInfoButton, tb_pButton1);

        //Each Checked handler sets the whole choice (Unchecked is not handled)
        private void RadioButton_TyreWearSelPerc_Checked(object sender, RoutedEventArgs e) => MainWindow.tyreWearMode = 0;
        private void RadioButton_TyreWearSelPercEst_Checked(object sender, RoutedEventArgs e) => MainWindow.tyreWearMode = 1;
        private void RadioButton_TyreWearSelLaps_Checked(object sender, RoutedEventArgs e) => MainWindow.tyreWearMode = 2;

        private void pChk_W2_Logo_Checked(object sender, RoutedEventArgs e) => MainWindow.pW2_Logo = true;
        private void pChk_W2_Logo_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pW2_Logo = false;

        private void pChk_DebugInfo_Checked(object sender, RoutedEventArgs e)
        {
            // The flag is set before logging, so "Debug log on" passes the pDebugInfo test and is
            // written.
            MainWindow.pDebugInfo = true;
            MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": Debug log on");
        }
        private void pChk_DebugInfo_Unchecked(object sender, RoutedEventArgs e)
        {
            // The line is logged before the flag is cleared, so "Debug log off" still reaches the
            // file.
            MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": Debug log off");
            MainWindow.pDebugInfo = false;
        }

        //sld_W2_UpdateFreq: update frequency of the info window
        private void Slider_W2_Opacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) => MainWindow.w2UpdateFreq = e.NewValue;
        private void Sld_W2_Opacity_Loaded(object sender, RoutedEventArgs e) => sld_W2_UpdateFreq.Value = MainWindow.w2UpdateFreq;

        private void FillLayoutCombo()
        {
            if (cmd_W4_layout.Items.Count == 0)
                foreach (string layout in new[] { "Horizontal", "Vertical", "Compact" })
                    cmd_W4_layout.Items.Add(layout);
            // Clamping keeps a stored layout outside the list usable: 5 selects 2 ("Compact") and
            // -1 selects 0.
            cmd_W4_layout.SelectedIndex = Math.Clamp(MainWindow.w4Layout, 0, cmd_W4_layout.Items.Count - 1);
        }
        private void Cmd_W4_layout_Loaded(object sender, RoutedEventArgs e) => FillLayoutCombo();
        private void Cmd_W4_layout_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A SelectedIndex of -1 (no selection) is not stored, so clearing the list keeps the
            // last layout.
            if (cmd_W4_layout.SelectedIndex >= 0)
                MainWindow.w4Layout = cmd_W4_layout.SelectedIndex;
        }
        private void Slider_W4_Opacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) => MainWindow.w4Opacity = e.NewValue;
        private void Sld_W4_Opacity_Loaded(object sender, RoutedEventArgs e) => sld_W4_Opacity.Value = MainWindow.w4Opacity;

        //Opens the tab window on the PC benchmark view
        private void Button_Benchmark(object sender, RoutedEventArgs e)
        {
            // The Benchmark tab is selected before Show, so the window opens on it.
            MainWindow.pTab = true;
            MainWindow.windowTab.tab_info.SelectedItem = MainWindow.windowTab.tab_Benchmark;
            MainWindow.windowTab.Show();
            MainWindow.windowTab.Activate();
        }
        #endregion

        #region Tab window
        private void Cmb_TabCycleInfoButton_SelectionChanged(object sender, SelectionChangedEventArgs e) => ButtonSelected(cmb_TabCycleInfoButton, tb_pButton2);
        private void tb_pTabButton2_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.tabCycleButton = ButtonTyped(tb_pButton2, cmb_TabCycleInfoButton, MainWindow.tabCycleButton);
        private void Tb_pTabButton2_Loaded(object sender, RoutedEventArgs e) => tb_pButton2.Text = MainWindow.tabCycleButton.ToString();
        private void Cmb_TabRivalNextButton_SelectionChanged(object sender, SelectionChangedEventArgs e) => ButtonSelected(cmb_TabRivalNextButton, tb_pRivalNextButton);
        private void tb_pRivalNextButton_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.rivalNextButton = ButtonTyped(tb_pRivalNextButton, cmb_TabRivalNextButton, MainWindow.rivalNextButton);
        private void Cmb_TabRivalPrevButton_SelectionChanged(object sender, SelectionChangedEventArgs e) => ButtonSelected(cmb_TabRivalPrevButton, tb_pRivalPrevButton);
        private void tb_pRivalPrevButton_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.rivalPrevButton = ButtonTyped(tb_pRivalPrevButton, cmb_TabRivalPrevButton, MainWindow.rivalPrevButton);

        private void pChk_tabW_statistics_Checked(object sender, RoutedEventArgs e) => MainWindow.pTabW_statistics = true;
        private void pChk_tabW_statistics_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pTabW_statistics = false;
        private void pChk_tabW_track_Checked(object sender, RoutedEventArgs e) => MainWindow.pTabW_track = true;
        private void pChk_tabW_track_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pTabW_track = false;
        private void pChk_tabW_Q_Checked(object sender, RoutedEventArgs e) => MainWindow.pTabW_Q = true;
        private void pChk_tabW_Q_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pTabW_Q = false;
        private void pChk_tabW_Race_Checked(object sender, RoutedEventArgs e) => MainWindow.pTabW_Race = true;
        private void pChk_tabW_Race_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pTabW_Race = false;
        private void pChk_tabW_Vehicle_Checked(object sender, RoutedEventArgs e) => MainWindow.pTabW_Vehicle = true;
        private void pChk_tabW_Vehicle_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pTabW_Vehicle = false;
        private void pChk_tabW_Rival_Checked(object sender, RoutedEventArgs e) => MainWindow.pTabW_Rival = true;
        private void pChk_tabW_Rival_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pTabW_Rival = false;
        #endregion

        #region Driver and team (stored only, except the speed unit)
        //A user click on "take over" fills the empty name boxes from the player's car of the running session
        private void PChk_TakeOver_Click(object sender, RoutedEventArgs e)
        {
            // Acts only on a click that leaves the box checked while the session has cars; an
            // m_num_cars_calc of 0 means no participants are known.
            if (pChk_TakeOver.IsChecked != true || MainWindow.m_num_cars_calc == 0)
                return;
            // The player's car index picks the entries from driverName and driverAbr.
            int player = MainWindow.m_playerCarIndex;
            // Only empty boxes are filled, so names already typed are kept. The short and the long
            // name box both get driverName.
            if (tb_pDriversName.Text == "")
                tb_pDriversName.Text = MainWindow.driverName[player];
            if (tb_pDriversNameLong.Text == "")
                tb_pDriversNameLong.Text = MainWindow.driverName[player];
            if (tb_pDriversAbrName.Text == "")
                tb_pDriversAbrName.Text = MainWindow.driverAbr[player];
        }
        private void pChk_TakeOver_Checked(object sender, RoutedEventArgs e) => MainWindow.pTakeOver = true;
        private void pChk_TakeOver_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pTakeOver = false;
        private void tb_pDriversName_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.driversName = tb_pDriversName.Text;
        private void tb_pDriversTeamName_TextChanged(object sender, TextChangedEventArgs e) => MainWindow.driversTeamName = tb_pDriversTeamName.Text;

        private void ButtonTeamLogo_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "Images (*.png;*.jpg;*.bmp)|*.png;*.jpg;*.jpeg;*.bmp" };
            if (dialog.ShowDialog() != true)
                return;
            MainWindow.teamLogoPath = dialog.FileName;
            img_teamLogo.Source = LoadImage(MainWindow.teamLogoPath);
        }

        private static ImageSource? LoadImage(string path)
        {
            // An empty or missing path gives null, which clears the logo image.
            if (path == "" || !File.Exists(path))
                return null;
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;   //file not kept open
                image.UriSource = new Uri(path);
                image.EndInit();
                return image;
            }
            catch (Exception ex)
            {
                // A file that exists but cannot be read as an image is logged and shows no logo.
                MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": Team logo can't be loaded (" + ex.Message + ")");
                return null;
            }
        }

        /// <summary>
        /// pSpeed 1 is km/h and 2 is mph. ShowSettings checks the mph button for every value other
        /// than 1.
        /// </summary>
        private void RadioButton_Speed_kmh_Checked(object sender, RoutedEventArgs e) => MainWindow.pSpeed = 1;
        private void RadioButton_Speed_mph_Checked(object sender, RoutedEventArgs e) => MainWindow.pSpeed = 2;

        private void pChk_TakeColor_Checked(object sender, RoutedEventArgs e) => MainWindow.pTakeColor = true;
        private void pChk_TakeColor_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pTakeColor = false;
        private void pChk_TakeColorTeammate_Checked_1(object sender, RoutedEventArgs e) => MainWindow.pTakeColorTeammate = true;
        private void pChk_TakeColorTeammate_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pTakeColorTeammate = false;

        private static Brush ToBrush(string color)
        {
            // Text that ColorConverter cannot read gives a transparent brush instead of an
            // exception.
            try { return new SolidColorBrush((Color)ColorConverter.ConvertFromString(color)); }
            catch (FormatException) { return Brushes.Transparent; }
        }

        private void rec_teamColor_Loaded(object sender, RoutedEventArgs e) => rec_teamColor.Fill = ToBrush(MainWindow.teamColor);

        //Runs on every mouse move over the picker: only a changed colour is taken
        private void cp_teamColor_MouseMove(object sender, MouseEventArgs e)
        {
            // Color.ToString gives the "#AARRGGBB" form that tb_teamColor_TextChanged stores, so
            // an unchanged colour compares equal and writes nothing.
            string color = cp_teamColor.Color.ToString();
            if (color != MainWindow.teamColor)
                tb_teamColor.Text = color;
        }

        private void tb_teamColor_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only a complete "#RRGGBB" or "#AARRGGBB" text is taken. Partial text while typing is
            // ignored, so ConvertFromString below always gets a valid colour.
            if (!Regex.IsMatch(tb_teamColor.Text, "^#([0-9a-fA-F]{6}|[0-9a-fA-F]{8})$"))
                return;
            Color color = (Color)ColorConverter.ConvertFromString(tb_teamColor.Text);
            // The colour is stored in the "#AARRGGBB" form, so "#FF0000" is stored as "#FFFF0000".
            MainWindow.teamColor = color.ToString();
            rec_teamColor.Fill = new SolidColorBrush(color);
            // The picker is set only when it differs, so a colour that came from the picker is not
            // written back to it.
            if (cp_teamColor.Color != color)
                cp_teamColor.Color = color;
        }
        #endregion

        #region Font
        private void Button_Click_SelectFont(object sender, RoutedEventArgs e)
        {
            // The dialog starts in the Windows fonts folder.
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "Fonts (*.ttf;*.otf)|*.ttf;*.otf", InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Fonts) };
            if (dialog.ShowDialog() != true)
                return;
            MainWindow.fontPath = dialog.FileName;
            lb_FontDirectory.Content = MainWindow.fontPath;
        }

        private void ResetFont_Button_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.fontPath = "";
            lb_FontDirectory.Content = "Default";
            // A reset also returns the statistics font size to 12, which FillFontSizeCombo then
            // selects.
            MainWindow.pStatFontSize = 12;
            FillFontSizeCombo();
        }

        private void FillFontSizeCombo()
        {
            // The items are the doubles 8 to 24 (17 entries). Being doubles, they match the "is
            // double" test in Cmb_Font_size_SelectionChanged.
            if (cmb_Font_size.Items.Count == 0)
                for (double size = 8; size <= 24; size++)
                    cmb_Font_size.Items.Add(size);
            cmb_Font_size.SelectedItem = MainWindow.pStatFontSize;
        }
        private void Cmb_Font_size_Loaded(object sender, RoutedEventArgs e) => FillFontSizeCombo();
        private void Cmb_Font_size_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection (null) fails the pattern and leaves the size unchanged.
            if (cmb_Font_size.SelectedItem is double size)
                MainWindow.pStatFontSize = size;
        }
        #endregion

        #region Network (UDP receive port)
        //tb_DrFactor1: the UDP port the game sends to (taken by the receiver at the next start)
        private void tb_DrFactor1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only ports 1..65535 are taken. Other text, or a half-typed number out of range,
            // leaves udpPort unchanged.
            if (int.TryParse(tb_DrFactor1.Text, out int udpPort) && udpPort > 0 && udpPort < 65536)
                MainWindow.udpPort = udpPort;
        }

        private static IEnumerable<string> LocalAddresses()
        {
            try
            {
                // Resolves this computer's own name and keeps only the IPv4 addresses, leaving out
                // IPv6.
                return System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName())
                    .Where(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).Select(a => a.ToString()).ToList();
            }
            catch (System.Net.Sockets.SocketException)
            {
                // If name resolution fails, only the loopback address is shown.
                return new[] { "127.0.0.1" };
            }
        }
        #endregion

        #region Multiplayer names
        //The control of driver slot 0..21, named prefix + 1..22
        private T Slot<T>(string prefix, int slot) => (T)FindName(prefix + (slot + 1));

        private void ShowMultiNames()
        {
            for (int i = 0; i < 22; i++)
            {
                // Slot i is the control numbered i + 1, so slot 0 reads "tb_DrvNam1".
                Slot<TextBox>("tb_DrvNam", i).Text = MainWindow.multiNames[i];
                Slot<TextBox>("tb_DrvNamLong", i).Text = MainWindow.multiNamesLong[i];
            }
        }

        //The short-name boxes have no handler: they are taken here
        private void ReadMultiNames()
        {
            for (int i = 0; i < 22; i++)
            {
                // Names are trimmed, so "  ABC " is stored as "ABC".
                MainWindow.multiNames[i] = Slot<TextBox>("tb_DrvNam", i).Text.Trim();
                MainWindow.multiNamesLong[i] = Slot<TextBox>("tb_DrvNamLong", i).Text.Trim();
            }
        }

        //Names and team colours of the cars in the running session, and the names used more than once
        private void Button_UpdateMulti(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < 22; i++)
            {
                // Slots at or beyond the car count show their slot number and no team colour.
                bool active = i < MainWindow.m_num_cars_calc;
                Slot<Label>("lb_DrvNam", i).Content = active ? MainWindow.driverName[i] : (i + 1).ToString();
                int team = MainWindow.m_teamId[i];
                // A team id outside liveTeamColors gives a transparent swatch instead of an index
                // error.
                Slot<System.Windows.Shapes.Rectangle>("rec_Drv", i).Fill = active && team < MainWindow.liveTeamColors.Length ? ToBrush(MainWindow.liveTeamColors[team]) : Brushes.Transparent;
            }
            // Only the active cars' names are grouped, so two cars both named "Player" list
            // "Player" once.
            List<string> duplicates = MainWindow.driverName.Take(MainWindow.m_num_cars_calc).GroupBy(n => n).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            lb_duplicateDrivers.Content = duplicates.Count == 0 ? "No duplicate drivers" : "Duplicate drivers: " + string.Join(", ", duplicates);
        }

        //The names of the slots replace the driver names (while rename is on) from the next participants packet
        private void Button_RenameMulti(object sender, RoutedEventArgs e)
        {
            ReadMultiNames();
            MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": Multiplayer names taken: " + string.Join(",", MainWindow.multiNames));
        }

        private void Button_ResetMulti(object sender, RoutedEventArgs e)
        {
            // Clears the names in memory, then shows the empty arrays in the boxes.
            Array.Fill(MainWindow.multiNames, "");
            Array.Fill(MainWindow.multiNamesLong, "");
            ShowMultiNames();
        }

        private void Button_LoadMulti(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "Names (*.csv)|*.csv|All files (*.*)|*.*", InitialDirectory = MainWindow.telemetryDirectory };
            if (dialog.ShowDialog() != true)
                return;
            ReadNamesFile(dialog.FileName, MainWindow.multiNames, MainWindow.multiNamesLong);
            ShowMultiNames();
        }

        //Names file: one line per slot, "short;long" (or comma-separated, or the name alone, which then is the long name too)
        private static void ReadNamesFile(string path, string[] names, string[] namesLong)
        {
            // Only the first 22 lines are used, and extra lines are ignored.
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < 22; i++)
            {
                // A line containing ';' splits on ';', otherwise on ','. Slots beyond the end of
                // the file get an empty name.
                string[] parts = i < lines.Length ? lines[i].Split(lines[i].Contains(';') ? ';' : ',') : new string[] { "" };
                names[i] = parts[0].Trim();
                // "ABC;Alpha Driver" gives the short name "ABC" and the long name "Alpha Driver".
                // "ABC" alone gives "ABC" for both.
                namesLong[i] = parts.Length > 1 ? parts[1].Trim() : names[i];
            }
        }

        private void Button_SaveMulti(object sender, RoutedEventArgs e)
        {
            // The boxes are read before the dialog, so the file holds the text currently shown.
            ReadMultiNames();
            SaveFileDialog dialog = new SaveFileDialog() { Filter = "Names (*.csv)|*.csv", InitialDirectory = MainWindow.telemetryDirectory, FileName = "MultiplayerNames.csv" };
            if (dialog.ShowDialog() != true)
                return;
            // Each slot is written as "short;long", the form ReadNamesFile reads first.
            File.WriteAllLines(dialog.FileName, Enumerable.Range(0, 22).Select(i => MainWindow.multiNames[i] + ";" + MainWindow.multiNamesLong[i]));
        }

        //An example of the expected names in every slot
        private void Button_ExampleClick(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < 22; i++)
            {
                // Slot 0 gets "DRV01" and "Driver 01". The long names reach multiNamesLong through
                // their TextChanged handler; the short names only on the next ReadMultiNames.
                Slot<TextBox>("tb_DrvNam", i).Text = "DRV" + (i + 1).ToString("00");
                Slot<TextBox>("tb_DrvNamLong", i).Text = "Driver " + (i + 1).ToString("00");
            }
        }

        private void PChk_Rename_Checked(object sender, RoutedEventArgs e)
        {
            // The boxes are read before the flag is set, so renaming starts with the names shown.
            ReadMultiNames();
            MainWindow.pRename = true;
        }
        private void PChk_Rename_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pRename = false;

        //Shared by all 22 long-name boxes: the slot is the number in the sender's name
        private void tb_DrvNamLong_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = (TextBox)sender;
            // The slot comes from the digits after the prefix, so "tb_DrvNamLong7" gives slot 6.
            int slot = int.Parse(box.Name.Substring("tb_DrvNamLong".Length)) - 1;
            MainWindow.multiNamesLong[slot] = box.Text.Trim();
        }

        private void tb_DrvNam_GotFocus(object sender, RoutedEventArgs e) => ((TextBox)sender).SelectAll();

        //Shared by the name filter and the creator box
        private void tb_pMultiPlayerNameFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            MainWindow.multiNameFilter = tb_pMultiPlayerNameFilter.Text;
            MainWindow.multiCreator = tb_pMultiPlayerCreator.Text;
        }
        #endregion

        #region Update and about
        private static List<string> Lines(string text) => text.Split('\n').Select(l => l.TrimEnd('\r')).ToList();

        //Versions named in the change log ("Version x.y.z.w ..." lines)
        private void FillVersionCombo()
        {
            // A line "Version A.B notes" gives "A.B". A line with nothing after the word adds
            // nothing.
            List<string> versions = Lines(MainWindow.changeLogText).Where(l => l.StartsWith("Version")).Select(l => l.Substring(7).Trim(' ', ':').Split(' ')[0]).Where(v => v != "").ToList();
            // The running version is put first when the change log does not name it, so it can
            // always be selected.
            if (!versions.Contains(MainWindow.teamtelemetry_version))
                versions.Insert(0, MainWindow.teamtelemetry_version);
            cmb_teamTelemetryVersion.ItemsSource = versions;
            cmb_teamTelemetryVersion.SelectedItem = MainWindow.teamtelemetry_version;
        }
        private void cmb_teamTelemetryVersion_Loaded(object sender, RoutedEventArgs e) => FillVersionCombo();

        private static void OpenPage(string url)
        {
            try
            {
                // UseShellExecute opens the address with the system's default handler for web
                // links.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": " + url + " can't be opened (" + ex.Message + ")");
            }
        }
        private void Bt_donate_Click(object sender, RoutedEventArgs e) => OpenPage(pageUrl + "donate.html");
        private void Bt_bug_Click(object sender, RoutedEventArgs e) => OpenPage(pageUrl + "bug.html");
        private void Bt_idea_Click(object sender, RoutedEventArgs e) => OpenPage(pageUrl + "idea.html");
        #endregion

        #region Debug
        private void ShowDebugInfo()
        {
            // The working set is shown in MB, so 104857600 bytes shows "100.0 MB".
            lb_MemUsage.Content = "Memory: " + (Process.GetCurrentProcess().WorkingSet64 / 1048576d).ToString("0.0") + " MB";
            lb_pDatabase.Content = "Database: " + (MainWindow.pDatabase ? "on" : "off") + " - " + MainWindow.pathDatabase;
            ShowSessionIdName();
            ShowDebugLog();
        }

        /// <summary>
        /// The session's name is appended only when one has been typed.
        /// </summary>
        private void ShowSessionIdName() => lb_sessionIdName.Content = "Session ID: " + MainWindow.m_sessionUID + (MainWindow.sessionIdName == "" ? "" : " - " + MainWindow.sessionIdName);

        //The last lines of the debug file (shared read: the program keeps writing it)
        private void ShowDebugLog()
        {
            List<string> lines = new List<string>();
            // A missing debug file shows an empty list.
            if (File.Exists(MainWindow.debugfile))
            {
                using (StreamReader reader = new StreamReader(new FileStream(MainWindow.debugfile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    string? line;
                    while ((line = reader.ReadLine()) != null)
                        lines.Add(line);
                }
            }
            // Keeps only the last 500 lines: 1200 lines skip the first 700.
            lb_debugLog.ItemsSource = lines.Skip(Math.Max(0, lines.Count - 500)).ToList();
        }

        private void lb_debugLog_Loaded(object sender, RoutedEventArgs e) => ShowDebugLog();
        private void Button_Refresh_Click(object sender, RoutedEventArgs e) => ShowDebugInfo();
        private void MenuItem_SessionId_Copy_Click(object sender, RoutedEventArgs e) => Clipboard.SetText(MainWindow.m_sessionUID.ToString());

        //txtSessionIdName: a name for the current session ID
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each change is stored at once and the session label is refreshed with the new name.
            MainWindow.sessionIdName = txtSessionIdName.Text;
            ShowSessionIdName();
        }
        #endregion
    }
}
