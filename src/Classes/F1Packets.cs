/*
 * Turns raw F1 22 UDP datagrams into typed packet objects that hold only the fields the rest of
 * the program reads. F1PacketDecoder.Decode checks the 24-byte header first: total length, packet
 * format 2022, packet id, and a minimum size for that id. It then hands the same byte array to one
 * private builder per packet id. Each builder finds the start of each fixed-size per-car record
 * and reads fields through the Reader struct at offsets relative to that start, all little endian.
 * The packet classes only hold fields; their arrays have 22 car slots, and any slot a builder does
 * not fill keeps its default.
 */
using System;
using System.Buffers.Binary;
using System.Text;

namespace TeamTelemetry_F1_2022.Classes
{
    // F1 22 UDP telemetry (m_packetFormat 2022): little endian, packed structs, 22 cars per packet.
    // Only the fields the program uses are decoded; offsets follow the game's specification.

    public class PacketHeader
    {
        /// <summary>
        /// Read from offset 0 of every datagram; Decode rejects any value other than PacketFormat.
        /// </summary>
        public ushort m_packetFormat;
        /// <summary>
        /// Chooses the builder in Decode; id 9 is dropped silently and ids from 12 up are reported
        /// as unknown.
        /// </summary>
        public byte m_packetId;
        /// <summary>
        /// LiveTelemetry.Apply clears all per-session state whenever this value differs from the
        /// last one it saw.
        /// </summary>
        public ulong m_sessionUID;
        public float m_sessionTime;
        /// <summary>
        /// Used as an index into the 22-slot car arrays; LiveTelemetry replaces values of 22 and
        /// above with 0 before using it.
        /// </summary>
        public byte m_playerCarIndex;
    }

    /// <summary>
    /// Base of every decoded packet; LiveTelemetry.Apply dispatches on the concrete subtype.
    /// </summary>
    public class F1Packet
    {
        /// <summary>
        /// The builders leave this as a new empty header; Decode then replaces it with the header
        /// it parsed, so builders never read the header themselves.
        /// </summary>
        public PacketHeader m_header = new PacketHeader();
    }

    public class CarMotionData
    {
        /// <summary>
        /// Only X and Z of the world position are read; the float at record offset 4 between them
        /// is skipped.
        /// </summary>
        public float m_worldPositionX, m_worldPositionZ;
        public float m_gForceLateral, m_gForceLongitudinal, m_gForceVertical, m_yaw, m_pitch, m_roll;
    }

    // packet 0; the wheel arrays are the player's car only, order RL, RR, FL, FR
    public class PacketMotionData : F1Packet
    {
        /// <summary>
        /// One entry per car; Motion fills all 22.
        /// </summary>
        public CarMotionData[] m_carMotionData = new CarMotionData[22];
        /// <summary>
        /// Read from the block that follows the 22 car records, not from any car record.
        /// </summary>
        public float[] m_suspensionPosition = new float[4], m_suspensionVelocity = new float[4], m_wheelSpeed = new float[4], m_wheelSlip = new float[4];
    }

    public class WeatherForecastSample
    {
        public byte m_sessionType;      // 10 = R, 11 = R2 ...
        public byte m_timeOffset;       // minutes
        public byte m_weather;          // 0 clear .. 5 storm
        public sbyte m_trackTemperature;
        public sbyte m_airTemperature;
        public byte m_rainPercentage;
    }

    // packet 1
    public class PacketSessionData : F1Packet
    {
        public byte m_weather, m_totalLaps, m_sessionType, m_formula, m_networkGame, m_numWeatherForecastSamples, m_aiDifficulty, m_sessionLength;
        public sbyte m_trackTemperature, m_airTemperature, m_trackId;
        public ushort m_trackLength, m_sessionTimeLeft;
        /// <summary>
        /// Decode fills all 56 slots, including those past m_numWeatherForecastSamples, so loops
        /// over them must be bounded by that count.
        /// </summary>
        public WeatherForecastSample[] m_weatherForecastSamples = new WeatherForecastSample[56];
        public uint m_seasonLinkIdentifier, m_weekendLinkIdentifier, m_sessionLinkIdentifier;
    }

    public class LapData
    {
        /// <summary>
        /// Milliseconds; LiveTelemetry divides them by 1000 to get seconds.
        /// </summary>
        public uint m_lastLapTimeInMS, m_currentLapTimeInMS;
        public ushort m_sector1TimeInMS, m_sector2TimeInMS;
        public float m_lapDistance, m_totalDistance;
        public byte m_carPosition, m_currentLapNum, m_pitStatus, m_numPitStops, m_sector, m_currentLapInvalid, m_penalties, m_gridPosition, m_driverStatus, m_resultStatus;
    }

    // packet 2
    public class PacketLapData : F1Packet
    {
        public LapData[] m_lapData = new LapData[22];
    }

    // packet 3: m_eventStringCode decides which of the detail fields are set
    public class PacketEventData : F1Packet
    {
        /// <summary>
        /// Four ASCII characters taken from the bytes right after the header; a code without a case
        /// in Event leaves every detail field at 0.
        /// </summary>
        public string m_eventStringCode = "";
        /// <summary>
        /// Which of these hold a value depends on m_eventStringCode; the rest stay 0, so a 0 here
        /// cannot be told apart from a field that was not set.
        /// </summary>
        public byte vehicleIdx, otherVehicleIdx, penaltyType, infringementType, time, lapNum, placesGained, numLights;
        public byte isOverallFastestInSession, fastestVehicleIdxInSession;
        public float lapTime, speed, fastestSpeedInSession;
        public uint buttonStatus;
    }

    public class ParticipantData
    {
        public byte m_driverId, m_teamId, m_raceNumber;
        /// <summary>
        /// Cut at the first zero byte of the 48-byte name field and decoded as UTF-8.
        /// </summary>
        public string m_name = "";
    }

    // packet 4
    public class PacketParticipantsData : F1Packet
    {
        public byte m_numActiveCars;
        /// <summary>
        /// All 22 slots are filled even when m_numActiveCars is lower.
        /// </summary>
        public ParticipantData[] m_participants = new ParticipantData[22];
    }

    public class CarSetupData
    {
        public byte m_frontWing, m_rearWing, m_onThrottle, m_offThrottle;
        public float m_frontCamber, m_rearCamber, m_frontToe, m_rearToe;
        public byte m_frontSuspension, m_rearSuspension, m_frontAntiRollBar, m_rearAntiRollBar, m_frontSuspensionHeight, m_rearSuspensionHeight, m_brakePressure, m_brakeBias;
        public float m_rearLeftTyrePressure, m_rearRightTyrePressure, m_frontLeftTyrePressure, m_frontRightTyrePressure;
        public byte m_ballast;
        public float m_fuelLoad;
    }

    // packet 5
    public class PacketCarSetupData : F1Packet
    {
        public CarSetupData[] m_carSetups = new CarSetupData[22];
    }

    public class CarTelemetryData
    {
        public ushort m_speed, m_engineRPM, m_engineTemperature;
        public float m_throttle, m_steer, m_brake;
        public sbyte m_gear;
        public ushort[] m_brakesTemperature = new ushort[4];
        public byte[] m_tyresSurfaceTemperature = new byte[4], m_tyresInnerTemperature = new byte[4];
        public float[] m_tyresPressure = new float[4];
    }

    // packet 6
    public class PacketCarTelemetryData : F1Packet
    {
        public CarTelemetryData[] m_carTelemetryData = new CarTelemetryData[22];
    }

    public class CarStatusData
    {
        public float m_fuelInTank, m_ersStoreEnergy, m_ersDeployedThisLap;
        public byte m_actualTyreCompound, m_visualTyreCompound, m_tyresAgeLaps;
    }

    // packet 7
    public class PacketCarStatusData : F1Packet
    {
        public CarStatusData[] m_carStatusData = new CarStatusData[22];
    }

    public class FinalClassificationData
    {
        public byte m_position, m_numLaps, m_gridPosition, m_points, m_numPitStops, m_resultStatus, m_penaltiesTime, m_numPenalties;
        /// <summary>
        /// Milliseconds; LiveTelemetry divides the best lap time by 1000 but copies m_totalRaceTime
        /// unchanged.
        /// </summary>
        public uint m_bestLapTimeInMS;
        public double m_totalRaceTime;
    }

    // packet 8
    public class PacketFinalClassificationData : F1Packet
    {
        public byte m_numCars;
        /// <summary>
        /// All 22 records are decoded; LiveTelemetry.ApplyClassification ignores those at or past
        /// m_numCars.
        /// </summary>
        public FinalClassificationData[] m_classificationData = new FinalClassificationData[22];
    }

    // packet 10
    public class PacketCarDamageData : F1Packet
    {
        /// <summary>
        /// Indexed [car, wheel].
        /// </summary>
        public float[,] m_tyresWear = new float[22, 4];
    }

    public class LapHistoryData
    {
        public uint m_lapTimeInMS;
        public ushort m_sector1TimeInMS, m_sector2TimeInMS, m_sector3TimeInMS;
        public byte m_lapValidBitFlags;   // 0x01 lap valid
    }

    // packet 11: one car per packet
    public class PacketSessionHistoryData : F1Packet
    {
        public byte m_carIdx, m_numLaps, m_bestLapTimeLapNum;
        /// <summary>
        /// Only the first m_numLaps entries (at most 100) are created and the rest stay null, so
        /// readers must stay below m_numLaps.
        /// </summary>
        public LapHistoryData[] m_lapHistoryData = new LapHistoryData[100];
    }

    public static class F1PacketDecoder
    {
        /// <summary>
        /// Compared with the first two bytes of each datagram.
        /// </summary>
        public const ushort PacketFormat = 2022;
        /// <summary>
        /// The per-car records of packets 0, 2, 5, 6, 7 and 10 start right after these 24 bytes;
        /// packets 4, 8 and 11 have count bytes before their records.
        /// </summary>
        public const int HeaderSize = 24;
        // full size of each packet id 0..11 (9 = lobby info, not used)
        public static readonly int[] PacketSizes = { 1464, 632, 972, 40, 1257, 1102, 1347, 1058, 1015, 1191, 948, 1155 };

        // Returns the decoded packet, or null with the reason in error (too short, other format, unknown id).
        public static F1Packet? Decode(byte[] data, int length, out string error)
        {
            // Stays empty both on success and for packet id 9, which returns null without a
            // message, so a caller should log only a non-empty error.
            error = "";
            // Checked first so that the header reads below stay inside the received bytes.
            if (length < HeaderSize)
            {
                error = "UDP packet ignored: " + length + " bytes, shorter than the header";
                return null;
            }
            var r = new Reader(data, 0);
            // Header fields sit at fixed absolute offsets: format at 0, id at 5, session UID at 6,
            // session time at 14 and player car index at 22; the bytes between them are not read.
            var h = new PacketHeader { m_packetFormat = r.U16(0), m_packetId = r.U8(5), m_sessionUID = r.U64(6), m_sessionTime = r.F32(14), m_playerCarIndex = r.U8(22) };
            if (h.m_packetFormat != PacketFormat)
            {
                error = "UDP packet ignored: packet format " + h.m_packetFormat + " (expected " + PacketFormat + ")";
                return null;
            }
            if (h.m_packetId == 9) return null; // lobby info: not used, nothing to log
            if (h.m_packetId >= PacketSizes.Length)
            {
                error = "UDP packet ignored: unknown packet id " + h.m_packetId;
                return null;
            }
            // The minimum length per id makes every fixed offset a builder reads fall inside the
            // received bytes; for example, a motion packet (id 0) needs at least 1464 bytes.
            if (length < PacketSizes[h.m_packetId])
            {
                error = "UDP packet ignored: packet id " + h.m_packetId + " has " + length + " bytes, expected " + PacketSizes[h.m_packetId];
                return null;
            }
            // Ids 9 and 12 and above have already returned, so the default arm only receives id
            // 11.
            F1Packet p = h.m_packetId switch
            {
                0 => Motion(data),
                1 => Session(data),
                2 => Laps(data),
                3 => Event(data),
                4 => Participants(data),
                5 => Setups(data),
                6 => Telemetry(data),
                7 => Status(data),
                8 => Classification(data),
                10 => Damage(data),
                _ => History(data),
            };
            // Replaces the empty header the builder created with the one parsed above.
            p.m_header = h;
            return p;
        }

        private static PacketMotionData Motion(byte[] d)
        {
            var p = new PacketMotionData();
            for (int i = 0; i < 22; i++)
            {
                // Car i's 60-byte record: car 2, for example, starts at 24 + 120 = 144. Within it,
                // the three g-forces are at 36, 40 and 44 and yaw, pitch and roll at 48, 52 and
                // 56.
                var r = new Reader(d, HeaderSize + i * 60);
                p.m_carMotionData[i] = new CarMotionData
                {
                    m_worldPositionX = r.F32(0), m_worldPositionZ = r.F32(8),
                    m_gForceLateral = r.F32(36), m_gForceLongitudinal = r.F32(40), m_gForceVertical = r.F32(44),
                    m_yaw = r.F32(48), m_pitch = r.F32(52), m_roll = r.F32(56)
                };
            }
            // The player-only wheel block starts after the 22 records, at 24 + 22 * 60 = 1344.
            // Suspension position is at +0, suspension velocity at +16, wheel speed at +48 and
            // wheel slip at +64, four floats each.
            var x = new Reader(d, HeaderSize + 22 * 60);
            for (int k = 0; k < 4; k++)
            {
                p.m_suspensionPosition[k] = x.F32(k * 4);
                p.m_suspensionVelocity[k] = x.F32(16 + k * 4);
                p.m_wheelSpeed[k] = x.F32(48 + k * 4);
                p.m_wheelSlip[k] = x.F32(64 + k * 4);
            }
            return p;
        }

        private static PacketSessionData Session(byte[] d)
        {
            // Unlike the per-car builders, this Reader starts at 0, so every offset below is
            // absolute within the datagram.
            var r = new Reader(d, 0);
            var p = new PacketSessionData
            {
                m_weather = r.U8(24), m_trackTemperature = r.S8(25), m_airTemperature = r.S8(26), m_totalLaps = r.U8(27),
                m_trackLength = r.U16(28), m_sessionType = r.U8(30), m_trackId = r.S8(31), m_formula = r.U8(32),
                m_sessionTimeLeft = r.U16(33), m_networkGame = r.U8(149), m_numWeatherForecastSamples = r.U8(150),
                m_aiDifficulty = r.U8(600), m_seasonLinkIdentifier = r.U32(601), m_weekendLinkIdentifier = r.U32(605),
                m_sessionLinkIdentifier = r.U32(609), m_sessionLength = r.U8(631)
            };
            for (int i = 0; i < 56; i++)
            {
                // Forecast sample i is an 8-byte record at 151 + 8i, so the 56 samples cover bytes
                // 151 to 598; bytes 4 and 6 of each record are not read.
                var w = new Reader(d, 151 + i * 8);
                p.m_weatherForecastSamples[i] = new WeatherForecastSample
                {
                    m_sessionType = w.U8(0), m_timeOffset = w.U8(1), m_weather = w.U8(2),
                    m_trackTemperature = w.S8(3), m_airTemperature = w.S8(5), m_rainPercentage = w.U8(7)
                };
            }
            return p;
        }

        private static PacketLapData Laps(byte[] d)
        {
            var p = new PacketLapData();
            for (int i = 0; i < 22; i++)
            {
                // 43 bytes per car, so car 1 begins at 67; record bytes 20 to 23, 31 to 33 and 37
                // onward are skipped.
                var r = new Reader(d, HeaderSize + i * 43);
                p.m_lapData[i] = new LapData
                {
                    m_lastLapTimeInMS = r.U32(0), m_currentLapTimeInMS = r.U32(4), m_sector1TimeInMS = r.U16(8), m_sector2TimeInMS = r.U16(10),
                    m_lapDistance = r.F32(12), m_totalDistance = r.F32(16), m_carPosition = r.U8(24), m_currentLapNum = r.U8(25),
                    m_pitStatus = r.U8(26), m_numPitStops = r.U8(27), m_sector = r.U8(28), m_currentLapInvalid = r.U8(29),
                    m_penalties = r.U8(30), m_gridPosition = r.U8(34), m_driverStatus = r.U8(35), m_resultStatus = r.U8(36)
                };
            }
            return p;
        }

        private static PacketEventData Event(byte[] d)
        {
            // The detail fields follow the four-byte code, so the offsets below are relative to
            // byte 28.
            var r = new Reader(d, HeaderSize + 4);
            var p = new PacketEventData { m_eventStringCode = Encoding.ASCII.GetString(d, HeaderSize, 4) };
            // Codes without a case here, such as SSTA or LGOT, carry no details that are read.
            switch (p.m_eventStringCode)
            {
                case "FTLP": p.vehicleIdx = r.U8(0); p.lapTime = r.F32(1); break;
                case "RTMT": case "TMPT": case "RCWN": case "DTSV": case "SGSV": p.vehicleIdx = r.U8(0); break;
                case "PENA":
                    p.penaltyType = r.U8(0); p.infringementType = r.U8(1); p.vehicleIdx = r.U8(2); p.otherVehicleIdx = r.U8(3);
                    p.time = r.U8(4); p.lapNum = r.U8(5); p.placesGained = r.U8(6); break;
                case "SPTP":
                    // The byte at detail offset 6, between the two SPTP flags, is not read.
                    p.vehicleIdx = r.U8(0); p.speed = r.F32(1); p.isOverallFastestInSession = r.U8(5);
                    p.fastestVehicleIdxInSession = r.U8(7); p.fastestSpeedInSession = r.F32(8); break;
                case "STLG": p.numLights = r.U8(0); break;
                case "BUTN": p.buttonStatus = r.U32(0); break;
            }
            return p;
        }

        private static PacketParticipantsData Participants(byte[] d)
        {
            // The active-car count is the byte right after the header, so the 56-byte participant
            // records start at 25.
            var p = new PacketParticipantsData { m_numActiveCars = d[HeaderSize] };
            for (int i = 0; i < 22; i++)
            {
                int o = HeaderSize + 1 + i * 56;
                var r = new Reader(d, o);
                // Length of the name up to its first zero byte within the 48-byte field.
                // Array.IndexOf returns -1 when there is no zero byte, which makes n negative, and
                // then all 48 bytes are used. A zero as the first byte gives n = 0 and an empty
                // name.
                int n = Array.IndexOf(d, (byte)0, o + 7, 48) - (o + 7);
                p.m_participants[i] = new ParticipantData
                {
                    m_driverId = r.U8(1), m_teamId = r.U8(3), m_raceNumber = r.U8(5),
                    m_name = Encoding.UTF8.GetString(d, o + 7, n < 0 ? 48 : n)
                };
            }
            return p;
        }

        private static PacketCarSetupData Setups(byte[] d)
        {
            var p = new PacketCarSetupData();
            for (int i = 0; i < 22; i++)
            {
                // 49 bytes per car; the fuel-load float at 45 ends the record at byte 48.
                var r = new Reader(d, HeaderSize + i * 49);
                p.m_carSetups[i] = new CarSetupData
                {
                    m_frontWing = r.U8(0), m_rearWing = r.U8(1), m_onThrottle = r.U8(2), m_offThrottle = r.U8(3),
                    m_frontCamber = r.F32(4), m_rearCamber = r.F32(8), m_frontToe = r.F32(12), m_rearToe = r.F32(16),
                    m_frontSuspension = r.U8(20), m_rearSuspension = r.U8(21), m_frontAntiRollBar = r.U8(22), m_rearAntiRollBar = r.U8(23),
                    m_frontSuspensionHeight = r.U8(24), m_rearSuspensionHeight = r.U8(25), m_brakePressure = r.U8(26), m_brakeBias = r.U8(27),
                    m_rearLeftTyrePressure = r.F32(28), m_rearRightTyrePressure = r.F32(32), m_frontLeftTyrePressure = r.F32(36), m_frontRightTyrePressure = r.F32(40),
                    m_ballast = r.U8(44), m_fuelLoad = r.F32(45)
                };
            }
            return p;
        }

        private static PacketCarTelemetryData Telemetry(byte[] d)
        {
            var p = new PacketCarTelemetryData();
            for (int i = 0; i < 22; i++)
            {
                // 60 bytes per car: speed at 0; throttle, steer and brake floats at 2, 6 and 10;
                // gear at 15; RPM at 16; engine temperature at 38.
                var r = new Reader(d, HeaderSize + i * 60);
                var t = new CarTelemetryData
                {
                    m_speed = r.U16(0), m_throttle = r.F32(2), m_steer = r.F32(6), m_brake = r.F32(10), m_gear = r.S8(15),
                    m_engineRPM = r.U16(16), m_engineTemperature = r.U16(38)
                };
                // Four wheels per array: brake temperatures as 16-bit values at 22 to 29, surface
                // and inner tyre temperatures one byte each at 30 to 33 and 34 to 37, and
                // pressures as floats at 40 to 55.
                for (int k = 0; k < 4; k++)
                {
                    t.m_brakesTemperature[k] = r.U16(22 + k * 2);
                    t.m_tyresSurfaceTemperature[k] = r.U8(30 + k);
                    t.m_tyresInnerTemperature[k] = r.U8(34 + k);
                    t.m_tyresPressure[k] = r.F32(40 + k * 4);
                }
                p.m_carTelemetryData[i] = t;
            }
            return p;
        }

        private static PacketCarStatusData Status(byte[] d)
        {
            var p = new PacketCarStatusData();
            for (int i = 0; i < 22; i++)
            {
                // 47 bytes per car; only the fuel, the tyre compounds and age, and the two ERS
                // values are taken.
                var r = new Reader(d, HeaderSize + i * 47);
                p.m_carStatusData[i] = new CarStatusData
                {
                    m_fuelInTank = r.F32(5), m_actualTyreCompound = r.U8(25), m_visualTyreCompound = r.U8(26), m_tyresAgeLaps = r.U8(27),
                    m_ersStoreEnergy = r.F32(29), m_ersDeployedThisLap = r.F32(42)
                };
            }
            return p;
        }

        private static PacketFinalClassificationData Classification(byte[] d)
        {
            // The classified-car count is the byte after the header, and the 45-byte records begin
            // at 25.
            var p = new PacketFinalClassificationData { m_numCars = d[HeaderSize] };
            for (int i = 0; i < 22; i++)
            {
                var r = new Reader(d, HeaderSize + 1 + i * 45);
                p.m_classificationData[i] = new FinalClassificationData
                {
                    m_position = r.U8(0), m_numLaps = r.U8(1), m_gridPosition = r.U8(2), m_points = r.U8(3), m_numPitStops = r.U8(4), m_resultStatus = r.U8(5),
                    m_bestLapTimeInMS = r.U32(6), m_totalRaceTime = r.F64(10), m_penaltiesTime = r.U8(18), m_numPenalties = r.U8(19)
                };
            }
            return p;
        }

        private static PacketCarDamageData Damage(byte[] d)
        {
            var p = new PacketCarDamageData();
            for (int i = 0; i < 22; i++)
            {
                // 42 bytes per car; the four tyre-wear floats fill the first 16 bytes and the rest
                // is not read.
                var r = new Reader(d, HeaderSize + i * 42);
                for (int k = 0; k < 4; k++) p.m_tyresWear[i, k] = r.F32(k * 4);
            }
            return p;
        }

        private static PacketSessionHistoryData History(byte[] d)
        {
            // The car index is at 24, the lap count at 25 and the best-lap lap number at 27; the
            // lap records start at 31.
            var p = new PacketSessionHistoryData { m_carIdx = d[HeaderSize], m_numLaps = d[HeaderSize + 1], m_bestLapTimeLapNum = d[HeaderSize + 3] };
            // The i < 100 bound keeps the index inside m_lapHistoryData even if m_numLaps exceeds
            // it.
            for (int i = 0; i < p.m_numLaps && i < 100; i++)   // the laps after m_numLaps are empty
            {
                // 11 bytes per lap, so lap 1 is at 31 and lap 2 at 42.
                var r = new Reader(d, HeaderSize + 7 + i * 11);
                p.m_lapHistoryData[i] = new LapHistoryData
                {
                    m_lapTimeInMS = r.U32(0), m_sector1TimeInMS = r.U16(4), m_sector2TimeInMS = r.U16(6), m_sector3TimeInMS = r.U16(8), m_lapValidBitFlags = r.U8(10)
                };
            }
            return p;
        }

        // little-endian reads at offsets relative to the start of a struct
        private readonly struct Reader
        {
            /// <summary>
            /// The whole datagram; the struct only records where its current record starts.
            /// </summary>
            private readonly byte[] d;
            /// <summary>
            /// Base offset added to every index: Reader(d, 24 + 2 * 60).U16(16) reads bytes 160 and
            /// 161.
            /// </summary>
            private readonly int o;
            public Reader(byte[] data, int offset) { d = data; o = offset; }
            public byte U8(int i) => d[o + i];
            /// <summary>
            /// Reinterprets the byte as two's complement, so 0xFF becomes -1.
            /// </summary>
            public sbyte S8(int i) => (sbyte)d[o + i];
            /// <summary>
            /// The span runs to the end of the array, so a read past the end throws
            /// ArgumentOutOfRangeException instead of returning partial data.
            /// </summary>
            public ushort U16(int i) => BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(o + i));
            public uint U32(int i) => BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(o + i));
            public ulong U64(int i) => BinaryPrimitives.ReadUInt64LittleEndian(d.AsSpan(o + i));
            public float F32(int i) => BinaryPrimitives.ReadSingleLittleEndian(d.AsSpan(o + i));
            public double F64(int i) => BinaryPrimitives.ReadDoubleLittleEndian(d.AsSpan(o + i));
        }
    }
}
