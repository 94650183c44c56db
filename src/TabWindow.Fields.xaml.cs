using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using LiveCharts;

#pragma warning disable CS8618

namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// Fields and bound properties of TabWindow. The constructor sets DataContext = this before it
    /// assigns the chart collections, labels and formatters, so each bound property tells the
    /// bindings when it is replaced.
    /// </summary>
    public partial class TabWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Set raises this on every assignment of a bound property, with that property's name.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Backing store for the bound properties, keyed by property name. A property that was
        /// never assigned has no entry here.
        /// </summary>
        private readonly Dictionary<string, object?> boundValues = new Dictionary<string, object?>();

        /// <summary>
        /// The key comes from CallerMemberName, so it is always the calling property's name and
        /// matches the key Set wrote. An unassigned property returns default, which is null for the
        /// collections, labels and formatters.
        /// </summary>
        private T Get<T>([CallerMemberName] string name = "") => boundValues.TryGetValue(name, out object? v) ? (T)v! : default!;

        /// <summary>
        /// There is no equality check, so assigning the same instance again still raises
        /// PropertyChanged and makes the bindings read it again.
        /// </summary>
        private void Set(object? value, [CallerMemberName] string name = "")
        {
            // The value is stored before the event is raised, so a handler that reads the property
            // gets the new value.
            boundValues[name] = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #region bound chart data
        /// <summary>
        /// Each property's name is both its dictionary key and the name it is bound by, so renaming
        /// one means renaming it wherever it is bound.
        /// </summary>
        public SeriesCollection SeriesCollectionEnginePower { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionEngineTemp { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionFuel { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionTelemetry1 { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionTelemetry3 { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionTelemetryEPMGear { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionTyreTemp { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionTyreWear { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionHistogramFL { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionHistogramFR { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionHistogramRL { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionHistogramRR { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionRivalComparison { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionCareerHistory { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionRacePrepWeatherInfo1 { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionRacePrepWeatherInfo2 { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionRace2PrepWeatherInfo1 { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionRace2PrepWeatherInfo2 { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionGPUUsage { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionGPUPower { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionCPUUsage { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionFPS { get => Get<SeriesCollection>(); set => Set(value); }
        public SeriesCollection SeriesCollectionTempFan { get => Get<SeriesCollection>(); set => Set(value); }

        // Histogram bin labels (fixed), rival comparison labels, and one set of time offsets per
        // weather forecast chart pair (9 samples each).
        public string[] LabelsX { get => Get<string[]>(); set => Set(value); }
        public string[] xLabelRival { get => Get<string[]>(); set => Set(value); }
        /// <summary>
        /// Get-only, so this property never raises PropertyChanged. Writing into its slots is not
        /// reported to the bindings by this property.
        /// </summary>
        public string[] LabelsRaceWeather { get; } = new string[9];
        public string[] LabelsRace2Weather { get; } = new string[9];

        /// <summary>
        /// The formatters read as null until they are assigned, like the other bound properties.
        /// </summary>
        public Func<double, string> YFormatter { get => Get<Func<double, string>>(); set => Set(value); }
        public Func<double, string> XFormatterLap { get => Get<Func<double, string>>(); set => Set(value); }
        public Func<double, string> Formatter { get => Get<Func<double, string>>(); set => Set(value); }
        #endregion

        // Tyre pressures are written with one decimal.
        public const string TyrePressureFormat = "0.0";

        // Lap length in metres of the last PrepareOptimizer run, also the sample count of the grid.
        public static int distance;
        // Number of samples of the loaded measurement.
        public int laengeMessung1;
        public int distanceRival;
        public int distancePersonal;
        public double[] RLapTime;
        public double[] PLapTime;

        public Color[] colorArray;
        /// <summary>
        /// Scratch brushes that UpdateStats sets again for every lap row before adding it.
        /// Afterwards they hold only the last row's colours.
        /// </summary>
        public Brush temp_bestS1Color;
        public Brush temp_bestS2Color;
        public Brush temp_bestS3Color;
        public Brush m_LapColor;

        // Top speed table: true = the game's speed trap (Codemasters), false = TeamTelemetry's maximum.
        public bool pTopSpeedSource;
        public ObservableCollection<TopSpeed> topSpeedInfoTable;
        public ObservableCollection<TopSpeed> topSpeedInfoTableSorted;

        public List<string> telemetryScenarios1;
        public List<string> telemetryScenarios2;
        public List<string> telemetryScenarios3;
        /// <summary>
        /// UpdateTelemetry puts this index back into cmd_TelemetryScenario1 after its redraws.
        /// </summary>
        public int telemetryScenariosSelection1;
        public int telemetryScenariosSelection2;
        public int telemetryScenariosSelection3;

        // Career view
        public string lastSQLCommand;
        public string tempCareerSessionSelection;
        public List<CareerHistory> selectedCareerItems;
        public ObservableCollection<CareerHistory> careerHistoryData;
        // Season the FinishSeasonDialog names.
        public static string sessionIdSelected = "";

        // Benchmark 1 and 2: rows read and the benchmark-2 temperature statistics.
        public int benchmarkCounter1;
        public int benchmarkCounter2;
        public double T2max, T2min, T2avgSum, T2maxH, T2minH, T2avgSumH;
        public double[] mB1_GPU, mB1_GPUPower, mB1_CPUUsage, mB1_FPS, mB1_GPUTemp, mB1_GPUTempH;
        public double[] mB2_GPU, mB2_GPUPower, mB2_CPUUsage, mB2_FPS, mB2_GPUTemp, mB2_GPUTempH;

        // Loaded measurement (LoadMeasurement), 100000 samples each.
        public double[] mR_sector, mR_Lap_t, mR_engine, mR_veh, mR_app, mR_gear, mR_brk;
        public double[] mR_susFL, mR_susFR, mR_susVelFL, mR_susVelFR, mR_susVelRL, mR_susVelRR;
        public double[] mR_gLat, mR_gLon, mR_gVer, mR_gGes, mR_yaw, mR_pitch, mR_roll;
        public double[] mR_tempSurfaceFL, mR_tempSurfaceFR, mR_tempSurfaceRL, mR_tempSurfaceRR;
        public double[] mR_tempInnerFL, mR_tempInnerFR, mR_tempInnerRL, mR_tempInnerRR;
        public double[] mR_tyrePressureFL, mR_tyrePressureFR, mR_tyrePressureRL, mR_tyrePressureRR;
        public double[] mR_brakeFL, mR_brakeFR, mR_brakeRL, mR_brakeRR;
        public double[] mR_wheelSlipFL, mR_wheelSlipFR, mR_wheelSlipRL, mR_wheelSlipRR;
        public double[] mR_wheelSpeedFL, mR_wheelSpeedFR, mR_wheelSpeedRL, mR_wheelSpeedRR;
        public double[] mRd_susFL, mRd_susFR, mRd_susRR;
    }
}
