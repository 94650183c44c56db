/*
 * Receives the game's UDP telemetry and exposes the decoded session state to the rest of the
 * window. A LiveTelemetry instance is created on first use, wired with callbacks into the window's
 * database, results, upload and naming code. The many static properties below read straight
 * through to it. StartTelemetry opens the configured port and starts a background thread. That
 * thread counts, forwards and decodes each datagram, then queues Apply on the UI dispatcher, so
 * the live state is only changed on the UI thread. Driven distance is added up in whole metres,
 * and the leftover fraction is carried between packets.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using TeamTelemetry_F1_2022.Classes;

namespace TeamTelemetry_F1_2022
{
    public partial class MainWindow : Window
    {
        // live state of the session from the game's telemetry (Classes/LiveTelemetry.cs fills it)
        private static LiveTelemetry? liveTelemetry;
        /// <summary>
        /// Created on first read through ??=, so the callbacks from NewLiveTelemetry are attached
        /// before any packet is applied. The receive thread reaches live only inside actions it
        /// dispatches to the UI thread.
        /// </summary>
        public static LiveTelemetry live => liveTelemetry ??= NewLiveTelemetry();
        /// <summary>
        /// Counts every datagram received, whether it decodes or not. It is raised with Interlocked
        /// on the receive thread.
        /// </summary>
        public static long packetsReceived;
        /// <summary>
        /// Sub-metre remainder that the Driven callback carries between calls. After each call it
        /// lies above -1 and below 1.
        /// </summary>
        private static double drivenFraction;
        /// <summary>
        /// Set by StartTelemetry, and ReceiveLoop ends once it is disposed.
        /// </summary>
        private static UdpClient? udpClient;

        #region Live state from telemetry
        // header / session
        public static ulong m_sessionUID => live.m_sessionUID;
        /// <summary>
        /// Each property in this region reads through live on every access and caches nothing here.
        /// UploadPlayerBests uses this index to pick the player's entries in the per-car best
        /// arrays.
        /// </summary>
        public static byte m_playerCarIndex => live.m_playerCarIndex;
        public static sbyte m_trackId => live.m_trackId;
        public static byte m_era => live.m_era;
        public static byte m_sessionLength => live.m_sessionLength;
        public static byte m_sessionType => live.m_sessionType;
        public static int m_sessionTimeLeft => live.m_sessionTimeLeft;
        public static sbyte m_trackTemperature => live.m_trackTemperature;
        public static sbyte m_airTemperature => live.m_airTemperature;
        public static uint m_seasonLinkIdentifier => live.m_seasonLinkIdentifier;
        public static uint m_weekendLinkIdentifier => live.m_weekendLinkIdentifier;
        public static uint m_sessionLinkIdentifier => live.m_sessionLinkIdentifier;
        public static byte m_aiDifficulty => live.m_aiDifficulty;
        public static byte m_networkGame => live.m_networkGame;
        public static WeatherForecastSample[] m_weatherForecastSample => live.m_weatherForecastSample;
        public static bool weatherAvailable => live.weatherAvailable;
        public static bool sprintRace => live.sprintRace;

        // participants: names by car index; m_driverIdAbr[car] is the slot of its name in driverName/driverAbr
        public static int m_num_cars_calc => live.m_num_cars_calc;
        public static int[] m_driverIdAbr => live.m_driverIdAbr;
        public static string[] driverName => live.driverName;
        public static string[] driverAbr => live.driverAbr;
        public static byte[] m_teamId => live.m_teamId;
        public static ObservableCollection<RivalNameItem> RivalNameItems => live.RivalNameItems;

        // lap data, current values per car
        public static int[] m_Platz => live.m_Platz;
        public static byte[] m_carPosition => live.m_carPosition;
        public static byte[] m_currentLapNum => live.m_currentLapNum;
        public static byte[] m_gridPosition => live.m_gridPosition;
        public static byte[] m_resultStatus => live.m_resultStatus;
        public static byte[] m_numPitStops => live.m_numPitStops;
        public static byte[] m_penalties => live.m_penalties;

        // per completed lap [car, lap]
        public static int[] data_lap => live.data_lap;
        public static double[,] data_s1 => live.data_s1;
        public static double[,] data_s2 => live.data_s2;
        public static double[,] data_s3 => live.data_s3;
        public static double[,] data_lapTime => live.data_lapTime;
        public static int[,] data_invalid => live.data_invalid;
        public static float[,] data_topSpeed => live.data_topSpeed;
        public static int[,] data_tyres => live.data_tyres;
        public static float[,] data_tyresWear => live.data_tyresWear;
        public static float[,] data_fuel => live.data_fuel;
        public static float[,] data_ersDeployed => live.data_ersDeployed;
        public static double[,] data_fullLoad => live.data_fullLoad;
        public static double[,] data_coasting => live.data_coasting;
        public static double[,] data_KPIsteer => live.data_KPIsteer;

        // bests (seconds, 0 = none) and the car that holds them
        public static double[] temp_bestS1R => live.temp_bestS1R;
        public static double[] temp_bestS2R => live.temp_bestS2R;
        public static double[] temp_bestS3R => live.temp_bestS3R;
        /// <summary>
        /// UploadPlayerBests sends nothing while the player's entry here is 0 or less. Otherwise it
        /// rounds this value and the three sector bests to three decimals before the upload.
        /// </summary>
        public static double[] temp_bestLap => live.temp_bestLap;
        public static double temp_verybestS1R => live.temp_verybestS1R;
        public static double temp_verybestS2R => live.temp_verybestS2R;
        public static double temp_verybestS3R => live.temp_verybestS3R;
        public static double temp_FastestLapTime => live.temp_FastestLapTime;
        public static int m_bestLap_DriverID => live.m_bestLap_DriverID;
        public static int m_bestS1_DriverID => live.m_bestS1_DriverID;
        public static int m_bestS2_DriverID => live.m_bestS2_DriverID;
        public static int m_bestS3_DriverID => live.m_bestS3_DriverID;
        public static int m_fastestLapCar => live.m_fastestLapCar;

        // top speeds: own maximum and the game's speed trap
        public static float[] m_car_topSpeed => live.m_car_topSpeed;
        public static float[] m_car_topSpeedF1 => live.m_car_topSpeedF1;

        // tyre wear statistics per compound (per-lap wear in %)
        public static int[] data_tyreWearHardLaps => live.data_tyreWearHardLaps;
        public static int[] data_tyreWearMediumLaps => live.data_tyreWearMediumLaps;
        public static int[] data_tyreWearSoftLaps => live.data_tyreWearSoftLaps;
        public static int[] data_tyreWearSuperSoftLaps => live.data_tyreWearSuperSoftLaps;
        public static int[] data_tyreWearInterLaps => live.data_tyreWearInterLaps;
        public static int[] data_tyreWearWetLaps => live.data_tyreWearWetLaps;
        public static double[] data_tyreWearHardWear => live.data_tyreWearHardWear;
        public static double[] data_tyreWearHardSum => live.data_tyreWearHardSum;
        public static double[] data_tyreWearHardAvrg => live.data_tyreWearHardAvrg;
        public static double[] data_tyreWearHardMin => live.data_tyreWearHardMin;
        public static double[] data_tyreWearHardMax => live.data_tyreWearHardMax;
        public static double[] data_tyreWearMediumWear => live.data_tyreWearMediumWear;
        public static double[] data_tyreWearMediumSum => live.data_tyreWearMediumSum;
        public static double[] data_tyreWearMediumAvrg => live.data_tyreWearMediumAvrg;
        public static double[] data_tyreWearMediumMin => live.data_tyreWearMediumMin;
        public static double[] data_tyreWearMediumMax => live.data_tyreWearMediumMax;
        public static double[] data_tyreWearSoftWear => live.data_tyreWearSoftWear;
        public static double[] data_tyreWearSoftSum => live.data_tyreWearSoftSum;
        public static double[] data_tyreWearSoftAvrg => live.data_tyreWearSoftAvrg;
        public static double[] data_tyreWearSoftMin => live.data_tyreWearSoftMin;
        public static double[] data_tyreWearSoftMax => live.data_tyreWearSoftMax;
        public static double[] data_tyreWearSuperSoftWear => live.data_tyreWearSuperSoftWear;
        public static double[] data_tyreWearSuperSoftSum => live.data_tyreWearSuperSoftSum;
        public static double[] data_tyreWearSuperSoftAvrg => live.data_tyreWearSuperSoftAvrg;
        public static double[] data_tyreWearSuperSoftMin => live.data_tyreWearSuperSoftMin;
        public static double[] data_tyreWearSuperSoftMax => live.data_tyreWearSuperSoftMax;
        public static double[] data_tyreWearInterWear => live.data_tyreWearInterWear;
        public static double[] data_tyreWearInterSum => live.data_tyreWearInterSum;
        public static double[] data_tyreWearInterAvrg => live.data_tyreWearInterAvrg;
        public static double[] data_tyreWearInterMin => live.data_tyreWearInterMin;
        public static double[] data_tyreWearInterMax => live.data_tyreWearInterMax;
        public static double[] data_tyreWearWetWear => live.data_tyreWearWetWear;
        public static double[] data_tyreWearWetSum => live.data_tyreWearWetSum;
        public static double[] data_tyreWearWetAvrg => live.data_tyreWearWetAvrg;
        public static double[] data_tyreWearWetMin => live.data_tyreWearWetMin;
        public static double[] data_tyreWearWetMax => live.data_tyreWearWetMax;

        // car setups
        public static byte[] frontWing => live.frontWing;
        public static byte[] rearWing => live.rearWing;
        public static byte[] onThrottle => live.onThrottle;
        public static byte[] offThrottle => live.offThrottle;
        public static float[] frontCamber => live.frontCamber;
        public static float[] rearCamber => live.rearCamber;
        public static float[] frontToe => live.frontToe;
        public static float[] rearToe => live.rearToe;
        public static byte[] frontSuspension => live.frontSuspension;
        public static byte[] rearSuspension => live.rearSuspension;
        public static byte[] frontAntiRollBar => live.frontAntiRollBar;
        public static byte[] rearAntiRollBar => live.rearAntiRollBar;
        public static byte[] frontSuspensionHeight => live.frontSuspensionHeight;
        public static byte[] rearSuspensionHeight => live.rearSuspensionHeight;
        public static byte[] brakePressure => live.brakePressure;
        public static byte[] brakeBias => live.brakeBias;
        public static byte[] ballast => live.ballast;
        public static float[] frontLeftTyrePressure => live.frontLeftTyrePressure;
        public static float[] frontRightTyrePressure => live.frontRightTyrePressure;
        public static float[] rearLeftTyrePressure => live.rearLeftTyrePressure;
        public static float[] rearRightTyrePressure => live.rearRightTyrePressure;
        public static float[] fuelLoad => live.fuelLoad;

        // best-lap traces: lap time at each metre of the car's best lap
        public static double[,] m_s_lapBestTime => live.m_s_lapBestTime;
        public static double[,] m_s_BestLapDistance => live.m_s_BestLapDistance;
        public static int[] m_s_zaehlerBestLapTime => live.m_s_zaehlerBestLapTime;

        // live car telemetry / status / damage
        public static int[,] m_tyresSurfaceTemperature => live.m_tyresSurfaceTemperature;
        public static int[,] m_tyresInnerTemperature => live.m_tyresInnerTemperature;
        public static int[] m_engineTemperature => live.m_engineTemperature;
        public static double m_enginePower => live.m_enginePower;
        public static float[,] m_tyresWear => live.m_tyresWear;
        public static byte[] m_visualTyreCompound => live.m_visualTyreCompound;

        // final classification and race facts
        public static byte[] m_finalPosition => live.m_finalPosition;
        public static byte[] m_finalPoints => live.m_finalPoints;
        public static byte[] m_finalPenaltiesTime => live.m_finalPenaltiesTime;
        public static byte[] m_finalNumPenalties => live.m_finalNumPenalties;
        public static double[] m_finalBestLapTime => live.m_finalBestLapTime;
        public static double[] m_finalTotalRaceTime => live.m_finalTotalRaceTime;
        public static int[] m_overtakes => live.m_overtakes;
        public static int[] m_lapsLeading => live.m_lapsLeading;
        public static double[] m_leadingDistance => live.m_leadingDistance;
        public static double m_startReaction => live.m_startReaction;

        public static MeasurementSample playerSample => live.playerSample;
        #endregion

        /// <summary>
        /// Every callback is assigned in the object initializer, so all of them are set before the
        /// instance is stored in liveTelemetry.
        /// </summary>
        private static LiveTelemetry NewLiveTelemetry()
        {
            // When SessionEnded fires, its four steps run synchronously in the order written, so
            // an exception in one skips the ones after it. Driven, worked through: 0.7 m leaves
            // the total unchanged and carries 0.7; a further 0.6 m makes 1.3, adds 1 to
            // TT_DistanceDriven and keeps 0.3. Rename returns the Preferences name only when
            // pRename is on and that slot is not empty, and null otherwise; car must be below 22,
            // the length of multiNames.
            return new LiveTelemetry
            {
                LapCompleted = LiveLapCompleted,
                PlayerLapFinished = MeasurementLapFinished,
                Sample = RecordSample,
                GameEvent = LiveGameEvent,
                Buttons = LiveButtons,
                // the player's session is over: database, results file, hall of fame, ini (driven distance)
                SessionEnded = () => { CareerInsertSession(); SaveSessionResults(); UploadHallOfFame(); WriteIniFile(); },
                NewSession = FetchMultiplayerNames,
                // whole metres for the ini and the survey; the fraction waits for the next packet
                Driven = metres => { drivenFraction += metres; TT_DistanceDriven += (long)drivenFraction; drivenFraction %= 1; },
                // multiplayer renames of the Preferences window
                Rename = car => pRename && !string.IsNullOrEmpty(multiNames[car]) ? multiNames[car] : null,
            };
        }

        // Opens the game's UDP port and receives on a background thread
        public static void StartTelemetry()
        {
            // udpPort is read at this moment, so a port changed later only takes effect on the
            // next call. A port that can't be bound raises SocketException, which is logged, and
            // then no receive thread starts. A udpPort outside 0..65535 instead makes IPEndPoint
            // throw ArgumentOutOfRangeException, which this catch does not handle.
            try
            {
                udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, udpPort));
            }
            catch (SocketException ex)
            {
                SimpleDebugTextIgnore(DateTime.Now.ToString() + ": UDP port " + udpPort + " can't be opened (Reason: " + ex.Message + ").");
                return;
            }
            // A background thread, so it does not keep the process alive once the foreground
            // threads have ended.
            new Thread(ReceiveLoop) { IsBackground = true, Name = "F1 22 UDP" }.Start();
            Console.WriteLine("Telemetry: listening on UDP port " + udpPort);
        }

        // Receiver thread: forward, decode, hand the packet to the UI thread
        private static void ReceiveLoop()
        {
            // Receive needs an endpoint passed by ref to report each sender into.
            IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            // Runs until the client is disposed or there is no application dispatcher left.
            while (true)
            {
                byte[] data;
                try
                {
                    // Blocks until a datagram arrives. A SocketException only skips to the next
                    // receive, while ObjectDisposedException, raised once udpClient is closed,
                    // ends the thread.
                    data = udpClient!.Receive(ref remote);
                }
                catch (SocketException) { continue; }
                catch (ObjectDisposedException) { return; }
                // Counted and forwarded before decoding, so datagrams that fail to decode are
                // still counted and forwarded.
                Interlocked.Increment(ref packetsReceived);
                ForwardPacket(data, data.Length);
                // A null packet with an empty error string is dropped silently, while a non-empty
                // error is logged on the UI thread.
                F1Packet? packet = F1PacketDecoder.Decode(data, data.Length, out string error);
                // A null dispatcher, meaning there is no current application, ends the loop.
                var dispatcher = Application.Current?.Dispatcher;
                if (dispatcher == null) return;
                // BeginInvoke queues the action without waiting, so a slow UI never holds up
                // receiving. The captured packet is applied on the UI thread in the order it was
                // queued.
                if (packet != null) dispatcher.BeginInvoke(new Action(() => live.Apply(packet)));
                else if (error != "") dispatcher.BeginInvoke(new Action(() => SimpleDebugText(DateTime.Now.ToString() + ": " + error)));
            }
        }
    }
}
