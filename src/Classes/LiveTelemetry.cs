/*
 * Keeps the live state of one F1 22 session and derives per-lap results from the decoded packets.
 * Apply is the single entry point: when the session UID changes it first clears everything through
 * ResetSession, then each packet type updates its own arrays, indexed by car 0..21 and, for
 * completed laps, by [car, lap]. Lap data drives the flow: when a car's lap completes, CompleteLap
 * stores values that earlier telemetry, status and damage packets gathered, together with the
 * lap's distance trace, updates bests and tyre statistics, and calls the hooks. The public Action
 * and Func fields are those hooks and default to doing nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace TeamTelemetry_F1_2022.Classes
{
    // Rival combo item: the combo position is the car index, so items stay ordered by car index
    public class RivalNameItem
    {
        /// <summary>
        /// Text shown in the rival combo, taken from driverName.
        /// </summary>
        public string Name { get; set; } = "";
        /// <summary>
        /// Car index of the driver, equal to the item's position in RivalNameItems.
        /// </summary>
        public int Idx { get; set; }
    }

    // Live state of the session, filled from the decoded F1 22 packets with the values derived from them
    // (laps, bests, statistics, traces). MainWindow shows each member under the same name.
    public class LiveTelemetry
    {
        /// <summary>
        /// Lap numbers index the arrays directly, so slot 0 is never written and CompleteLap drops
        /// lap 101 and later.
        /// </summary>
        public const int MaxLaps = 101;       // per-lap arrays [car, lap], lap 1..100
        /// <summary>
        /// AddTracePoint ignores positions beyond 7999 m, so a longer lap keeps only its first 8000
        /// metres.
        /// </summary>
        public const int TraceLength = 8000;  // best-lap traces: one slot per metre of lap distance

        // header / session
        public ulong m_sessionUID;
        /// <summary>
        /// Always below 22, because Apply replaces larger header values with 0.
        /// </summary>
        public byte m_playerCarIndex;
        public sbyte m_trackId;
        public byte m_era;             // m_formula: 0 F1 Modern, 1 F1 Classic, 2 F2 ...
        public byte m_sessionLength;
        public byte m_sessionType;
        public int m_sessionTimeLeft;  // seconds
        public sbyte m_trackTemperature;
        public sbyte m_airTemperature;
        public uint m_seasonLinkIdentifier, m_weekendLinkIdentifier, m_sessionLinkIdentifier;
        public byte m_aiDifficulty;
        public byte m_networkGame;     // 1 online session
        /// <summary>
        /// Starts as 56 empty samples so it can be indexed before the first session packet;
        /// ApplySession then swaps in the packet's own array.
        /// </summary>
        public WeatherForecastSample[] m_weatherForecastSample = Enumerable.Range(0, 56).Select(i => new WeatherForecastSample()).ToArray();
        /// <summary>
        /// True once a session packet reports at least one forecast sample.
        /// </summary>
        public bool weatherAvailable;
        public bool sprintRace;        // weekend with R (sprint) and R2 (race)

        // participants: names by car index; m_driverIdAbr[car] is the slot of its name in driverName/driverAbr
        public int m_num_cars_calc;
        /// <summary>
        /// Starts as the identity mapping, car i to slot i; nothing in this class changes it.
        /// </summary>
        public int[] m_driverIdAbr = Enumerable.Range(0, 22).ToArray();
        public string[] driverName = Enumerable.Repeat("", 22).ToArray();
        public string[] driverAbr = Enumerable.Repeat("", 22).ToArray();
        public byte[] m_teamId = new byte[22];
        /// <summary>
        /// Rebuilt by ApplyParticipants only when its content would differ.
        /// </summary>
        public ObservableCollection<RivalNameItem> RivalNameItems = new ObservableCollection<RivalNameItem>();

        // lap data, current values per car
        public int[] m_Platz = new int[23];    // race position (1..22) -> car index, -1 empty
        /// <summary>
        /// Previous race position per car, 0 before the first lap data. ApplyLapData counts
        /// overtakes against it: from 5 to 3 while on track and not pitting adds 2.
        /// </summary>
        public byte[] m_carPosition = new byte[22];
        public byte[] m_currentLapNum = new byte[22];
        public byte[] m_gridPosition = new byte[22];
        public byte[] m_resultStatus = new byte[22];
        public byte[] m_numPitStops = new byte[22];
        public byte[] m_penalties = new byte[22];   // seconds still to be added

        // per completed lap [car, lap]
        public int[] data_lap = new int[22];     // last completed lap
        /// <summary>
        /// Seconds, indexed [car, lap]. An entry left at 0 means the lap was never stored, which
        /// ApplyHistory uses to skip laps already present.
        /// </summary>
        public double[,] data_s1 = new double[22, MaxLaps], data_s2 = new double[22, MaxLaps], data_s3 = new double[22, MaxLaps], data_lapTime = new double[22, MaxLaps];
        /// <summary>
        /// Non-zero when the game flagged the lap invalid; such laps set no bests.
        /// </summary>
        public int[,] data_invalid = new int[22, MaxLaps];
        /// <summary>
        /// Highest telemetry speed seen during that lap.
        /// </summary>
        public float[,] data_topSpeed = new float[22, MaxLaps];
        public int[,] data_tyres = new int[22, MaxLaps];            // visual compound
        public float[,] data_tyresWear = new float[22, MaxLaps];    // mean wear of the four tyres at lap end (%)
        public float[,] data_fuel = new float[22, MaxLaps];         // fuel in tank at lap end (kg)
        public float[,] data_ersDeployed = new float[22, MaxLaps];  // J deployed in the lap
        public double[,] data_fullLoad = new double[22, MaxLaps];   // share of the lap at full throttle
        public double[,] data_coasting = new double[22, MaxLaps];   // share of the lap without throttle and brake
        public double[,] data_KPIsteer = new double[22, MaxLaps];   // steering travel in the lap (% of full lock)

        // bests (seconds, 0 = none) and the car that holds them
        public double[] temp_bestS1R = new double[22], temp_bestS2R = new double[22], temp_bestS3R = new double[22], temp_bestLap = new double[22];
        /// <summary>
        /// Session bests over all cars; the matching *_DriverID field holds the car index.
        /// </summary>
        public double temp_verybestS1R, temp_verybestS2R, temp_verybestS3R, temp_FastestLapTime;
        public int m_bestLap_DriverID, m_bestS1_DriverID, m_bestS2_DriverID, m_bestS3_DriverID;
        /// <summary>
        /// -1 until a car sets a best lap or an FTLP event names one; StoreLap and ApplyEvent both
        /// write it, and the later write wins.
        /// </summary>
        public int m_fastestLapCar = -1;

        // top speeds: own maximum and the game's speed trap
        public float[] m_car_topSpeed = new float[22];
        /// <summary>
        /// Highest SPTP speed-trap reading per car, kept apart from m_car_topSpeed.
        /// </summary>
        public float[] m_car_topSpeedF1 = new float[22];

        // tyre wear statistics per compound (per-lap wear in %)
        public int[] data_tyreWearHardLaps = new int[22], data_tyreWearMediumLaps = new int[22], data_tyreWearSoftLaps = new int[22], data_tyreWearSuperSoftLaps = new int[22], data_tyreWearInterLaps = new int[22], data_tyreWearWetLaps = new int[22];
        /// <summary>
        /// Per compound: ...Wear is the mean wear at the last counted lap end, ...Sum and ...Laps
        /// add up the per-lap wear, ...Avrg is Sum / Laps, and ...Min and ...Max are the extremes,
        /// all maintained by AddWear.
        /// </summary>
        public double[] data_tyreWearHardWear = new double[22], data_tyreWearHardSum = new double[22], data_tyreWearHardAvrg = new double[22], data_tyreWearHardMin = new double[22], data_tyreWearHardMax = new double[22];
        public double[] data_tyreWearMediumWear = new double[22], data_tyreWearMediumSum = new double[22], data_tyreWearMediumAvrg = new double[22], data_tyreWearMediumMin = new double[22], data_tyreWearMediumMax = new double[22];
        public double[] data_tyreWearSoftWear = new double[22], data_tyreWearSoftSum = new double[22], data_tyreWearSoftAvrg = new double[22], data_tyreWearSoftMin = new double[22], data_tyreWearSoftMax = new double[22];
        public double[] data_tyreWearSuperSoftWear = new double[22], data_tyreWearSuperSoftSum = new double[22], data_tyreWearSuperSoftAvrg = new double[22], data_tyreWearSuperSoftMin = new double[22], data_tyreWearSuperSoftMax = new double[22];
        public double[] data_tyreWearInterWear = new double[22], data_tyreWearInterSum = new double[22], data_tyreWearInterAvrg = new double[22], data_tyreWearInterMin = new double[22], data_tyreWearInterMax = new double[22];
        public double[] data_tyreWearWetWear = new double[22], data_tyreWearWetSum = new double[22], data_tyreWearWetAvrg = new double[22], data_tyreWearWetMin = new double[22], data_tyreWearWetMax = new double[22];

        // car setups
        public byte[] frontWing = new byte[22], rearWing = new byte[22], onThrottle = new byte[22], offThrottle = new byte[22];
        /// <summary>
        /// Copied per car from each setup packet by ApplySetups.
        /// </summary>
        public float[] frontCamber = new float[22], rearCamber = new float[22], frontToe = new float[22], rearToe = new float[22];
        public byte[] frontSuspension = new byte[22], rearSuspension = new byte[22], frontAntiRollBar = new byte[22], rearAntiRollBar = new byte[22];
        public byte[] frontSuspensionHeight = new byte[22], rearSuspensionHeight = new byte[22], brakePressure = new byte[22], brakeBias = new byte[22], ballast = new byte[22];
        public float[] frontLeftTyrePressure = new float[22], frontRightTyrePressure = new float[22], rearLeftTyrePressure = new float[22], rearRightTyrePressure = new float[22], fuelLoad = new float[22];

        // best-lap traces: lap time at each metre of the car's best lap
        public double[,] m_s_lapBestTime = new double[22, TraceLength];
        /// <summary>
        /// Distance in metres for each slot of m_s_lapBestTime, equal to the slot index.
        /// </summary>
        public double[,] m_s_BestLapDistance = new double[22, TraceLength];
        /// <summary>
        /// Number of slots in the two best-lap trace arrays that belong to the current best; 0
        /// until the car's first valid new best lap.
        /// </summary>
        public int[] m_s_zaehlerBestLapTime = new int[22];

        // live car telemetry / status / damage
        public int[,] m_tyresSurfaceTemperature = new int[22, 4]; // RL, RR, FL, FR
        /// <summary>
        /// Same wheel order as the surface temperatures.
        /// </summary>
        public int[,] m_tyresInnerTemperature = new int[22, 4];
        public int[] m_engineTemperature = new int[22];
        public double m_enginePower;                              // player, kW at the wheels: mass * longitudinal acceleration * speed
        public float[,] m_tyresWear = new float[22, 4];           // RL, RR, FL, FR (%)
        public float[] m_fuelInTank = new float[22];
        /// <summary>
        /// CompleteLap stores this value as the lap's compound and maps it through CompoundSeries
        /// for the wear statistics.
        /// </summary>
        public byte[] m_visualTyreCompound = new byte[22];

        // final classification and race facts
        public byte[] m_finalPosition = new byte[22], m_finalPoints = new byte[22];
        public byte[] m_finalPenaltiesTime = new byte[22], m_finalNumPenalties = new byte[22];
        public double[] m_finalBestLapTime = new double[22], m_finalTotalRaceTime = new double[22];
        /// <summary>
        /// Positions gained in a race while running and not pitting, summed over the session.
        /// </summary>
        public int[] m_overtakes = new int[22];
        /// <summary>
        /// Laps the car completed while in first place.
        /// </summary>
        public int[] m_lapsLeading = new int[22];
        public double[] m_leadingDistance = new double[22];   // metres led
        public double m_startReaction;                        // player, seconds from lights out to moving

        /// <summary>
        /// ApplyLapData sets its sector, lap time and lap distance; ApplyTelemetry writes the other
        /// values before calling Sample.
        /// </summary>
        public MeasurementSample playerSample = new MeasurementSample();

        // what the program does on these moments (MainWindow connects its hooks)
        public Action<int> LapCompleted = car => { };
        public Action PlayerLapFinished = () => { };
        public Action Sample = () => { };
        /// <summary>
        /// Receives the event code and a readable text; button events go to Buttons instead.
        /// </summary>
        public Action<string, string> GameEvent = (code, text) => { };
        public Action<uint> Buttons = status => { };
        public Action SessionEnded = () => { };
        /// <summary>
        /// Called after ResetSession whenever the session UID changes.
        /// </summary>
        public Action NewSession = () => { };
        /// <summary>
        /// Receives the metres the player's car moved since the previous lap data packet; only
        /// positive steps are passed on.
        /// </summary>
        public Action<float> Driven = metres => { };
        /// <summary>
        /// Returns a replacement name for a car index, or null to keep the game's name.
        /// </summary>
        public Func<int, string?> Rename = car => null;

        public LiveTelemetry()
        {
            // Sets the NaN and -1 markers that plain zero-filled arrays would lack, so the first
            // distance and wear differences are skipped and m_Platz starts empty.
            ResetSession();
        }

        // working values
        private int[] lastLapNum = new int[22], lastResultStatus = new int[22], prevS1 = new int[22], prevS2 = new int[22], prevInvalid = new int[22];
        /// <summary>
        /// lastTotalDistance starts as NaN so that a car's first packet adds no driven distance.
        /// </summary>
        private float[] lastTotalDistance = new float[22], lapTopSpeed = new float[22], lastErsDeployed = new float[22], lastSteer = new float[22];
        /// <summary>
        /// Frame counts for the lap being driven; CompleteLap turns them into shares and clears
        /// them.
        /// </summary>
        private int[] telFrames = new int[22], telFullLoad = new int[22], telCoasting = new int[22];
        /// <summary>
        /// wearAtLapStart stays NaN until the first damage packet, and a lap completed before then
        /// is skipped in the tyre statistics.
        /// </summary>
        private double[] telSteer = new double[22], wearAtLapStart = new double[22];
        /// <summary>
        /// Lap time at each metre of the lap being driven; traceCount is the number of filled
        /// metres and traceValid tells whether the trace began near the line.
        /// </summary>
        private double[,] traceTime = new double[22, TraceLength];
        private int[] traceCount = new int[22];
        private bool[] traceValid = new bool[22];
        /// <summary>
        /// Session time of the lights-out event, or -1 when no start is being timed.
        /// </summary>
        private double lightsOutTime = -1;
        /// <summary>
        /// Set once SessionEnded has fired, so that hook fires at most once per session.
        /// </summary>
        private bool sessionEndDone;
        /// <summary>
        /// Latest motion packet, kept so that the next telemetry packet can add g-forces,
        /// orientation and wheel values to the player sample.
        /// </summary>
        private PacketMotionData? lastMotion;
        /// <summary>
        /// Text for each penalty type, indexed by the penaltyType byte; ApplyEvent prints values
        /// past the end as a number.
        /// </summary>
        private static readonly string[] penaltyTypes = { "Drive through", "Stop go", "Grid penalty", "Penalty reminder", "Time penalty", "Warning", "Disqualified", "Removed from formation lap", "Parked too long timer", "Tyre regulations", "This lap invalidated", "This and next lap invalidated", "This lap invalidated without reason", "This and next lap invalidated without reason", "This and previous lap invalidated", "This and previous lap invalidated without reason", "Retired", "Black flag timer" };

        // writes a decoded packet into the live state (the program calls it on the UI thread)
        public void Apply(F1Packet packet)
        {
            // The constructor leaves the UID at 0, so the first packet of any session with a
            // non-zero UID also takes this path.
            if (packet.m_header.m_sessionUID != m_sessionUID)
            {
                m_sessionUID = packet.m_header.m_sessionUID;
                ResetSession();
                NewSession();
            }
            // The car arrays have 22 slots, so an index of 22 or more is replaced with 0.
            m_playerCarIndex = packet.m_header.m_playerCarIndex < 22 ? packet.m_header.m_playerCarIndex : (byte)0;
            switch (packet)
            {
                // Motion is only stored here; it is used when the next telemetry packet arrives.
                case PacketMotionData p: lastMotion = p; break;
                case PacketSessionData p: ApplySession(p); break;
                case PacketLapData p: ApplyLapData(p); break;
                case PacketEventData p: ApplyEvent(p); break;
                case PacketParticipantsData p: ApplyParticipants(p); break;
                case PacketCarSetupData p: ApplySetups(p); break;
                case PacketCarTelemetryData p: ApplyTelemetry(p); break;
                case PacketCarStatusData p: ApplyStatus(p); break;
                case PacketFinalClassificationData p: ApplyClassification(p); break;
                case PacketCarDamageData p: ApplyDamage(p); break;
                case PacketSessionHistoryData p: ApplyHistory(p); break;
            }
        }

        // New session: everything that belongs to one session starts empty
        private void ResetSession()
        {
            // Array.Clear sets numbers to 0 and bools to false. Setup arrays, names, team ids and
            // the current wear, fuel, compound and temperature arrays are not in this list and
            // keep their values across a session change.
            foreach (Array a in new Array[] { data_lap, data_s1, data_s2, data_s3, data_lapTime, data_invalid, data_topSpeed, data_tyres, data_tyresWear, data_fuel, data_ersDeployed, data_fullLoad, data_coasting, data_KPIsteer,
                temp_bestS1R, temp_bestS2R, temp_bestS3R, temp_bestLap, m_car_topSpeed, m_car_topSpeedF1, m_s_zaehlerBestLapTime, m_overtakes, m_lapsLeading, m_leadingDistance,
                m_finalPosition, m_finalPoints, m_finalPenaltiesTime, m_finalNumPenalties, m_finalBestLapTime, m_finalTotalRaceTime,
                data_tyreWearHardLaps, data_tyreWearMediumLaps, data_tyreWearSoftLaps, data_tyreWearSuperSoftLaps, data_tyreWearInterLaps, data_tyreWearWetLaps,
                data_tyreWearHardWear, data_tyreWearHardSum, data_tyreWearHardAvrg, data_tyreWearHardMin, data_tyreWearHardMax, data_tyreWearMediumWear, data_tyreWearMediumSum, data_tyreWearMediumAvrg, data_tyreWearMediumMin, data_tyreWearMediumMax,
                data_tyreWearSoftWear, data_tyreWearSoftSum, data_tyreWearSoftAvrg, data_tyreWearSoftMin, data_tyreWearSoftMax, data_tyreWearSuperSoftWear, data_tyreWearSuperSoftSum, data_tyreWearSuperSoftAvrg, data_tyreWearSuperSoftMin, data_tyreWearSuperSoftMax,
                data_tyreWearInterWear, data_tyreWearInterSum, data_tyreWearInterAvrg, data_tyreWearInterMin, data_tyreWearInterMax, data_tyreWearWetWear, data_tyreWearWetSum, data_tyreWearWetAvrg, data_tyreWearWetMin, data_tyreWearWetMax,
                lastLapNum, lastResultStatus, prevS1, prevS2, prevInvalid, lapTopSpeed, lastErsDeployed, telFrames, telFullLoad, telCoasting, telSteer, traceCount, traceValid, m_carPosition })
                Array.Clear(a);
            // NaN marks "no previous value" for distance and wear, and ApplyLapData and
            // TyreWearStatistics test for it.
            Array.Fill(lastTotalDistance, float.NaN);
            Array.Fill(wearAtLapStart, double.NaN);
            // -1 marks a position with no car; slot 0 is never used because positions start at 1.
            Array.Fill(m_Platz, -1);
            temp_verybestS1R = temp_verybestS2R = temp_verybestS3R = temp_FastestLapTime = 0;
            m_bestLap_DriverID = m_bestS1_DriverID = m_bestS2_DriverID = m_bestS3_DriverID = 0;
            m_fastestLapCar = -1;
            m_startReaction = 0;
            lightsOutTime = -1;
            sessionEndDone = false;
        }

        /// <summary>
        /// Decides whether overtakes, leading distance and laps led are counted, and whether the
        /// classification or the SEND event ends the session.
        /// </summary>
        public bool IsRace() => m_sessionType >= 10 && m_sessionType <= 12;

        /// <summary>
        /// Falls back to "Car n" for indexes of 22 or more and for empty names, so event texts
        /// never show a blank driver.
        /// </summary>
        private string CarName(int car) => car < 22 && driverName[car] != "" ? driverName[car] : "Car " + car;

        private void ApplySession(PacketSessionData p)
        {
            m_trackId = p.m_trackId;
            m_era = p.m_formula;
            m_sessionLength = p.m_sessionLength;
            m_sessionType = p.m_sessionType;
            m_sessionTimeLeft = p.m_sessionTimeLeft;
            m_trackTemperature = p.m_trackTemperature;
            m_airTemperature = p.m_airTemperature;
            m_seasonLinkIdentifier = p.m_seasonLinkIdentifier;
            m_weekendLinkIdentifier = p.m_weekendLinkIdentifier;
            m_sessionLinkIdentifier = p.m_sessionLinkIdentifier;
            m_aiDifficulty = p.m_aiDifficulty;
            m_networkGame = p.m_networkGame;
            // Keeps the packet's own array, including the entries past its sample count.
            m_weatherForecastSample = p.m_weatherForecastSamples;
            weatherAvailable = p.m_numWeatherForecastSamples > 0;
            // A weekend counts as a sprint weekend when the current session or any forecast sample
            // has session type 11.
            sprintRace = p.m_sessionType == 11;
            for (int i = 0; i < p.m_numWeatherForecastSamples && i < 56; i++)
                if (p.m_weatherForecastSamples[i].m_sessionType == 11) sprintRace = true;
        }

        private void ApplyParticipants(PacketParticipantsData p)
        {
            // Capped at 22 so that the RivalNameItems loops stay within the name arrays.
            m_num_cars_calc = Math.Min((int)p.m_numActiveCars, 22);
            // All 22 slots get a name, including those past the active count.
            for (int i = 0; i < 22; i++)
            {
                string name = p.m_participants[i].m_name;
                // multiplayer renames of the Preferences window take the place of the game's names
                name = Rename(i) ?? name;
                driverName[i] = name;
                driverAbr[i] = Abbreviation(name);
                m_teamId[i] = p.m_participants[i].m_teamId;
            }
            // The combo list is rebuilt only when its length or a name differs, so repeated
            // identical packets raise no collection change; renaming car 3 rebuilds every item.
            bool changed = RivalNameItems.Count != m_num_cars_calc;
            for (int i = 0; !changed && i < m_num_cars_calc; i++) changed = RivalNameItems[i].Name != driverName[i];
            if (changed)
            {
                RivalNameItems.Clear();
                // Items are added in car-index order, so each item's position equals its Idx.
                for (int i = 0; i < m_num_cars_calc; i++) RivalNameItems.Add(new RivalNameItem { Name = driverName[i], Idx = i });
            }
        }

        // three capital letters of the last name: "Max Verstappen" -> "VER"
        private static string Abbreviation(string name)
        {
            // Trims the name and splits it on spaces, dropping the empty pieces that double spaces
            // create: "Li" gives "LI", and an empty or blank name gives "".
            string[] parts = name.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            string last = parts[parts.Length - 1];
            return (last.Length > 3 ? last.Substring(0, 3) : last).ToUpperInvariant();
        }

        private void ApplySetups(PacketCarSetupData p)
        {
            // All 22 setups are copied on every packet.
            for (int i = 0; i < 22; i++)
            {
                CarSetupData s = p.m_carSetups[i];
                frontWing[i] = s.m_frontWing; rearWing[i] = s.m_rearWing; onThrottle[i] = s.m_onThrottle; offThrottle[i] = s.m_offThrottle;
                frontCamber[i] = s.m_frontCamber; rearCamber[i] = s.m_rearCamber; frontToe[i] = s.m_frontToe; rearToe[i] = s.m_rearToe;
                frontSuspension[i] = s.m_frontSuspension; rearSuspension[i] = s.m_rearSuspension; frontAntiRollBar[i] = s.m_frontAntiRollBar; rearAntiRollBar[i] = s.m_rearAntiRollBar;
                frontSuspensionHeight[i] = s.m_frontSuspensionHeight; rearSuspensionHeight[i] = s.m_rearSuspensionHeight; brakePressure[i] = s.m_brakePressure; brakeBias[i] = s.m_brakeBias;
                frontLeftTyrePressure[i] = s.m_frontLeftTyrePressure; frontRightTyrePressure[i] = s.m_frontRightTyrePressure;
                rearLeftTyrePressure[i] = s.m_rearLeftTyrePressure; rearRightTyrePressure[i] = s.m_rearRightTyrePressure;
                ballast[i] = s.m_ballast; fuelLoad[i] = s.m_fuelLoad;
            }
        }

        private void ApplyLapData(PacketLapData p)
        {
            for (int i = 0; i < 22; i++)
            {
                LapData l = p.m_lapData[i];
                if (l.m_resultStatus == 0) continue;   // invalid: no car in this slot
                // lap complete: the lap number went up, or the car took the chequered flag on its last lap
                bool finished = l.m_resultStatus == 3 && lastResultStatus[i] != 3 && lastLapNum[i] > 0;
                // A lap completes in two cases. Either the lap counter rose (3 -> 4 completes lap
                // 3), or the result status turned to 3 while the counter stayed the same (on lap 5
                // this completes lap 5). The lap time comes from this packet, but the sectors and
                // invalid flag come from the previous one, so prevS1, prevS2 and prevInvalid must
                // be updated only after this call. Nothing completes while lastLapNum is still 0.
                if (lastLapNum[i] > 0 && (l.m_currentLapNum > lastLapNum[i] || finished))
                    CompleteLap(i, finished && l.m_currentLapNum == lastLapNum[i] ? lastLapNum[i] : l.m_currentLapNum - 1, l.m_lastLapTimeInMS);
                // Runs after CompleteLap has copied the finished trace, and starts an empty trace
                // for the new lap.
                if (l.m_currentLapNum != lastLapNum[i]) { traceCount[i] = 0; traceValid[i] = false; }
                lastLapNum[i] = l.m_currentLapNum;
                lastResultStatus[i] = l.m_resultStatus;
                prevS1[i] = l.m_sector1TimeInMS;
                prevS2[i] = l.m_sector2TimeInMS;
                prevInvalid[i] = l.m_currentLapInvalid;

                // positions, overtakes and leading
                if (IsRace() && m_carPosition[i] > 0 && l.m_carPosition < m_carPosition[i] && l.m_pitStatus == 0 && l.m_resultStatus == 2)
                    m_overtakes[i] += m_carPosition[i] - l.m_carPosition;
                // Distance since the previous packet, or 0 when lastTotalDistance is NaN: 1520.4
                // then 1535.9 gives 15.5 m.
                float driven = float.IsNaN(lastTotalDistance[i]) ? 0 : l.m_totalDistance - lastTotalDistance[i];
                // Only positive steps count, so a drop in total distance adds nothing to the
                // leading distance or to Driven.
                if (IsRace() && l.m_carPosition == 1 && driven > 0) m_leadingDistance[i] += driven;
                if (i == m_playerCarIndex && driven > 0) Driven(driven);
                lastTotalDistance[i] = l.m_totalDistance;
                m_carPosition[i] = l.m_carPosition;
                // A position outside 1..22, such as 0, leaves m_Platz unchanged.
                if (l.m_carPosition >= 1 && l.m_carPosition <= 22) m_Platz[l.m_carPosition] = i;
                m_currentLapNum[i] = l.m_currentLapNum;
                m_gridPosition[i] = l.m_gridPosition;
                m_resultStatus[i] = l.m_resultStatus;
                m_numPitStops[i] = l.m_numPitStops;
                m_penalties[i] = l.m_penalties;
                // The current lap time in seconds feeds both the distance trace and the player
                // sample.
                double lapTime = l.m_currentLapTimeInMS / 1000.0;
                AddTracePoint(i, l.m_lapDistance, lapTime);
                if (i == m_playerCarIndex)
                {
                    playerSample.sector = l.m_sector;
                    playerSample.lapTime = lapTime;
                    playerSample.lapDistance = l.m_lapDistance;
                }
            }
        }

        // current lap trace: lap time at each metre, metres between two samples interpolated
        private void AddTracePoint(int car, float lapDistance, double lapTime)
        {
            // The metre index truncates the distance, so 152.9 m goes to slot 152.
            int m = (int)lapDistance;
            int from = traceCount[car];
            // Negative distances, metres past the trace and backward steps are ignored, so slots
            // only fill forward; a second sample in an already filled metre fails m < from.
            if (lapDistance < 0 || m >= TraceLength || m < from) return;
            if (from == 0) traceValid[car] = m < 100;   // the trace must start at the line
            // Interpolates from the last filled slot m0 to m. Because m >= from = m0 + 1, the
            // divisor m - m0 is at least 1, and a fresh trace starts from m0 = -1 at time 0.
            // Example: on a fresh trace, a sample at 2.4 m and 0.3 s fills slots 0, 1 and 2 with
            // 0.1, 0.2 and 0.3 s.
            int m0 = from - 1;
            double t0 = from > 0 ? traceTime[car, m0] : 0;
            for (int k = from; k <= m; k++) traceTime[car, k] = t0 + (lapTime - t0) * (k - m0) / (m - m0);
            // The count always points at the next free slot.
            traceCount[car] = m + 1;
        }

        // Writes the per-lap arrays of a completed lap, the bests and the statistics, then tells the views
        private void CompleteLap(int car, int lap, uint lapTimeMs)
        {
            // Lap 0 and laps from 101 up have no slot and are dropped without calling the hooks.
            if (lap < 1 || lap >= MaxLaps) return;
            // prevS1 and prevS2 still hold the sectors of the lap that just ended, because
            // ApplyLapData overwrites them only after this call.
            double s1 = prevS1[car] / 1000.0, s2 = prevS2[car] / 1000.0, lapTime = lapTimeMs / 1000.0;
            // Sector 3 is the lap time minus sectors 1 and 2, or 0 when that would not be
            // positive: 90000 - 30000 - 28000 ms gives 32.0 s.
            bool newBest = StoreLap(car, lap, lapTime, s1, s2, lapTimeMs > prevS1[car] + prevS2[car] ? (lapTimeMs - prevS1[car] - prevS2[car]) / 1000.0 : 0, prevInvalid[car]);
            // Values gathered by ApplyTelemetry, ApplyStatus and ApplyDamage since the last
            // completion are stored for this lap.
            data_topSpeed[car, lap] = lapTopSpeed[car];
            data_tyres[car, lap] = m_visualTyreCompound[car];
            // Mean of the four current wear values at lap end.
            double wear = (m_tyresWear[car, 0] + m_tyresWear[car, 1] + m_tyresWear[car, 2] + m_tyresWear[car, 3]) / 4;
            data_tyresWear[car, lap] = (float)wear;
            data_fuel[car, lap] = m_fuelInTank[car];
            data_ersDeployed[car, lap] = lastErsDeployed[car];
            // At least 1, so a lap without telemetry frames gives shares of 0 instead of a
            // division by zero; 1800 full-throttle frames out of 3000 give 0.6.
            int frames = Math.Max(telFrames[car], 1);
            data_fullLoad[car, lap] = (double)telFullLoad[car] / frames;
            data_coasting[car, lap] = (double)telCoasting[car] / frames;
            data_KPIsteer[car, lap] = telSteer[car];
            // Clears the lap accumulators so the next lap starts from zero.
            lapTopSpeed[car] = 0; telFrames[car] = 0; telFullLoad[car] = 0; telCoasting[car] = 0; telSteer[car] = 0;
            // The lap's wear is the difference from the mean at the previous completion: 10.0 %
            // then 12.5 % gives 2.5 %. It is NaN until a damage packet has set the base, and
            // negative after a tyre change; TyreWearStatistics skips both.
            TyreWearStatistics(car, m_visualTyreCompound[car], wear - wearAtLapStart[car], wear);
            // The lap-end mean becomes the base for the next lap, also when this lap was skipped.
            wearAtLapStart[car] = wear;
            // Uses the position from the previous lap data packet, because m_carPosition is
            // updated after this call.
            if (IsRace() && m_carPosition[car] == 1) m_lapsLeading[car]++;
            // Only a new best lap whose trace started within the first 100 m replaces the car's
            // stored trace.
            if (newBest && traceValid[car])
            {
                for (int k = 0; k < traceCount[car]; k++)
                {
                    m_s_lapBestTime[car, k] = traceTime[car, k];
                    m_s_BestLapDistance[car, k] = k;
                }
                // Slots past this count keep values from an older trace, so the count bounds what
                // belongs to the current best.
                m_s_zaehlerBestLapTime[car] = traceCount[car];
            }
            // The hooks run only after every array for the lap has been written.
            LapCompleted(car);
            if (car == m_playerCarIndex) PlayerLapFinished();
        }

        // Times and bests of one lap; true when it is the car's new best lap
        private bool StoreLap(int car, int lap, double lapTime, double s1, double s2, double s3, int invalid)
        {
            // Max keeps the highest lap, so older laps back-filled by ApplyHistory do not lower
            // it.
            data_lap[car] = Math.Max(data_lap[car], lap);
            data_lapTime[car, lap] = lapTime;
            data_s1[car, lap] = s1;
            data_s2[car, lap] = s2;
            data_s3[car, lap] = s3;
            data_invalid[car, lap] = invalid;
            if (invalid != 0 || lapTime <= 0) return false;   // an invalid lap sets no best
            // Sector bests update on any valid lap, even when the lap as a whole is slower than
            // the car's best.
            if (s1 > 0 && (temp_bestS1R[car] == 0 || s1 < temp_bestS1R[car])) temp_bestS1R[car] = s1;
            if (s2 > 0 && (temp_bestS2R[car] == 0 || s2 < temp_bestS2R[car])) temp_bestS2R[car] = s2;
            if (s3 > 0 && (temp_bestS3R[car] == 0 || s3 < temp_bestS3R[car])) temp_bestS3R[car] = s3;
            // Session sector bests follow the car bests; because the comparison is strict, a tie
            // keeps the earlier holder.
            if (temp_bestS1R[car] > 0 && (temp_verybestS1R == 0 || temp_bestS1R[car] < temp_verybestS1R)) { temp_verybestS1R = temp_bestS1R[car]; m_bestS1_DriverID = car; }
            if (temp_bestS2R[car] > 0 && (temp_verybestS2R == 0 || temp_bestS2R[car] < temp_verybestS2R)) { temp_verybestS2R = temp_bestS2R[car]; m_bestS2_DriverID = car; }
            if (temp_bestS3R[car] > 0 && (temp_verybestS3R == 0 || temp_bestS3R[car] < temp_verybestS3R)) { temp_verybestS3R = temp_bestS3R[car]; m_bestS3_DriverID = car; }
            // An equal time is not a new best, so the car's first lap at that time keeps its
            // trace.
            if (temp_bestLap[car] != 0 && lapTime >= temp_bestLap[car]) return false;
            temp_bestLap[car] = lapTime;
            // The overall fastest lap; the FTLP event can also change m_fastestLapCar.
            if (temp_FastestLapTime == 0 || lapTime < temp_FastestLapTime)
            {
                temp_FastestLapTime = lapTime;
                m_bestLap_DriverID = car;
                m_fastestLapCar = car;
            }
            return true;
        }

        // visual compound -> 0 Hard, 1 Medium, 2 Soft, 3 SuperSoft, 4 Inter, 5 Wet, -1 other
        // (F1: 16 soft, 17 medium, 18 hard, 7 inter, 8 wet; F2: 19 super soft, 20 soft, 21 medium, 22 hard, 15 wet)
        public static int CompoundSeries(int visual)
        {
            // Visual 20 (F2 soft) and 16 (F1 soft) both map to 2, so both series feed the same
            // Soft statistics.
            switch (visual)
            {
                case 18: case 22: return 0;
                case 17: case 21: return 1;
                case 16: case 20: return 2;
                case 19: return 3;
                case 7: return 4;
                case 8: case 15: return 5;
                default: return -1;
            }
        }

        // per-lap wear by compound
        private void TyreWearStatistics(int car, int compound, double lapWear, double wear)
        {
            if (double.IsNaN(lapWear) || lapWear < 0) return;   // first lap seen or tyres changed in the lap
            // Compounds outside the six series map to -1 and are not counted.
            switch (CompoundSeries(compound))
            {
                case 0: AddWear(data_tyreWearHardLaps, data_tyreWearHardWear, data_tyreWearHardSum, data_tyreWearHardAvrg, data_tyreWearHardMin, data_tyreWearHardMax, car, lapWear, wear); break;
                case 1: AddWear(data_tyreWearMediumLaps, data_tyreWearMediumWear, data_tyreWearMediumSum, data_tyreWearMediumAvrg, data_tyreWearMediumMin, data_tyreWearMediumMax, car, lapWear, wear); break;
                case 2: AddWear(data_tyreWearSoftLaps, data_tyreWearSoftWear, data_tyreWearSoftSum, data_tyreWearSoftAvrg, data_tyreWearSoftMin, data_tyreWearSoftMax, car, lapWear, wear); break;
                case 3: AddWear(data_tyreWearSuperSoftLaps, data_tyreWearSuperSoftWear, data_tyreWearSuperSoftSum, data_tyreWearSuperSoftAvrg, data_tyreWearSuperSoftMin, data_tyreWearSuperSoftMax, car, lapWear, wear); break;
                case 4: AddWear(data_tyreWearInterLaps, data_tyreWearInterWear, data_tyreWearInterSum, data_tyreWearInterAvrg, data_tyreWearInterMin, data_tyreWearInterMax, car, lapWear, wear); break;
                case 5: AddWear(data_tyreWearWetLaps, data_tyreWearWetWear, data_tyreWearWetSum, data_tyreWearWetAvrg, data_tyreWearWetMin, data_tyreWearWetMax, car, lapWear, wear); break;
            }
        }

        private void AddWear(int[] laps, double[] wearNow, double[] sum, double[] avrg, double[] min, double[] max, int car, double lapWear, double wear)
        {
            // Example: per-lap wear of 2.0 and then 1.5 gives laps 2, sum 3.5, average 1.75, min
            // 1.5 and max 2.0.
            laps[car]++;
            wearNow[car] = wear;
            sum[car] += lapWear;
            avrg[car] = sum[car] / laps[car];
            // Min starts at 0, so the first counted lap sets it directly; max needs no such case
            // because lapWear is never negative here.
            if (laps[car] == 1 || lapWear < min[car]) min[car] = lapWear;
            if (lapWear > max[car]) max[car] = lapWear;
        }

        // Session history fills the laps the program did not see itself (started mid-session)
        private void ApplyHistory(PacketSessionHistoryData p)
        {
            int car = p.m_carIdx;
            // A car index of 22 or more has no slot.
            if (car >= 22) return;
            // only laps before the current one of the lap data: the lap just completed is CompleteLap's (best-lap trace)
            for (int lap = 1; lap < p.m_numLaps && lap < lastLapNum[car] && lap < MaxLaps; lap++)
            {
                // Lap n is entry n - 1 of the history; since lap < m_numLaps, every entry read
                // here was created by the decoder.
                LapHistoryData h = p.m_lapHistoryData[lap - 1];
                // Laps already stored, by CompleteLap or by an earlier history packet, and laps
                // without a time are left alone.
                if (data_lapTime[car, lap] != 0 || h.m_lapTimeInMS == 0) continue;
                // A clear bit 0 means invalid and is stored as 1, as in the lap data. StoreLap
                // also updates the bests, but these laps get no trace, tyre data or hook calls.
                StoreLap(car, lap, h.m_lapTimeInMS / 1000.0, h.m_sector1TimeInMS / 1000.0, h.m_sector2TimeInMS / 1000.0, h.m_sector3TimeInMS / 1000.0, (h.m_lapValidBitFlags & 1) == 0 ? 1 : 0);
            }
        }

        private void ApplyTelemetry(PacketCarTelemetryData p)
        {
            for (int i = 0; i < 22; i++)
            {
                CarTelemetryData t = p.m_carTelemetryData[i];
                // The lap maximum is cleared by CompleteLap, the session maximum only by
                // ResetSession.
                if (t.m_speed > m_car_topSpeed[i]) m_car_topSpeed[i] = t.m_speed;
                if (t.m_speed > lapTopSpeed[i]) lapTopSpeed[i] = t.m_speed;
                // Every frame is counted so that the full-load and coasting counts can be turned
                // into shares at lap end.
                telFrames[i]++;
                if (t.m_throttle >= 0.99f) telFullLoad[i]++;
                if (t.m_throttle < 0.01f && t.m_brake < 0.01f) telCoasting[i]++;
                // Steering travel adds each change of the steering value in percent: going from
                // -0.2 to 0.3 adds 50.
                telSteer[i] += Math.Abs(t.m_steer - lastSteer[i]) * 100;
                lastSteer[i] = t.m_steer;
                for (int k = 0; k < 4; k++)
                {
                    m_tyresSurfaceTemperature[i, k] = t.m_tyresSurfaceTemperature[k];
                    m_tyresInnerTemperature[i, k] = t.m_tyresInnerTemperature[k];
                }
                m_engineTemperature[i] = t.m_engineTemperature;
            }

            // The player values below come from this packet and from the last stored motion
            // packet.
            int pl = m_playerCarIndex;
            CarTelemetryData c = p.m_carTelemetryData[pl];
            // Start reaction is timed from lights out to the first player telemetry with speed
            // above 0; resetting lightsOutTime to -1 stops further measurement. Lights out at
            // 120.00 s and moving at 120.35 s gives 0.35 s.
            if (lightsOutTime >= 0 && c.m_speed > 0)
            {
                m_startReaction = p.m_header.m_sessionTime - lightsOutTime;
                lightsOutTime = -1;
            }
            MeasurementSample s = playerSample;
            // throttle and brake in % (0..100), as the analysis view reads them
            s.engine = c.m_engineRPM; s.speed = c.m_speed; s.throttle = c.m_throttle * 100; s.gear = c.m_gear; s.brake = c.m_brake * 100;
            // wheel arrays: RL, RR, FL, FR
            s.tempSurfaceRL = c.m_tyresSurfaceTemperature[0]; s.tempSurfaceRR = c.m_tyresSurfaceTemperature[1]; s.tempSurfaceFL = c.m_tyresSurfaceTemperature[2]; s.tempSurfaceFR = c.m_tyresSurfaceTemperature[3];
            s.tempInnerRL = c.m_tyresInnerTemperature[0]; s.tempInnerRR = c.m_tyresInnerTemperature[1]; s.tempInnerFL = c.m_tyresInnerTemperature[2]; s.tempInnerFR = c.m_tyresInnerTemperature[3];
            s.tyrePressureRL = c.m_tyresPressure[0]; s.tyrePressureRR = c.m_tyresPressure[1]; s.tyrePressureFL = c.m_tyresPressure[2]; s.tyrePressureFR = c.m_tyresPressure[3];
            s.brakeRL = c.m_brakesTemperature[0]; s.brakeRR = c.m_brakesTemperature[1]; s.brakeFL = c.m_brakesTemperature[2]; s.brakeFR = c.m_brakesTemperature[3];
            // Without a stored motion packet, the motion values and m_enginePower are not updated.
            // Power example: 50 kg of fuel and 1.0 g longitudinal at 180 km/h give 848 * 9.81 * 50
            // / 1000 ≈ 416 kW; braking makes the product negative, and it is clamped to 0.
            if (lastMotion != null)
            {
                CarMotionData m = lastMotion.m_carMotionData[pl];
                s.gLat = m.m_gForceLateral; s.gLon = m.m_gForceLongitudinal; s.gVer = m.m_gForceVertical;
                // Combined horizontal g from the lateral and longitudinal values only: 3 and 4
                // give 5.
                s.gGes = Math.Sqrt(s.gLat * s.gLat + s.gLon * s.gLon);
                s.yaw = m.m_yaw; s.pitch = m.m_pitch; s.roll = m.m_roll;
                s.worldX = m.m_worldPositionX; s.worldZ = m.m_worldPositionZ;
                float[] sp = lastMotion.m_suspensionPosition, sv = lastMotion.m_suspensionVelocity, ws = lastMotion.m_wheelSpeed, wl = lastMotion.m_wheelSlip;
                s.susRL = sp[0]; s.susRR = sp[1]; s.susFL = sp[2]; s.susFR = sp[3];
                s.susVelRL = sv[0]; s.susVelRR = sv[1]; s.susVelFL = sv[2]; s.susVelFR = sv[3];
                s.wheelSpeedRL = ws[0]; s.wheelSpeedRR = ws[1]; s.wheelSpeedFL = ws[2]; s.wheelSpeedFR = ws[3];
                s.wheelSlipRL = wl[0]; s.wheelSlipRR = wl[1]; s.wheelSlipFL = wl[2]; s.wheelSlipFR = wl[3];
                // driving power from the car's mass (798 kg + fuel), its longitudinal acceleration and speed
                m_enginePower = Math.Max(0, (798 + m_fuelInTank[pl]) * m.m_gForceLongitudinal * 9.81 * c.m_speed / 3.6 / 1000);
            }
            // Called once per telemetry packet, after the player sample is complete.
            Sample();
        }

        private void ApplyStatus(PacketCarStatusData p)
        {
            for (int i = 0; i < 22; i++)
            {
                CarStatusData s = p.m_carStatusData[i];
                m_fuelInTank[i] = s.m_fuelInTank;
                m_visualTyreCompound[i] = s.m_visualTyreCompound;
                // ERS deployed in the lap so far; CompleteLap stores the value held at lap end.
                lastErsDeployed[i] = s.m_ersDeployedThisLap;
            }
        }

        private void ApplyDamage(PacketCarDamageData p)
        {
            for (int i = 0; i < 22; i++)
            {
                for (int k = 0; k < 4; k++) m_tyresWear[i, k] = p.m_tyresWear[i, k];
                // Sets the base for the first wear difference only once; after that, CompleteLap
                // moves it.
                if (double.IsNaN(wearAtLapStart[i])) wearAtLapStart[i] = (p.m_tyresWear[i, 0] + p.m_tyresWear[i, 1] + p.m_tyresWear[i, 2] + p.m_tyresWear[i, 3]) / 4.0;
            }
        }

        private void ApplyClassification(PacketFinalClassificationData p)
        {
            for (int i = 0; i < 22; i++)
            {
                FinalClassificationData f = p.m_classificationData[i];
                // Slots at or past the classified-car count get position 0 and keep their other
                // values.
                if (i >= p.m_numCars) { m_finalPosition[i] = 0; continue; }
                m_finalPosition[i] = f.m_position;
                m_gridPosition[i] = f.m_gridPosition;
                m_finalPoints[i] = f.m_points;
                m_resultStatus[i] = f.m_resultStatus;
                m_finalBestLapTime[i] = f.m_bestLapTimeInMS / 1000.0;
                m_finalTotalRaceTime[i] = f.m_totalRaceTime;
                m_finalPenaltiesTime[i] = f.m_penaltiesTime;
                m_finalNumPenalties[i] = f.m_numPenalties;
            }
            // Races end here; other sessions end on the SEND event.
            if (IsRace()) SessionEnd();
        }

        // the player's session is over
        private void SessionEnd()
        {
            // Guard so that repeated classification packets, or a later SEND, do not fire the hook
            // again within the session.
            if (sessionEndDone) return;
            sessionEndDone = true;
            SessionEnded();
        }

        private void ApplyEvent(PacketEventData e)
        {
            string code = e.m_eventStringCode;
            // Button events go to Buttons without a text and never reach GameEvent.
            if (code == "BUTN")
            {
                Buttons(e.buttonStatus);
                return;
            }
            string text;
            switch (code)
            {
                case "SSTA": text = "Session started"; break;
                case "SEND": text = "Session ended"; break;
                case "FTLP":
                    // The event's car overrides the fastest-lap car that StoreLap picked.
                    if (e.vehicleIdx < 22) m_fastestLapCar = e.vehicleIdx;
                    // Formats the time as minutes, seconds and milliseconds: 83.456 s prints
                    // 1:23.456.
                    text = "Fastest lap: " + CarName(e.vehicleIdx) + " " + TimeSpan.FromSeconds(e.lapTime).ToString(@"m\:ss\.fff"); break;
                case "RTMT": text = "Retired: " + CarName(e.vehicleIdx); break;
                case "DRSE": text = "DRS enabled"; break;
                case "DRSD": text = "DRS disabled"; break;
                case "TMPT": text = "Team mate in the pits: " + CarName(e.vehicleIdx); break;
                case "CHQF": text = "Chequered flag"; break;
                case "RCWN": text = "Race winner: " + CarName(e.vehicleIdx); break;
                case "PENA":
                    // Type 4 for car index 5 (no name), infringement 7, lap 12 and time 5 gives
                    // "Time penalty: Car 5 (infringement 7, lap 12, 5 s)"; a time of 0 or 255 is
                    // left out.
                    text = (e.penaltyType < penaltyTypes.Length ? penaltyTypes[e.penaltyType] : "Penalty " + e.penaltyType) + ": " + CarName(e.vehicleIdx)
                        + " (infringement " + e.infringementType + ", lap " + e.lapNum + (e.time > 0 && e.time != 255 ? ", " + e.time + " s" : "") + ")"; break;
                case "SPTP":
                    // Keeps the highest trap speed per car.
                    if (e.vehicleIdx < 22 && e.speed > m_car_topSpeedF1[e.vehicleIdx]) m_car_topSpeedF1[e.vehicleIdx] = e.speed;
                    text = "Speed trap: " + CarName(e.vehicleIdx) + " " + e.speed.ToString("0.0") + " km/h"; break;
                case "STLG": text = "Start lights: " + e.numLights; break;
                case "LGOT":
                    // Starts the reaction measurement that ApplyTelemetry finishes.
                    lightsOutTime = e.m_header.m_sessionTime;
                    text = "Lights out"; break;
                case "DTSV": text = "Drive through served: " + CarName(e.vehicleIdx); break;
                case "SGSV": text = "Stop go served: " + CarName(e.vehicleIdx); break;
                case "FLBK": text = "Flashback"; break;
                // Unknown codes are passed on with the code itself as the text.
                default: text = code; break;
            }
            // GameEvent runs before SessionEnd, so the "Session ended" text arrives before
            // SessionEnded fires.
            GameEvent(code, text);
            if (code == "SEND" && !IsRace()) SessionEnd();
        }
    }
}
