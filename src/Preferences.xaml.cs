/*
 * Connects the preferences window's XAML controls to code: after the element tree is built, each
 * named control is fetched with FindName, cast to its concrete WPF type, stored in a field and,
 * where needed, given event handlers defined elsewhere in this partial class. The constructor's
 * InitializeComponent call ends in OnInitialized, which runs ConnectControls, so every handler is
 * attached before the window is first loaded or shown and before ShowSettings runs from the
 * visibility hook. Several handlers are attached to many controls, such as NumberValidationTextBox
 * and the multiplayer name handlers, so those handlers know which control fired only through their
 * sender argument.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace TeamTelemetry_F1_2022
{
    public partial class Preferences : System.Windows.Window
    {
        public Preferences()
        {
            // Loading the XAML ends by completing this window's initialization, which calls the
            // OnInitialized override, so ConnectControls has finished before this call returns and
            // before the visibility hook below is attached; code placed between the two lines can
            // already use the control fields.
            InitializeComponent();
            //The window is hidden, not closed, so Loaded runs once: each new show takes the values changed meanwhile (e.g. fetched names)
            IsVisibleChanged += (s, e) => { if (IsVisible && IsLoaded) ShowSettings(); };
        }

        /// <summary>
        /// Looks up the named controls once the window content is built and attaches their handlers
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInitialized(EventArgs e)
        {
            // The base call raises the Initialized event first, so any subscriber to Initialized
            // runs before the control fields below are assigned and must not rely on them.
            base.OnInitialized(e);
            // Initialization completes once per window instance, so handlers are attached exactly
            // once; because every XAML property has been applied by now, values set in markup do
            // not reach the TextChanged, Checked or SelectionChanged handlers, while values set
            // later from code do.
            ConnectControls();
        }

        /// <summary>
        /// Each cast is applied directly to FindName's result: a name missing from the XAML yields
        /// null and the next += throws NullReferenceException, and an element of another type
        /// throws InvalidCastException, so every name and type here must match the markup. Lookups
        /// with no event attached only fill a field for other members to use.
        /// </summary>
        private void ConnectControls()
        {
            #region Window
            Loaded += Window_Loaded;
            // Closing is raised before Closed and carries a CancelEventArgs, so its handler can
            // stop the close; Closed is raised only once a close has gone through, after which WPF
            // does not let the same window be shown again.
            Closed += windowPreferences_Closed;
            Closing += windowPreferences_Closing;

            lb_UserDirectory = (Label)FindName("lb_UserDirectory");
            // The same handler is attached to lb_UserDirectory2 in the racingHub region, so a
            // left-button release on either label runs identical code.
            lb_UserDirectory.MouseLeftButtonUp += lb_UserDirectory_MouseLeftButtonUp;

            btn_SaveExit = (Button)FindName("btn_SaveExit");
            btn_SaveExit.Click += Button_SaveExit;
            btn_Cancel = (Button)FindName("btn_Cancel");
            btn_Cancel.Click += Button_Cancel;
            btn_SaveSettings = (Button)FindName("btn_SaveSettings");
            btn_SaveSettings.Click += Button_SaveSettings;
            btn_LoadSettings = (Button)FindName("btn_LoadSettings");
            btn_LoadSettings.Click += Button_LoadSettings;

            // The tab control is only looked up; no selection event is attached to it here.
            tab_pref = (TabControl)FindName("tab_pref");
            #endregion

            #region Overlay widgets
            // Checked and Unchecked are raised whenever IsChecked changes, including assignments
            // from code, so these pairs also run when stored values are written back into the
            // boxes, not only on user clicks.
            pChk_GIW = (CheckBox)FindName("pChk_GIW");
            pChk_GIW.Checked += pChk_GIW_Checked;
            pChk_GIW.Unchecked += pChk_GIW_Unchecked;

            cmb_ToggleGIW = (ComboBox)FindName("cmb_ToggleGIW");
            // cmb_ToggleGIW reuses Cmb_CycleInfoButton_Loaded, the Loaded handler of
            // cmb_CycleInfoButton in the info window region, so that handler receives either combo
            // box as its sender.
            cmb_ToggleGIW.Loaded += Cmb_CycleInfoButton_Loaded;
            cmb_ToggleGIW.SelectionChanged += Cmb_ToggleGIW_SelectionChanged;

            tb_pToggleGIW = (TextBox)FindName("tb_pToggleGIW");
            // PreviewTextInput is raised before typed text enters the box and a handler can set
            // Handled to drop it, so NumberValidationTextBox sees each typed character of this box
            // and of every other box it is attached to before TextChanged does; text assigned from
            // code never raises it and goes straight to TextChanged.
            tb_pToggleGIW.PreviewTextInput += NumberValidationTextBox;
            tb_pToggleGIW.TextChanged += tb_pButtonGIW_TextChanged;
            // A control's Loaded event can be raised again whenever the control re-enters the
            // visual tree, for example on a tab page that is left and reopened, so Loaded handlers
            // here may run more than once.
            tb_pToggleGIW.Loaded += Tb_pButtonGIW_Loaded;

            pChk_W1Race = (CheckBox)FindName("pChk_W1Race");
            pChk_W1Race.Checked += pChk_W1Race_Checked;
            pChk_W1Race.Unchecked += pChk_W1Race_Unchecked;

            // The overlay widgets 0 to 5 share one pattern: X and Y text boxes with the input
            // filter and their own TextChanged handlers, a size slider with a ValueChanged
            // handler, an enable check box with a Checked and Unchecked pair, and a size label
            // that gets no event. Widget 1 uses the unsuffixed names tb_pGameInX and tb_pGameInY.
            tb_pGameInX0 = (TextBox)FindName("tb_pGameInX0");
            tb_pGameInX0.PreviewTextInput += NumberValidationTextBox;
            tb_pGameInX0.TextChanged += tb_pGameInX0_TextChanged;
            tb_pGameInY0 = (TextBox)FindName("tb_pGameInY0");
            tb_pGameInY0.PreviewTextInput += NumberValidationTextBox;
            tb_pGameInY0.TextChanged += tb_pGameInY0_TextChanged;
            Sld_SizeWidget0 = (Slider)FindName("Sld_SizeWidget0");
            // ValueChanged is raised for every change of Value, each step of a drag included, and
            // also for values set from code, so a slider handler can run many times during one
            // gesture.
            Sld_SizeWidget0.ValueChanged += Sld_SizeWidget0_ValueChanged;
            pChk_Widget0 = (CheckBox)FindName("pChk_Widget0");
            pChk_Widget0.Checked += pChk_Widget0_Checked;
            pChk_Widget0.Unchecked += pChk_Widget0_Unchecked;
            lb_sizeWidget0 = (Label)FindName("lb_sizeWidget0");

            tb_pGameInX = (TextBox)FindName("tb_pGameInX");
            tb_pGameInX.PreviewTextInput += NumberValidationTextBox;
            tb_pGameInX.TextChanged += tb_pGameInX_TextChanged;
            tb_pGameInY = (TextBox)FindName("tb_pGameInY");
            tb_pGameInY.PreviewTextInput += NumberValidationTextBox;
            tb_pGameInY.TextChanged += tb_pGameInY_TextChanged;
            Sld_SizeWidget1 = (Slider)FindName("Sld_SizeWidget1");
            Sld_SizeWidget1.ValueChanged += Sld_SizeWidget1_ValueChanged;
            pChk_Widget1 = (CheckBox)FindName("pChk_Widget1");
            pChk_Widget1.Checked += pChk_Widget1_Checked;
            pChk_Widget1.Unchecked += pChk_Widget1_Unchecked;
            lb_sizeWidget1 = (Label)FindName("lb_sizeWidget1");

            tb_pGameInX2 = (TextBox)FindName("tb_pGameInX2");
            tb_pGameInX2.PreviewTextInput += NumberValidationTextBox;
            tb_pGameInX2.TextChanged += tb_pGameInX2_TextChanged;
            tb_pGameInY2 = (TextBox)FindName("tb_pGameInY2");
            tb_pGameInY2.PreviewTextInput += NumberValidationTextBox;
            tb_pGameInY2.TextChanged += tb_pGameInY2_TextChanged;
            Sld_SizeWidget2 = (Slider)FindName("Sld_SizeWidget2");
            // Unlike the other widget sliders, Sld_SizeWidget2 is wired to the handler named
            // Slider_ValueChanged instead of one carrying its widget number.
            Sld_SizeWidget2.ValueChanged += Slider_ValueChanged;
            pChk_Widget2 = (CheckBox)FindName("pChk_Widget2");
            pChk_Widget2.Checked += pChk_Widget2_Checked;
            pChk_Widget2.Unchecked += pChk_Widget2_Unchecked;
            lb_sizeWidget2 = (Label)FindName("lb_sizeWidget2");

            tb_pGameInX3 = (TextBox)FindName("tb_pGameInX3");
            tb_pGameInX3.PreviewTextInput += NumberValidationTextBox;
            tb_pGameInX3.TextChanged += tb_pGameInX3_TextChanged;
            tb_pGameInY3 = (TextBox)FindName("tb_pGameInY3");
            tb_pGameInY3.PreviewTextInput += NumberValidationTextBox;
            tb_pGameInY3.TextChanged += tb_pGameInY3_TextChanged;
            Sld_SizeWidget3 = (Slider)FindName("Sld_SizeWidget3");
            Sld_SizeWidget3.ValueChanged += Sld_SizeWidget3_ValueChanged;
            pChk_Widget3 = (CheckBox)FindName("pChk_Widget3");
            pChk_Widget3.Checked += pChk_Widget3_Checked;
            pChk_Widget3.Unchecked += pChk_Widget3_Unchecked;
            lb_sizeWidget3 = (Label)FindName("lb_sizeWidget3");

            // Widgets 4 and 5 look up Y before X; the order has no effect since each FindName call
            // is independent.
            tb_pGameInY4 = (TextBox)FindName("tb_pGameInY4");
            tb_pGameInY4.PreviewTextInput += NumberValidationTextBox;
            tb_pGameInY4.TextChanged += tb_pGameInY4_TextChanged;
            tb_pGameInX4 = (TextBox)FindName("tb_pGameInX4");
            tb_pGameInX4.PreviewTextInput += NumberValidationTextBox;
            tb_pGameInX4.TextChanged += tb_pGameInX4_TextChanged;
            Sld_SizeWidget4 = (Slider)FindName("Sld_SizeWidget4");
            Sld_SizeWidget4.ValueChanged += Sld_SizeWidget4_ValueChanged;
            pChk_Widget4 = (CheckBox)FindName("pChk_Widget4");
            pChk_Widget4.Checked += pChk_Widget4_Checked;
            pChk_Widget4.Unchecked += pChk_Widget4_Unchecked;
            lb_sizeWidget4 = (Label)FindName("lb_sizeWidget4");

            tb_pGameInY5 = (TextBox)FindName("tb_pGameInY5");
            tb_pGameInY5.PreviewTextInput += NumberValidationTextBox;
            tb_pGameInY5.TextChanged += tb_pGameInY5_TextChanged;
            tb_pGameInX5 = (TextBox)FindName("tb_pGameInX5");
            tb_pGameInX5.PreviewTextInput += NumberValidationTextBox;
            tb_pGameInX5.TextChanged += tb_pGameInX5_TextChanged;
            Sld_SizeWidget5 = (Slider)FindName("Sld_SizeWidget5");
            Sld_SizeWidget5.ValueChanged += Sld_SizeWidget5_ValueChanged;
            pChk_Widget5 = (CheckBox)FindName("pChk_Widget5");
            pChk_Widget5.Checked += pChk_Widget5_Checked;
            pChk_Widget5.Unchecked += pChk_Widget5_Unchecked;
            lb_sizeWidget5 = (Label)FindName("lb_sizeWidget5");
            #endregion

            #region Info window
            // tb_pButton1 carries the same three hooks as tb_pToggleGIW: the input filter, a
            // TextChanged handler and a Loaded handler.
            tb_pButton1 = (TextBox)FindName("tb_pButton1");
            tb_pButton1.PreviewTextInput += NumberValidationTextBox;
            tb_pButton1.TextChanged += tb_pButton1_TextChanged;
            tb_pButton1.Loaded += Tb_pButton1_Loaded;

            // No handler here reacts to these check boxes, nor to pChk_ClockOn and pChk_TimeRemain
            // below; other members have to read their IsChecked values.
            pChk_W2_Interval = (CheckBox)FindName("pChk_W2_Interval");
            pChk_W2_TyreWear = (CheckBox)FindName("pChk_W2_TyreWear");

            rb_tyreWearPerc = (RadioButton)FindName("rb_tyreWearPerc");
            // Only Checked is wired for these radio buttons; when they share a group, selecting
            // one unchecks the others without calling any handler for them, so each switch is seen
            // only by the handler of the newly selected button.
            rb_tyreWearPerc.Checked += RadioButton_TyreWearSelPerc_Checked;
            rb_tyreWearPercEst = (RadioButton)FindName("rb_tyreWearPercEst");
            rb_tyreWearPercEst.Checked += RadioButton_TyreWearSelPercEst_Checked;
            rb_tyreWearLaps = (RadioButton)FindName("rb_tyreWearLaps");
            rb_tyreWearLaps.Checked += RadioButton_TyreWearSelLaps_Checked;

            pChk_W2_Penalty = (CheckBox)FindName("pChk_W2_Penalty");
            pChk_W2_Stops = (CheckBox)FindName("pChk_W2_Stops");
            pChk_W2_LastLapTimes = (CheckBox)FindName("pChk_W2_LastLapTimes");
            pChk_W2_PositionOnly = (CheckBox)FindName("pChk_W2_PositionOnly");
            pChk_W2_PositionChange = (CheckBox)FindName("pChk_W2_PositionChange");

            pChk_W2_Logo = (CheckBox)FindName("pChk_W2_Logo");
            pChk_W2_Logo.Checked += pChk_W2_Logo_Checked;
            pChk_W2_Logo.Unchecked += pChk_W2_Logo_Unchecked;
            pChk_DebugInfo = (CheckBox)FindName("pChk_DebugInfo");
            pChk_DebugInfo.Checked += pChk_DebugInfo_Checked;
            pChk_DebugInfo.Unchecked += pChk_DebugInfo_Unchecked;

            pChk_ClockOn = (CheckBox)FindName("pChk_ClockOn");
            pChk_TimeRemain = (CheckBox)FindName("pChk_TimeRemain");

            cmb_CycleInfoButton = (ComboBox)FindName("cmb_CycleInfoButton");
            cmb_CycleInfoButton.Loaded += Cmb_CycleInfoButton_Loaded;
            // SelectionChanged is raised for selections made from code as well as by the user,
            // including any selection a Loaded handler sets, since this handler is already
            // attached by then.
            cmb_CycleInfoButton.SelectionChanged += Cmb_CycleInfoButton_SelectionChanged;

            sld_W2_UpdateFreq = (Slider)FindName("sld_W2_UpdateFreq");
            // sld_W2_UpdateFreq uses the handlers named Slider_W2_Opacity_ValueChanged and
            // Sld_W2_Opacity_Loaded, while sld_W4_Opacity below has its own W4 pair.
            sld_W2_UpdateFreq.ValueChanged += Slider_W2_Opacity_ValueChanged;
            sld_W2_UpdateFreq.Loaded += Sld_W2_Opacity_Loaded;

            cmd_W4_layout = (ComboBox)FindName("cmd_W4_layout");
            cmd_W4_layout.Loaded += Cmd_W4_layout_Loaded;
            cmd_W4_layout.SelectionChanged += Cmd_W4_layout_SelectionChanged;

            sld_W4_Opacity = (Slider)FindName("sld_W4_Opacity");
            sld_W4_Opacity.ValueChanged += Slider_W4_Opacity_ValueChanged;
            sld_W4_Opacity.Loaded += Sld_W4_Opacity_Loaded;

            btn_Benchmark = (Button)FindName("btn_Benchmark");
            btn_Benchmark.Click += Button_Benchmark;
            #endregion

            #region Tab window
            // Cmb_TabCycleInfoButton_Loaded is attached to three combo boxes, this one and the
            // rival next and previous ones below, while each keeps its own SelectionChanged
            // handler; the shared Loaded handler gets the combo box as sender.
            cmb_TabCycleInfoButton = (ComboBox)FindName("cmb_TabCycleInfoButton");
            cmb_TabCycleInfoButton.Loaded += Cmb_TabCycleInfoButton_Loaded;
            cmb_TabCycleInfoButton.SelectionChanged += Cmb_TabCycleInfoButton_SelectionChanged;

            tb_pButton2 = (TextBox)FindName("tb_pButton2");
            tb_pButton2.PreviewTextInput += NumberValidationTextBox;
            tb_pButton2.TextChanged += tb_pTabButton2_TextChanged;
            tb_pButton2.Loaded += Tb_pTabButton2_Loaded;

            // Six tab-page check boxes get their own Checked and Unchecked pairs; for track and
            // race the Unchecked handler is attached first, which changes nothing because each
            // event keeps its own handler list.
            pChk_tabW_statistics = (CheckBox)FindName("pChk_tabW_statistics");
            pChk_tabW_statistics.Checked += pChk_tabW_statistics_Checked;
            pChk_tabW_statistics.Unchecked += pChk_tabW_statistics_Unchecked;
            pChk_tabW_track = (CheckBox)FindName("pChk_tabW_track");
            pChk_tabW_track.Unchecked += pChk_tabW_track_Unchecked;
            pChk_tabW_track.Checked += pChk_tabW_track_Checked;
            pChk_tabW_Q = (CheckBox)FindName("pChk_tabW_Q");
            pChk_tabW_Q.Checked += pChk_tabW_Q_Checked;
            pChk_tabW_Q.Unchecked += pChk_tabW_Q_Unchecked;
            pChk_tabW_Race = (CheckBox)FindName("pChk_tabW_Race");
            pChk_tabW_Race.Unchecked += pChk_tabW_Race_Unchecked;
            pChk_tabW_Race.Checked += pChk_tabW_Race_Checked;
            pChk_tabW_Vehicle = (CheckBox)FindName("pChk_tabW_Vehicle");
            pChk_tabW_Vehicle.Checked += pChk_tabW_Vehicle_Checked;
            pChk_tabW_Vehicle.Unchecked += pChk_tabW_Vehicle_Unchecked;
            pChk_tabW_Rival = (CheckBox)FindName("pChk_tabW_Rival");
            pChk_tabW_Rival.Checked += pChk_tabW_Rival_Checked;
            pChk_tabW_Rival.Unchecked += pChk_tabW_Rival_Unchecked;

            // Each rival button is set through a combo box and a text box side by side, both with
            // change handlers, and the text box also passes through the input filter.
            cmb_TabRivalNextButton = (ComboBox)FindName("cmb_TabRivalNextButton");
            cmb_TabRivalNextButton.Loaded += Cmb_TabCycleInfoButton_Loaded;
            cmb_TabRivalNextButton.SelectionChanged += Cmb_TabRivalNextButton_SelectionChanged;
            tb_pRivalNextButton = (TextBox)FindName("tb_pRivalNextButton");
            tb_pRivalNextButton.PreviewTextInput += NumberValidationTextBox;
            tb_pRivalNextButton.TextChanged += tb_pRivalNextButton_TextChanged;

            cmb_TabRivalPrevButton = (ComboBox)FindName("cmb_TabRivalPrevButton");
            cmb_TabRivalPrevButton.Loaded += Cmb_TabCycleInfoButton_Loaded;
            cmb_TabRivalPrevButton.SelectionChanged += Cmb_TabRivalPrevButton_SelectionChanged;
            tb_pRivalPrevButton = (TextBox)FindName("tb_pRivalPrevButton");
            tb_pRivalPrevButton.PreviewTextInput += NumberValidationTextBox;
            tb_pRivalPrevButton.TextChanged += tb_pRivalPrevButton_TextChanged;
            #endregion

            #region Driver and team
            pChk_TakeOver = (CheckBox)FindName("pChk_TakeOver");
            // On a user click WPF toggles IsChecked first, raising Checked or Unchecked, and
            // raises Click afterwards; a change from code raises only Checked or Unchecked, so
            // PChk_TakeOver_Click runs for user clicks alone and always after the matching state
            // handler.
            pChk_TakeOver.Click += PChk_TakeOver_Click;
            pChk_TakeOver.Checked += pChk_TakeOver_Checked;
            pChk_TakeOver.Unchecked += pChk_TakeOver_Unchecked;

            tb_pDriversName = (TextBox)FindName("tb_pDriversName");
            // Only the driver name and team name boxes get TextChanged handlers; the long,
            // abbreviated and car name boxes are looked up without events.
            tb_pDriversName.TextChanged += tb_pDriversName_TextChanged;
            tb_pDriversNameLong = (TextBox)FindName("tb_pDriversNameLong");
            tb_pDriversAbrName = (TextBox)FindName("tb_pDriversAbrName");
            tb_pDriversCarName = (TextBox)FindName("tb_pDriversCarName");
            tb_pDriversTeamName = (TextBox)FindName("tb_pDriversTeamName");
            tb_pDriversTeamName.TextChanged += tb_pDriversTeamName_TextChanged;

            img_teamLogo = (Image)FindName("img_teamLogo");
            btn_TeamLogo = (Button)FindName("btn_TeamLogo");
            // The button's Click handler is the only hook on the logo area; img_teamLogo gets no
            // event.
            btn_TeamLogo.Click += ButtonTeamLogo_Click;

            rb_kmh = (RadioButton)FindName("rb_kmh");
            // kmh and mph follow the Checked-only radio pattern of the tyre wear buttons, so the
            // handler of the unit just selected is the one that runs.
            rb_kmh.Checked += RadioButton_Speed_kmh_Checked;
            rb_mph = (RadioButton)FindName("rb_mph");
            rb_mph.Checked += RadioButton_Speed_mph_Checked;

            pChk_TakeColor = (CheckBox)FindName("pChk_TakeColor");
            pChk_TakeColor.Checked += pChk_TakeColor_Checked;
            pChk_TakeColor.Unchecked += pChk_TakeColor_Unchecked;
            pChk_TakeColorTeammate = (CheckBox)FindName("pChk_TakeColorTeammate");
            pChk_TakeColorTeammate.Unchecked += pChk_TakeColorTeammate_Unchecked;
            pChk_TakeColorTeammate.Checked += pChk_TakeColorTeammate_Checked_1;

            rec_teamColor = (Rectangle)FindName("rec_teamColor");
            rec_teamColor.Loaded += rec_teamColor_Loaded;
            cp_teamColor = (MaterialDesignThemes.Wpf.ColorPicker)FindName("cp_teamColor");
            // MouseMove on the MaterialDesignThemes ColorPicker is raised for each pointer
            // movement over it, not only when the colour changes, so cp_teamColor_MouseMove runs
            // often while the pointer crosses the picker.
            cp_teamColor.MouseMove += cp_teamColor_MouseMove;
            tb_teamColor = (TextBox)FindName("tb_teamColor");
            // tb_teamColor has its own PreviewTextInput filter in place of
            // NumberValidationTextBox.
            tb_teamColor.PreviewTextInput += tb_teamColor_PreviewTextInput;
            tb_teamColor.TextChanged += tb_teamColor_TextChanged;
            pChk_OverwriteTeamColor = (CheckBox)FindName("pChk_OverwriteTeamColor");
            #endregion

            #region Font
            btn_SelectFont = (Button)FindName("btn_SelectFont");
            btn_SelectFont.Click += Button_Click_SelectFont;
            lb_FontDirectory = (Label)FindName("lb_FontDirectory");
            cmb_Font_size = (ComboBox)FindName("cmb_Font_size");
            cmb_Font_size.SelectionChanged += Cmb_Font_size_SelectionChanged;
            // The SelectionChanged handler is attached before the Loaded handler can fire, so if
            // the Loaded handler sets a selection, SelectionChanged runs as well.
            cmb_Font_size.Loaded += Cmb_Font_size_Loaded;
            btn_ResetFont = (Button)FindName("btn_ResetFont");
            btn_ResetFont.Click += ResetFont_Button_Click;
            #endregion

            #region Database and measurement
            tab_Database = (TabItem)FindName("tab_Database");
            pChk_Database = (CheckBox)FindName("pChk_Database");
            pChk_Database.Checked += PChk_Database_Checked;
            pChk_Database.Unchecked += PChk_Database_Unchecked;
            // tb_databaseLocation, like tb_measurementDiskUsage and tb_measurementLocation below,
            // is a Label despite its prefix, and the casts require the markup to declare Labels
            // there.
            tb_databaseLocation = (Label)FindName("tb_databaseLocation");
            btn_NewDatabase = (Button)FindName("btn_NewDatabase");
            btn_NewDatabase.Click += Button_Click_NewDatabase;
            btn_LoadDatabase = (Button)FindName("btn_LoadDatabase");
            btn_LoadDatabase.Click += Button_Click_LoadDatabase;

            pChk_Measurement = (CheckBox)FindName("pChk_Measurement");
            pChk_Measurement.Checked += PChk_Measurement_Checked;
            pChk_Measurement.Unchecked += PChk_Measurement_Unchecked;
            tb_measurementDiskUsage = (Label)FindName("tb_measurementDiskUsage");
            tb_measurementLocation = (Label)FindName("tb_measurementLocation");
            // The measurement location label reacts to a left-button release through its own
            // handler, separate from the one shared by the user directory labels.
            tb_measurementLocation.MouseLeftButtonUp += lb_Measurement_MouseLeftButtonUp;
            #endregion

            #region Network
            btn_Friends = (Button)FindName("btn_Friends");
            btn_Friends.Click += Button_Click_Friends;
            btn_CreateID = (Button)FindName("btn_CreateID");
            btn_CreateID.Click += Button_Click_CreateID;

            pChk_HallUpload = (CheckBox)FindName("pChk_HallUpload");
            pChk_HallUpload.Checked += PChk_HallUpload_Checked;
            pChk_HallUpload.Unchecked += PChk_HallUpload_Unchecked;

            lb_yourID = (Label)FindName("lb_yourID");
            // Label derives from Control, which supplies MouseDoubleClick, so the ID label can
            // react to a double click; mi_UserIdCopy gets a separate Click handler.
            lb_yourID.MouseDoubleClick += lb_yourID_MouseDoubleClick;
            mi_UserIdCopy = (MenuItem)FindName("mi_UserIdCopy");
            mi_UserIdCopy.Click += MenuItem_UserId_Copy_Click;

            pChk_OnlineDatabase = (CheckBox)FindName("pChk_OnlineDatabase");
            pChk_OnlineDatabase.Checked += PChk_OnlineDatabase_Checked;
            pChk_OnlineDatabase.Unchecked += PChk_OnlineDatabase_Unchecked;

            txtFrequence = (TextBox)FindName("txtFrequence");
            txtFrequence.PreviewTextInput += NumberValidationTextBox;
            txtFrequence.TextChanged += txtFrequence_TextChanged;

            btn_TestConnection = (Button)FindName("btn_TestConnection");
            btn_TestConnection.Click += Button_Click_TestConnection;

            txtServerName = (TextBox)FindName("txtServerName");
            txtServerName.TextChanged += txtServerName_TextChanged;
            txtServerName.Loaded += txtServerName_Loaded;
            txtPortName = (TextBox)FindName("txtPortName");
            txtPortName.PreviewTextInput += NumberValidationTextBox;
            txtPortName.TextChanged += txtPortName_TextChanged;
            txtDatabaseName = (TextBox)FindName("txtDatabaseName");
            txtDatabaseName.TextChanged += txtDatabaseName_TextChanged;
            txtUserName = (TextBox)FindName("txtUserName");
            txtUserName.TextChanged += txtUserName_TextChanged;
            // PasswordBox has no Text property or TextChanged event, so PasswordChanged is its
            // change hook.
            txtPassword = (PasswordBox)FindName("txtPassword");
            txtPassword.PasswordChanged += txtPassword_PasswordChanged;

            // The database list, the IP label and the copyUDP check boxes and address boxes are
            // looked up without events and without input filters.
            lb_database = (ListBox)FindName("lb_database");
            thisIP = (Label)FindName("thisIP");

            ckb_copyUDP1 = (CheckBox)FindName("ckb_copyUDP1");
            tb_copyUDPAdress1 = (TextBox)FindName("tb_copyUDPAdress1");
            ckb_copyUDP2 = (CheckBox)FindName("ckb_copyUDP2");
            tb_copyUDPAdress2 = (TextBox)FindName("tb_copyUDPAdress2");

            tb_DrFactor1 = (TextBox)FindName("tb_DrFactor1");
            tb_DrFactor1.PreviewTextInput += NumberValidationTextBox;
            // tb_DrFactor1 gets the input filter and a TextChanged handler, while the copyUDP port
            // boxes below get the filter alone, so nothing here reacts when a port is edited.
            tb_DrFactor1.TextChanged += tb_DrFactor1_TextChanged;

            tb_copyUDPPort1 = (TextBox)FindName("tb_copyUDPPort1");
            tb_copyUDPPort1.PreviewTextInput += NumberValidationTextBox;
            tb_copyUDPPort2 = (TextBox)FindName("tb_copyUDPPort2");
            tb_copyUDPPort2.PreviewTextInput += NumberValidationTextBox;

            ckb_copyUDP2Fanalab = (CheckBox)FindName("ckb_copyUDP2Fanalab");
            tb_copyUDPAdress2Fanalab = (TextBox)FindName("tb_copyUDPAdress2Fanalab");
            tb_copyUDPPort2Fanalab = (TextBox)FindName("tb_copyUDPPort2Fanalab");
            // The ckb_copyUDP2Fanalab group follows the pattern of the two copyUDP groups above: a
            // check box and address box with no events and a port box with the filter only.
            tb_copyUDPPort2Fanalab.PreviewTextInput += NumberValidationTextBox;

            ckb_streamLabs = (CheckBox)FindName("ckb_streamLabs");
            ckb_streamLabs.Checked += ckb_streamLabs_Checked;
            ckb_streamLabs.Unchecked += ckb_streamLabs_Unchecked;
            ckb_jsonExport = (CheckBox)FindName("ckb_jsonExport");
            ckb_jsonExport.Checked += ckb_jsonExport_Checked;
            ckb_jsonExport.Unchecked += ckb_jsonExport_Unchecked;
            tb_streamLabsCycle = (TextBox)FindName("tb_streamLabsCycle");
            tb_streamLabsCycle.PreviewTextInput += NumberValidationTextBox;
            tb_streamLabsCycle.TextChanged += tb_streamLabsCycle_TextChanged;
            #endregion

            #region racingHub
            ckb_racingHub = (CheckBox)FindName("ckb_racingHub");
            ckb_racingHub.Checked += ckb_racingHub_Checked;
            ckb_racingHub.Unchecked += ckb_racingHub_Unchecked;
            // ckb_racingHub_Loaded is also attached to ckb_autoSaveResult below, so it receives
            // either check box as sender.
            ckb_racingHub.Loaded += ckb_racingHub_Loaded;

            tb_racingHubKey = (TextBox)FindName("tb_racingHubKey");
            // The key box is filtered by OnPreviewTextInput, a handler separate from
            // NumberValidationTextBox, and has no TextChanged handler.
            tb_racingHubKey.PreviewTextInput += OnPreviewTextInput;
            btn_racingHubKey = (Button)FindName("btn_racingHubKey");
            btn_racingHubKey.Click += Button_RacingHubUpdate;
            btn_racingHubSendResults = (Button)FindName("btn_racingHubSendResults");
            btn_racingHubSendResults.Click += btn_racingHubSendResults_Click;

            ckb_autoSaveResult = (CheckBox)FindName("ckb_autoSaveResult");
            ckb_autoSaveResult.Checked += ckb_autoSave_Checked;
            ckb_autoSaveResult.Unchecked += ckb_autoSave_Unchecked;
            ckb_autoSaveResult.Loaded += ckb_racingHub_Loaded;

            lb_UserDirectory2 = (Label)FindName("lb_UserDirectory2");
            lb_UserDirectory2.MouseLeftButtonUp += lb_UserDirectory_MouseLeftButtonUp;
            #endregion

            #region Multiplayer
            btn_UpdateMulti = (Button)FindName("btn_UpdateMulti");
            btn_UpdateMulti.Click += Button_UpdateMulti;
            btn_RenameMulti = (Button)FindName("btn_RenameMulti");
            btn_RenameMulti.Click += Button_RenameMulti;
            btn_ResetMulti = (Button)FindName("btn_ResetMulti");
            btn_ResetMulti.Click += Button_ResetMulti;
            btn_LoadMulti = (Button)FindName("btn_LoadMulti");
            btn_LoadMulti.Click += Button_LoadMulti;
            btn_SaveMulti = (Button)FindName("btn_SaveMulti");
            btn_SaveMulti.Click += Button_SaveMulti;

            // The multiplayer grid has 22 rows; for each row n the code fetches lb_DrvNamn,
            // rec_Drvn, tb_DrvNamn, tb_DrvNamLongn and cmb_Drvn, so every row needs all five
            // elements in the markup. Labels and rectangles get no events.
            lb_DrvNam1 = (Label)FindName("lb_DrvNam1");
            lb_DrvNam2 = (Label)FindName("lb_DrvNam2");
            lb_DrvNam3 = (Label)FindName("lb_DrvNam3");
            lb_DrvNam4 = (Label)FindName("lb_DrvNam4");
            lb_DrvNam5 = (Label)FindName("lb_DrvNam5");
            lb_DrvNam6 = (Label)FindName("lb_DrvNam6");
            lb_DrvNam7 = (Label)FindName("lb_DrvNam7");
            lb_DrvNam8 = (Label)FindName("lb_DrvNam8");
            lb_DrvNam9 = (Label)FindName("lb_DrvNam9");
            lb_DrvNam10 = (Label)FindName("lb_DrvNam10");
            lb_DrvNam11 = (Label)FindName("lb_DrvNam11");
            lb_DrvNam12 = (Label)FindName("lb_DrvNam12");
            lb_DrvNam13 = (Label)FindName("lb_DrvNam13");
            lb_DrvNam14 = (Label)FindName("lb_DrvNam14");
            lb_DrvNam15 = (Label)FindName("lb_DrvNam15");
            lb_DrvNam16 = (Label)FindName("lb_DrvNam16");
            lb_DrvNam17 = (Label)FindName("lb_DrvNam17");
            lb_DrvNam18 = (Label)FindName("lb_DrvNam18");
            lb_DrvNam19 = (Label)FindName("lb_DrvNam19");
            lb_DrvNam20 = (Label)FindName("lb_DrvNam20");
            lb_DrvNam21 = (Label)FindName("lb_DrvNam21");
            lb_DrvNam22 = (Label)FindName("lb_DrvNam22");

            rec_Drv1 = (Rectangle)FindName("rec_Drv1");
            rec_Drv2 = (Rectangle)FindName("rec_Drv2");
            rec_Drv3 = (Rectangle)FindName("rec_Drv3");
            rec_Drv4 = (Rectangle)FindName("rec_Drv4");
            rec_Drv5 = (Rectangle)FindName("rec_Drv5");
            rec_Drv6 = (Rectangle)FindName("rec_Drv6");
            rec_Drv7 = (Rectangle)FindName("rec_Drv7");
            rec_Drv8 = (Rectangle)FindName("rec_Drv8");
            rec_Drv9 = (Rectangle)FindName("rec_Drv9");
            rec_Drv10 = (Rectangle)FindName("rec_Drv10");
            rec_Drv11 = (Rectangle)FindName("rec_Drv11");
            rec_Drv12 = (Rectangle)FindName("rec_Drv12");
            rec_Drv13 = (Rectangle)FindName("rec_Drv13");
            rec_Drv14 = (Rectangle)FindName("rec_Drv14");
            rec_Drv15 = (Rectangle)FindName("rec_Drv15");
            rec_Drv16 = (Rectangle)FindName("rec_Drv16");
            rec_Drv17 = (Rectangle)FindName("rec_Drv17");
            rec_Drv18 = (Rectangle)FindName("rec_Drv18");
            rec_Drv19 = (Rectangle)FindName("rec_Drv19");
            rec_Drv20 = (Rectangle)FindName("rec_Drv20");
            rec_Drv21 = (Rectangle)FindName("rec_Drv21");
            rec_Drv22 = (Rectangle)FindName("rec_Drv22");

            tb_DrvNam1 = (TextBox)FindName("tb_DrvNam1");
            // Every row attaches tb_DrvNam_GotFocus to both of its name boxes and
            // tb_DrvNamLong_TextChanged to its long-name box, so 44 boxes share one focus handler
            // and 22 share one text handler, which can tell rows apart only through sender;
            // short-name boxes get no TextChanged handler.
            tb_DrvNam1.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong1 = (TextBox)FindName("tb_DrvNamLong1");
            tb_DrvNamLong1.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong1.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv1 = (ComboBox)FindName("cmb_Drv1");
            // Each row's combo box has its own numbered SelectionChanged handler, from
            // cmb1_racingHubUser_SelectionChanged to cmb22_racingHubUser_SelectionChanged, so each
            // handler is bound to exactly one row's combo box.
            cmb_Drv1.SelectionChanged += cmb1_racingHubUser_SelectionChanged;

            tb_DrvNam2 = (TextBox)FindName("tb_DrvNam2");
            tb_DrvNam2.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong2 = (TextBox)FindName("tb_DrvNamLong2");
            tb_DrvNamLong2.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong2.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv2 = (ComboBox)FindName("cmb_Drv2");
            cmb_Drv2.SelectionChanged += cmb2_racingHubUser_SelectionChanged;

            tb_DrvNam3 = (TextBox)FindName("tb_DrvNam3");
            tb_DrvNam3.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong3 = (TextBox)FindName("tb_DrvNamLong3");
            tb_DrvNamLong3.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong3.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv3 = (ComboBox)FindName("cmb_Drv3");
            cmb_Drv3.SelectionChanged += cmb3_racingHubUser_SelectionChanged;

            tb_DrvNam4 = (TextBox)FindName("tb_DrvNam4");
            tb_DrvNam4.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong4 = (TextBox)FindName("tb_DrvNamLong4");
            tb_DrvNamLong4.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong4.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv4 = (ComboBox)FindName("cmb_Drv4");
            cmb_Drv4.SelectionChanged += cmb4_racingHubUser_SelectionChanged;

            tb_DrvNam5 = (TextBox)FindName("tb_DrvNam5");
            tb_DrvNam5.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong5 = (TextBox)FindName("tb_DrvNamLong5");
            tb_DrvNamLong5.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong5.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv5 = (ComboBox)FindName("cmb_Drv5");
            cmb_Drv5.SelectionChanged += cmb5_racingHubUser_SelectionChanged;

            tb_DrvNam6 = (TextBox)FindName("tb_DrvNam6");
            tb_DrvNam6.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong6 = (TextBox)FindName("tb_DrvNamLong6");
            tb_DrvNamLong6.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong6.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv6 = (ComboBox)FindName("cmb_Drv6");
            cmb_Drv6.SelectionChanged += cmb6_racingHubUser_SelectionChanged;

            tb_DrvNam7 = (TextBox)FindName("tb_DrvNam7");
            tb_DrvNam7.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong7 = (TextBox)FindName("tb_DrvNamLong7");
            tb_DrvNamLong7.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong7.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv7 = (ComboBox)FindName("cmb_Drv7");
            cmb_Drv7.SelectionChanged += cmb7_racingHubUser_SelectionChanged;

            tb_DrvNam8 = (TextBox)FindName("tb_DrvNam8");
            tb_DrvNam8.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong8 = (TextBox)FindName("tb_DrvNamLong8");
            tb_DrvNamLong8.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong8.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv8 = (ComboBox)FindName("cmb_Drv8");
            cmb_Drv8.SelectionChanged += cmb8_racingHubUser_SelectionChanged;

            tb_DrvNam9 = (TextBox)FindName("tb_DrvNam9");
            tb_DrvNam9.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong9 = (TextBox)FindName("tb_DrvNamLong9");
            tb_DrvNamLong9.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong9.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv9 = (ComboBox)FindName("cmb_Drv9");
            cmb_Drv9.SelectionChanged += cmb9_racingHubUser_SelectionChanged;

            tb_DrvNam10 = (TextBox)FindName("tb_DrvNam10");
            tb_DrvNam10.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong10 = (TextBox)FindName("tb_DrvNamLong10");
            tb_DrvNamLong10.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong10.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv10 = (ComboBox)FindName("cmb_Drv10");
            cmb_Drv10.SelectionChanged += cmb10_racingHubUser_SelectionChanged;

            tb_DrvNam11 = (TextBox)FindName("tb_DrvNam11");
            tb_DrvNam11.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong11 = (TextBox)FindName("tb_DrvNamLong11");
            tb_DrvNamLong11.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong11.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv11 = (ComboBox)FindName("cmb_Drv11");
            cmb_Drv11.SelectionChanged += cmb11_racingHubUser_SelectionChanged;

            tb_DrvNam12 = (TextBox)FindName("tb_DrvNam12");
            tb_DrvNam12.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong12 = (TextBox)FindName("tb_DrvNamLong12");
            tb_DrvNamLong12.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong12.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv12 = (ComboBox)FindName("cmb_Drv12");
            cmb_Drv12.SelectionChanged += cmb12_racingHubUser_SelectionChanged;

            tb_DrvNam13 = (TextBox)FindName("tb_DrvNam13");
            tb_DrvNam13.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong13 = (TextBox)FindName("tb_DrvNamLong13");
            tb_DrvNamLong13.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong13.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv13 = (ComboBox)FindName("cmb_Drv13");
            cmb_Drv13.SelectionChanged += cmb13_racingHubUser_SelectionChanged;

            tb_DrvNam14 = (TextBox)FindName("tb_DrvNam14");
            tb_DrvNam14.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong14 = (TextBox)FindName("tb_DrvNamLong14");
            tb_DrvNamLong14.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong14.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv14 = (ComboBox)FindName("cmb_Drv14");
            cmb_Drv14.SelectionChanged += cmb14_racingHubUser_SelectionChanged;

            tb_DrvNam15 = (TextBox)FindName("tb_DrvNam15");
            tb_DrvNam15.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong15 = (TextBox)FindName("tb_DrvNamLong15");
            tb_DrvNamLong15.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong15.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv15 = (ComboBox)FindName("cmb_Drv15");
            cmb_Drv15.SelectionChanged += cmb15_racingHubUser_SelectionChanged;

            tb_DrvNam16 = (TextBox)FindName("tb_DrvNam16");
            tb_DrvNam16.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong16 = (TextBox)FindName("tb_DrvNamLong16");
            tb_DrvNamLong16.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong16.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv16 = (ComboBox)FindName("cmb_Drv16");
            cmb_Drv16.SelectionChanged += cmb16_racingHubUser_SelectionChanged;

            tb_DrvNam17 = (TextBox)FindName("tb_DrvNam17");
            tb_DrvNam17.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong17 = (TextBox)FindName("tb_DrvNamLong17");
            tb_DrvNamLong17.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong17.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv17 = (ComboBox)FindName("cmb_Drv17");
            cmb_Drv17.SelectionChanged += cmb17_racingHubUser_SelectionChanged;

            tb_DrvNam18 = (TextBox)FindName("tb_DrvNam18");
            tb_DrvNam18.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong18 = (TextBox)FindName("tb_DrvNamLong18");
            tb_DrvNamLong18.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong18.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv18 = (ComboBox)FindName("cmb_Drv18");
            cmb_Drv18.SelectionChanged += cmb18_racingHubUser_SelectionChanged;

            tb_DrvNam19 = (TextBox)FindName("tb_DrvNam19");
            tb_DrvNam19.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong19 = (TextBox)FindName("tb_DrvNamLong19");
            tb_DrvNamLong19.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong19.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv19 = (ComboBox)FindName("cmb_Drv19");
            cmb_Drv19.SelectionChanged += cmb19_racingHubUser_SelectionChanged;

            tb_DrvNam20 = (TextBox)FindName("tb_DrvNam20");
            tb_DrvNam20.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong20 = (TextBox)FindName("tb_DrvNamLong20");
            tb_DrvNamLong20.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong20.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv20 = (ComboBox)FindName("cmb_Drv20");
            cmb_Drv20.SelectionChanged += cmb20_racingHubUser_SelectionChanged;

            tb_DrvNam21 = (TextBox)FindName("tb_DrvNam21");
            tb_DrvNam21.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong21 = (TextBox)FindName("tb_DrvNamLong21");
            tb_DrvNamLong21.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong21.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv21 = (ComboBox)FindName("cmb_Drv21");
            cmb_Drv21.SelectionChanged += cmb21_racingHubUser_SelectionChanged;

            // Row 22 closes the grid; another row would need its five markup elements, their
            // lookups here and a further numbered combo handler.
            tb_DrvNam22 = (TextBox)FindName("tb_DrvNam22");
            tb_DrvNam22.GotFocus += tb_DrvNam_GotFocus;
            tb_DrvNamLong22 = (TextBox)FindName("tb_DrvNamLong22");
            tb_DrvNamLong22.TextChanged += tb_DrvNamLong_TextChanged;
            tb_DrvNamLong22.GotFocus += tb_DrvNam_GotFocus;
            cmb_Drv22 = (ComboBox)FindName("cmb_Drv22");
            cmb_Drv22.SelectionChanged += cmb22_racingHubUser_SelectionChanged;

            pChk_Rename = (CheckBox)FindName("pChk_Rename");
            pChk_Rename.Unchecked += PChk_Rename_Unchecked;
            pChk_Rename.Checked += PChk_Rename_Checked;
            // lb_duplicateDrivers is looked up without events.
            lb_duplicateDrivers = (Label)FindName("lb_duplicateDrivers");

            tb_pMultiPlayerNameFilter = (TextBox)FindName("tb_pMultiPlayerNameFilter");
            // tb_pMultiPlayerNameFilter_TextChanged is attached to both the name filter box and
            // the creator box, so an edit in either runs the same handler.
            tb_pMultiPlayerNameFilter.TextChanged += tb_pMultiPlayerNameFilter_TextChanged;
            tb_pMultiPlayerCreator = (TextBox)FindName("tb_pMultiPlayerCreator");
            tb_pMultiPlayerCreator.TextChanged += tb_pMultiPlayerNameFilter_TextChanged;

            btn_Example = (Button)FindName("btn_Example");
            btn_Example.Click += Button_ExampleClick;

            tb_sessionID = (TextBox)FindName("tb_sessionID");
            tb_sessionID.TextChanged += Tb_sessionID_TextChanged;
            // tb_sessionID uses its own PreviewTextInput filter rather than
            // NumberValidationTextBox, ahead of its TextChanged handler.
            tb_sessionID.PreviewTextInput += tb_sessionID_PreviewTextInput;

            btn_UploadMulti = (Button)FindName("btn_UploadMulti");
            btn_UploadMulti.Click += Button_UploadMulti;
            btn_UploadMultiCSV = (Button)FindName("btn_UploadMultiCSV");
            btn_UploadMultiCSV.Click += Button_UploadMultiCSV;
            bt_SaveSessionId = (Button)FindName("bt_SaveSessionId");
            bt_SaveSessionId.Click += bt_SaveSessionId_Click;

            pChk_FetchAutomatic = (CheckBox)FindName("pChk_FetchAutomatic");
            // pChk_FetchAutomatic is wired to the handlers named PChk_AutoRename_Checked and
            // PChk_AutoRename_Unchecked.
            pChk_FetchAutomatic.Unchecked += PChk_AutoRename_Unchecked;
            pChk_FetchAutomatic.Checked += PChk_AutoRename_Checked;

            // LED_SERVER is an Ellipse looked up without events, so only other members change it.
            LED_SERVER = (Ellipse)FindName("LED_SERVER");

            cmb_MultiPlayerSessionID = (ComboBox)FindName("cmb_MultiPlayerSessionID");
            // Both Loaded and SelectionChanged are attached, so a selection set while loading also
            // raises SelectionChanged.
            cmb_MultiPlayerSessionID.Loaded += cmb_MultiPlayerSessionID_Loaded;
            cmb_MultiPlayerSessionID.SelectionChanged += cmb_MultiPlayerSessionID_SelectionChanged;
            #endregion

            #region Update and about
            btn_Update = (Button)FindName("btn_Update");
            // btn_Update is wired to the handler named Button_Click_2; the version labels,
            // progress bar and changelog list are looked up without events.
            btn_Update.Click += Button_Click_2;
            lb_version = (Label)FindName("lb_version");
            lb_versionWeb = (Label)FindName("lb_versionWeb");
            prg_update = (ProgressBar)FindName("prg_update");
            lb_changelog = (ListBox)FindName("lb_changelog");

            cmb_teamTelemetryVersion = (ComboBox)FindName("cmb_teamTelemetryVersion");
            // cmb_teamTelemetryVersion gets a Loaded handler but no SelectionChanged handler here,
            // so nothing attached in this method reacts when its selection changes.
            cmb_teamTelemetryVersion.Loaded += cmb_teamTelemetryVersion_Loaded;

            bt_donate = (Button)FindName("bt_donate");
            // The donate, bug and idea buttons each have their own Click handler, and lb_about is
            // looked up without events.
            bt_donate.Click += Bt_donate_Click;
            bt_bug = (Button)FindName("bt_bug");
            bt_bug.Click += Bt_bug_Click;
            bt_idea = (Button)FindName("bt_idea");
            bt_idea.Click += Bt_idea_Click;
            lb_about = (ListBox)FindName("lb_about");
            #endregion

            #region Debug
            // tb_Debug is a TabItem despite its prefix; it and the labels below are looked up
            // without events.
            tb_Debug = (TabItem)FindName("tb_Debug");
            lb_MemUsage = (Label)FindName("lb_MemUsage");
            lb_pDatabase = (Label)FindName("lb_pDatabase");
            lb_sessionIdName = (Label)FindName("lb_sessionIdName");

            mi_SessionIdCopy = (MenuItem)FindName("mi_SessionIdCopy");
            // mi_SessionIdCopy is a MenuItem with its own Click handler, separate from
            // mi_UserIdCopy in the network region.
            mi_SessionIdCopy.Click += MenuItem_SessionId_Copy_Click;

            lb_debugLog = (ListBox)FindName("lb_debugLog");
            // lb_debugLog gets only a Loaded handler, which may run again when the list re-enters
            // the visual tree.
            lb_debugLog.Loaded += lb_debugLog_Loaded;

            btn_Refresh = (Button)FindName("btn_Refresh");
            btn_Refresh.Click += Button_Refresh_Click;

            txtSessionIdName = (TextBox)FindName("txtSessionIdName");
            // txtSessionIdName is wired to the handler named TextBox_TextChanged.
            txtSessionIdName.TextChanged += TextBox_TextChanged;
            #endregion
        }
    }
}
