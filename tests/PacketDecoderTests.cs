/*
 * Builds F1 22 UDP packets byte by byte with BinaryPrimitives and checks that
 * F1PacketDecoder.Decode returns the class that matches each packet id, with every field read from
 * its expected offset. Packets that are too short or use another format come back as null with an
 * error text. Each offset is a sum of the payload start, entry index times entry size, and field
 * offset, so a change to a struct layout breaks the matching test. The last test runs a whole
 * simulated race through the decoder and LiveTelemetry.Apply and compares the live state with the
 * scenario file.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Text;
using TeamTelemetry_F1_2022.Classes;
using Xunit;

namespace TeamTelemetry_F1_2022.Tests
{
    // F1 22 packets laid out byte by byte per the UDP specification (format 2022, little endian, packed)
    public class PacketDecoderTests
    {
        /// <summary>
        /// Returns a zeroed buffer of the given size with the header filled in: format 2022 at byte
        /// 0, packet id at 5, session UID at 6, session time at 14 and player car index at 22. The
        /// payload starts at byte 24.
        /// </summary>
        private static byte[] Packet(byte id, int size)
        {
            var d = new byte[size];
            U16(d, 0, 2022);
            d[5] = id;
            BinaryPrimitives.WriteUInt64LittleEndian(d.AsSpan(6), 987654321UL);
            F32(d, 14, 12.5f);
            d[22] = 1;   // player car index
            return d;
        }
        private static void U16(byte[] d, int o, int v) => BinaryPrimitives.WriteUInt16LittleEndian(d.AsSpan(o), (ushort)v);
        private static void U32(byte[] d, int o, uint v) => BinaryPrimitives.WriteUInt32LittleEndian(d.AsSpan(o), v);
        private static void F32(byte[] d, int o, float v) => BinaryPrimitives.WriteSingleLittleEndian(d.AsSpan(o), v);
        /// <summary>
        /// Decodes the whole buffer, requires an empty error text and a result of exactly type T,
        /// and returns it so the test can check its fields.
        /// </summary>
        private static T Decode<T>(byte[] d) where T : F1Packet
        {
            var p = F1PacketDecoder.Decode(d, d.Length, out string error);
            Assert.Equal("", error);
            return Assert.IsType<T>(p);
        }

        [Fact]
        public void ShortOrForeignPacketsAreIgnoredWithAReason()
        {
            // A lap data packet is 972 bytes, so claiming one byte less is refused, and the error
            // names that length.
            var lap = Packet(2, 972);
            Assert.Null(F1PacketDecoder.Decode(lap, 971, out string error));
            Assert.Contains("971", error);
            // Twenty bytes do not even reach the player car index that Packet writes at byte 22.
            Assert.Null(F1PacketDecoder.Decode(lap, 20, out error));
            Assert.NotEqual("", error);
            // The buffer and length are unchanged but the format is 2021, so the packet is refused
            // and the error names the format.
            U16(lap, 0, 2021);
            Assert.Null(F1PacketDecoder.Decode(lap, lap.Length, out error));
            Assert.Contains("2021", error);
        }

        [Fact]
        public void SessionWithHeaderAndWeatherForecast()
        {
            var d = Packet(1, 632);
            // Byte 25 is a signed track temperature, here -3 stored as 253. Bytes 26 to 34 hold
            // air temperature, total laps, a 16-bit track length, session type, track id, formula
            // and a 16-bit time left.
            d[25] = unchecked((byte)-3); d[26] = 21; d[27] = 3; U16(d, 28, 4318); d[30] = 10; d[31] = 17; d[32] = 2; U16(d, 33, 1500);
            d[149] = 1; d[150] = 2;
            // Forecast samples are 8 bytes each starting at byte 151, so sample 1 starts at 159;
            // its bytes 4 and 6 are left zero.
            d[151 + 8] = 11; d[152 + 8] = 15; d[153 + 8] = 3; d[154 + 8] = 28; d[156 + 8] = 19; d[158 + 8] = 70;
            // Byte 631 is the last byte of the 632-byte packet and holds the session length, so a
            // misread tail shows up here.
            d[600] = 95; U32(d, 601, 11); U32(d, 605, 22); U32(d, 609, 33); d[631] = 7;
            var s = Decode<PacketSessionData>(d);
            Assert.Equal(987654321UL, s.m_header.m_sessionUID);
            Assert.Equal(12.5f, s.m_header.m_sessionTime);
            Assert.Equal(1, s.m_header.m_playerCarIndex);
            Assert.Equal((-3, 21, 3, 4318, 10, 17, 2, 1500), ((int)s.m_trackTemperature, (int)s.m_airTemperature, (int)s.m_totalLaps, (int)s.m_trackLength, (int)s.m_sessionType, (int)s.m_trackId, (int)s.m_formula, (int)s.m_sessionTimeLeft));
            var w = s.m_weatherForecastSamples[1];
            Assert.Equal((11, 15, 3, 28, 19, 70), ((int)w.m_sessionType, (int)w.m_timeOffset, (int)w.m_weather, (int)w.m_trackTemperature, (int)w.m_airTemperature, (int)w.m_rainPercentage));
            Assert.Equal((1, 2, 95, 11u, 22u, 33u, 7), ((int)s.m_networkGame, (int)s.m_numWeatherForecastSamples, (int)s.m_aiDifficulty, s.m_seasonLinkIdentifier, s.m_weekendLinkIdentifier, s.m_sessionLinkIdentifier, (int)s.m_sessionLength));
        }

        [Fact]
        public void LapDataOfACar()
        {
            var d = Packet(2, 972);
            // Lap entries are 43 bytes each starting at byte 24, so car 3 starts at 24 + 129 =
            // 153.
            int o = 24 + 3 * 43;   // car 3
            // The entry holds two 32-bit times, two 16-bit sector times, then lap and total
            // distance as floats; its bytes 20 to 23 stay zero.
            U32(d, o, 65432); U32(d, o + 4, 12345); U16(d, o + 8, 20111); U16(d, o + 10, 22222); F32(d, o + 12, 1234.5f); F32(d, o + 16, 9876.5f);
            d[o + 24] = 4; d[o + 25] = 3; d[o + 26] = 1; d[o + 27] = 2; d[o + 28] = 2; d[o + 29] = 1; d[o + 30] = 5; d[o + 34] = 7; d[o + 35] = 4; d[o + 36] = 3;
            var l = Decode<PacketLapData>(d).m_lapData[3];
            Assert.Equal((65432u, 12345u, 20111, 22222, 1234.5f, 9876.5f), (l.m_lastLapTimeInMS, l.m_currentLapTimeInMS, (int)l.m_sector1TimeInMS, (int)l.m_sector2TimeInMS, l.m_lapDistance, l.m_totalDistance));
            Assert.Equal((4, 3, 1, 2, 2, 1, 5, 7, 4, 3), ((int)l.m_carPosition, (int)l.m_currentLapNum, (int)l.m_pitStatus, (int)l.m_numPitStops, (int)l.m_sector, (int)l.m_currentLapInvalid, (int)l.m_penalties, (int)l.m_gridPosition, (int)l.m_driverStatus, (int)l.m_resultStatus));
        }

        [Fact]
        public void EventsSpeedTrapPenaltyFastestLapButtons()
        {
            // An event packet carries a four-letter ASCII code at byte 24, followed from byte 28
            // by details whose layout depends on the code.
            byte[] Ev(string code) { var d = Packet(3, 40); Encoding.ASCII.GetBytes(code).CopyTo(d, 24); return d; }
            // Speed trap layout: vehicle at 28, speed at 29, overall-fastest flag at 33, byte 34
            // skipped, fastest vehicle at 35 and fastest speed at 36.
            var sp = Ev("SPTP"); sp[28] = 2; F32(sp, 29, 321.5f); sp[33] = 1; sp[35] = 2; F32(sp, 36, 321.5f);
            var e = Decode<PacketEventData>(sp);
            Assert.Equal(("SPTP", 2, 321.5f, 1, 2, 321.5f), (e.m_eventStringCode, (int)e.vehicleIdx, e.speed, (int)e.isOverallFastestInSession, (int)e.fastestVehicleIdxInSession, e.fastestSpeedInSession));
            // A penalty is seven single bytes from 28, in the order of the tuple checked below.
            var pe = Ev("PENA"); pe[28] = 4; pe[29] = 7; pe[30] = 5; pe[31] = 6; pe[32] = 5; pe[33] = 2; pe[34] = 1;
            e = Decode<PacketEventData>(pe);
            Assert.Equal((4, 7, 5, 6, 5, 2, 1), ((int)e.penaltyType, (int)e.infringementType, (int)e.vehicleIdx, (int)e.otherVehicleIdx, (int)e.time, (int)e.lapNum, (int)e.placesGained));
            var ft = Ev("FTLP"); ft[28] = 9; F32(ft, 29, 64.75f);
            e = Decode<PacketEventData>(ft);
            Assert.Equal((9, 64.75f), ((int)e.vehicleIdx, e.lapTime));
            // A button event holds one 32-bit mask at byte 28, which comes back unchanged.
            var bt = Ev("BUTN"); U32(bt, 28, 0x00104000);
            Assert.Equal(0x00104000u, Decode<PacketEventData>(bt).buttonStatus);
        }

        [Fact]
        public void ParticipantsNamesAndTeams()
        {
            var d = Packet(4, 1257);
            // Byte 24 is the active car count. Entries of 56 bytes start at 25, so car 2 starts at
            // 137.
            d[24] = 20;
            int o = 25 + 2 * 56;
            // Driver id sits at +1, team id at +3 and race number at +5, and the name starts at
            // +7.
            d[o] = 1; d[o + 1] = 9; d[o + 3] = 2; d[o + 5] = 33;
            // The name is UTF-8, so each accented letter takes two bytes and must decode back
            // whole. The zero bytes after the name end it.
            Encoding.UTF8.GetBytes("Sérgio Pérez").CopyTo(d, o + 7);
            var p = Decode<PacketParticipantsData>(d);
            Assert.Equal(20, p.m_numActiveCars);
            Assert.Equal(("Sérgio Pérez", 9, 2, 33), (p.m_participants[2].m_name, (int)p.m_participants[2].m_driverId, (int)p.m_participants[2].m_teamId, (int)p.m_participants[2].m_raceNumber));
            // Car 3's entry is all zeros, so its name decodes as empty.
            Assert.Equal("", p.m_participants[3].m_name);
        }

        [Fact]
        public void CarSetupOfACar()
        {
            var d = Packet(5, 1102);
            // Twenty-two entries of 49 bytes starting at 24 end at byte 1102, the packet size, so
            // car 21 checks that the last field reaches the final byte.
            int o = 24 + 21 * 49;   // last car: the packet's end
            d[o] = 30; d[o + 1] = 31; d[o + 2] = 60; d[o + 3] = 55; F32(d, o + 4, -2.5f); F32(d, o + 8, -1f); F32(d, o + 12, 0.05f); F32(d, o + 16, 0.2f);
            for (int k = 0; k < 8; k++) d[o + 20 + k] = (byte)(k + 1);
            // Tyre pressures are stored rear left, rear right, front left, front right. Ballast is
            // a byte at +44, and fuel load is a float at +45 that fills the entry's last four
            // bytes.
            F32(d, o + 28, 21.1f); F32(d, o + 32, 21.2f); F32(d, o + 36, 23.3f); F32(d, o + 40, 23.4f); d[o + 44] = 6; F32(d, o + 45, 12.5f);
            var s = Decode<PacketCarSetupData>(d).m_carSetups[21];
            Assert.Equal((30, 31, 60, 55, -2.5f, -1f, 0.05f, 0.2f), ((int)s.m_frontWing, (int)s.m_rearWing, (int)s.m_onThrottle, (int)s.m_offThrottle, s.m_frontCamber, s.m_rearCamber, s.m_frontToe, s.m_rearToe));
            Assert.Equal((1, 2, 3, 4, 5, 6, 7, 8), ((int)s.m_frontSuspension, (int)s.m_rearSuspension, (int)s.m_frontAntiRollBar, (int)s.m_rearAntiRollBar, (int)s.m_frontSuspensionHeight, (int)s.m_rearSuspensionHeight, (int)s.m_brakePressure, (int)s.m_brakeBias));
            Assert.Equal((21.1f, 21.2f, 23.3f, 23.4f, 6, 12.5f), (s.m_rearLeftTyrePressure, s.m_rearRightTyrePressure, s.m_frontLeftTyrePressure, s.m_frontRightTyrePressure, (int)s.m_ballast, s.m_fuelLoad));
        }

        [Fact]
        public void TelemetryStatusDamageOfACar()
        {
            var t = Packet(6, 1347);
            // Telemetry entries are 60 bytes, so car 1 starts at byte 84.
            int o = 24 + 60;   // car 1
            // Gear is signed, so -1 is written as 255 at +15; byte +14 is left zero.
            U16(t, o, 301); F32(t, o + 2, 1f); F32(t, o + 6, -0.25f); F32(t, o + 10, 0.5f); t[o + 15] = unchecked((byte)-1); U16(t, o + 16, 11500);
            // Brake temperatures are 16-bit values from +22. Surface temperatures are bytes from
            // +30 and inner temperatures bytes from +34, so inner index 3 is +37. Tyre pressures
            // are floats from +40, so index 3 is +52.
            U16(t, o + 22, 500); t[o + 30] = 90; t[o + 37] = 101; U16(t, o + 38, 108); F32(t, o + 52, 23.5f);
            var c = Decode<PacketCarTelemetryData>(t).m_carTelemetryData[1];
            Assert.Equal((301, 1f, -0.25f, 0.5f, -1, 11500, 108), ((int)c.m_speed, c.m_throttle, c.m_steer, c.m_brake, (int)c.m_gear, (int)c.m_engineRPM, (int)c.m_engineTemperature));
            Assert.Equal((500, 90, 101, 23.5f), ((int)c.m_brakesTemperature[0], (int)c.m_tyresSurfaceTemperature[0], (int)c.m_tyresInnerTemperature[3], c.m_tyresPressure[3]));

            var s = Packet(7, 1058);
            // Car status entries are 47 bytes, so car 1 starts at byte 71.
            o = 24 + 47;
            F32(s, o + 5, 42.5f); s[o + 25] = 18; s[o + 26] = 17; s[o + 27] = 6; F32(s, o + 29, 3.5e6f); F32(s, o + 42, 1.25e6f);
            var st = Decode<PacketCarStatusData>(s).m_carStatusData[1];
            Assert.Equal((42.5f, 18, 17, 6, 3.5e6f, 1.25e6f), (st.m_fuelInTank, (int)st.m_actualTyreCompound, (int)st.m_visualTyreCompound, (int)st.m_tyresAgeLaps, st.m_ersStoreEnergy, st.m_ersDeployedThisLap));

            var d = Packet(10, 948);
            // Damage entries are 42 bytes and begin with four tyre wear floats, so car 1's wear
            // sits at bytes 66 and 78 and is read back as [car, wheel].
            F32(d, 24 + 42, 10.5f); F32(d, 24 + 42 + 12, 13.5f);
            var dm = Decode<PacketCarDamageData>(d);
            Assert.Equal((10.5f, 13.5f), (dm.m_tyresWear[1, 0], dm.m_tyresWear[1, 3]));
        }

        [Fact]
        public void FinalClassificationHistoryMotion()
        {
            var f = Packet(8, 1015);
            // The car count sits at byte 24, followed by 45-byte classification entries from 25,
            // so car 1 starts at 70.
            f[24] = 20;
            int o = 25 + 45;
            f[o] = 2; f[o + 1] = 50; f[o + 2] = 4; f[o + 3] = 18; f[o + 4] = 1; f[o + 5] = 3; U32(f, o + 6, 65123);
            // Total race time is a 64-bit double at +10, followed by penalty time and penalty
            // count as bytes.
            BinaryPrimitives.WriteDoubleLittleEndian(f.AsSpan(o + 10), 4321.125); f[o + 18] = 5; f[o + 19] = 1;
            var fc = Decode<PacketFinalClassificationData>(f);
            var c = fc.m_classificationData[1];
            Assert.Equal((20, 2, 50, 4, 18, 1, 3, 65123u, 4321.125, 5, 1), ((int)fc.m_numCars, (int)c.m_position, (int)c.m_numLaps, (int)c.m_gridPosition, (int)c.m_points, (int)c.m_numPitStops, (int)c.m_resultStatus, c.m_bestLapTimeInMS, c.m_totalRaceTime, (int)c.m_penaltiesTime, (int)c.m_numPenalties));

            var h = Packet(11, 1155);
            // Car index sits at 24, lap count at 25 and the lap number of the best lap at 27; byte
            // 26 stays zero. Lap entries are 11 bytes starting at 31, so lap 2 starts at 42.
            h[24] = 5; h[25] = 3; h[27] = 2;
            o = 31 + 11;   // lap 2
            U32(h, o, 64500); U16(h, o + 4, 20100); U16(h, o + 6, 22200); U16(h, o + 8, 22200); h[o + 10] = 0x0F;
            var hs = Decode<PacketSessionHistoryData>(h);
            var l = hs.m_lapHistoryData[1];
            Assert.Equal((5, 3, 2, 64500u, 20100, 22200, 22200, 0x0F), ((int)hs.m_carIdx, (int)hs.m_numLaps, (int)hs.m_bestLapTimeLapNum, l.m_lapTimeInMS, (int)l.m_sector1TimeInMS, (int)l.m_sector2TimeInMS, (int)l.m_sector3TimeInMS, (int)l.m_lapValidBitFlags));

            var m = Packet(0, 1464);
            // Car 0's motion entry starts at byte 24: X at +0, Z at +8, lateral and longitudinal
            // g-force at +36 and +40, and roll at +56.
            F32(m, 24, 100f); F32(m, 32, -50f); F32(m, 24 + 36, 3.5f); F32(m, 24 + 40, -4f); F32(m, 24 + 56, 0.1f);
            // After 22 car entries of 60 bytes come arrays of four floats, one per wheel.
            // Suspension position starts at +0, velocity at +16, wheel speed index 3 sits at +60
            // and wheel slip starts at +64.
            int x = 24 + 22 * 60;
            F32(m, x + 12, 25f); F32(m, x + 16, -0.5f); F32(m, x + 60, 88f); F32(m, x + 64, 0.03f);
            var mp = Decode<PacketMotionData>(m);
            Assert.Equal((100f, -50f, 3.5f, -4f, 0.1f), (mp.m_carMotionData[0].m_worldPositionX, mp.m_carMotionData[0].m_worldPositionZ, mp.m_carMotionData[0].m_gForceLateral, mp.m_carMotionData[0].m_gForceLongitudinal, mp.m_carMotionData[0].m_roll));
            Assert.Equal((25f, -0.5f, 88f, 0.03f), (mp.m_suspensionPosition[3], mp.m_suspensionVelocity[0], mp.m_wheelSpeed[3], mp.m_wheelSlip[0]));
        }

        // The game stand-in's sample race, decoded and applied as the receiver does, fills the live state with the scenario's values
        [Fact]
        public void StandInSampleRaceFillsTheLiveState()
        {
            // The scenario file is read from the test's output folder, and its values are the
            // expected results for the checks below.
            var sc = F1GameStandIn.Scenario.Load(Path.Combine(AppContext.BaseDirectory, "sample_race.json"));
            // Rename gives car 2 a new name and returns null for every other car, which leaves
            // those names unchanged.
            var live = new LiveTelemetry { Rename = car => car == 2 ? "Renamed Driver" : null };
            int laps = 0, ended = 0;
            double driven = 0;
            // The callbacks count completed laps and ended sessions and add up the driven metres,
            // so the totals can be checked after the run.
            live.LapCompleted = car => laps++;
            live.SessionEnded = () => ended++;
            live.Driven = m => driven += m;
            double throttle = 0;   // the recorded sample holds throttle in %
            live.Sample = () => throttle = Math.Max(throttle, live.playerSample.throttle);
            foreach (var (time, packet) in new F1GameStandIn.GameSimulation(sc).Run())
            {
                var decoded = F1PacketDecoder.Decode(packet, packet.Length, out string error);
                // A null result fails the test and shows the decoder's error text.
                Assert.True(decoded != null, error);
                live.Apply(decoded!);
            }

            Assert.Equal((sc.TrackId, sc.SessionType, sc.SessionLinkIdentifier, true, sc.WeatherForecast[2].RainPercentage), ((int)live.m_trackId, (int)live.m_sessionType, live.m_sessionLinkIdentifier, live.weatherAvailable, (int)live.m_weatherForecastSample[2].m_rainPercentage));
            // The rival list shows the scenario's names, with car 2's name replaced through
            // Rename.
            Assert.Equal(new[] { sc.Cars[0].Name, sc.Cars[1].Name, "Renamed Driver" }, live.RivalNameItems.Select(r => r.Name));
            Assert.Equal(("VER", 28, -2.75f), (live.driverAbr[1], (int)live.frontWing[0], live.frontCamber[0]));
            // Three cars with three laps each give nine completed laps, plus one session end and a
            // peak throttle of 100.
            Assert.Equal((9, 1, 100), (laps, ended, throttle));
            // The driven metres must add up to three track lengths, compared after rounding to
            // whole metres.
            Assert.Equal(3 * sc.TrackLength, driven, 0);
            // The start reaction must match the first car's scenario value to one decimal place.
            Assert.Equal(sc.Cars[0].Reaction, live.m_startReaction, 1);
            for (int c = 0; c < 3; c++)
            {
                var car = sc.Cars[c];
                for (int k = 1; k <= 3; k++)
                {
                    var lap = car.Laps[k - 1];
                    // Lap arrays are indexed [car, lap] with lap numbers starting at 1, and sector
                    // 3 is rounded to three decimals before the comparison.
                    Assert.Equal((lap.S1, lap.S2, lap.S3, lap.Invalid ? 1 : 0), (live.data_s1[c, k], live.data_s2[c, k], Math.Round(live.data_s3[c, k], 3), live.data_invalid[c, k]));
                    Assert.Equal(lap.Time, live.data_lapTime[c, k], 3);
                }
                // the invalid lap sets no best
                Assert.Equal(car.Laps.Where(l => !l.Invalid).Min(l => l.Time), live.temp_bestLap[c], 3);
                // m_car_topSpeedF1 keeps the float top speed, and m_car_topSpeed keeps its rounded
                // value.
                Assert.Equal(car.Laps.Max(l => l.TopSpeed), live.m_car_topSpeedF1[c], 3);
                Assert.Equal(Math.Round(car.Laps.Max(l => l.TopSpeed)), live.m_car_topSpeed[c]);
                // best-lap trace: one slot per metre over the whole lap, ending at the lap time
                Assert.InRange(live.m_s_zaehlerBestLapTime[c], sc.TrackLength - 5, sc.TrackLength + 1);
                // The last filled slot holds the best lap time, compared after rounding to whole
                // seconds.
                Assert.Equal(live.temp_bestLap[c], live.m_s_lapBestTime[c, live.m_s_zaehlerBestLapTime[c] - 1], 0);
            }
            // The fastest lap of 64.72 belongs to car 1, which is stored as both the best-lap
            // driver and the fastest car.
            Assert.Equal((64.72, 1, 1), (live.temp_FastestLapTime, live.m_bestLap_DriverID, live.m_fastestLapCar));
            Assert.Equal((17.155, 0), (live.temp_verybestS1R, live.m_bestS1_DriverID));   // car 2's 17.05 came on its invalid lap
            // Car 0 ran three laps on mediums, with average wear that rounds to 2.4.
            Assert.Equal((3, 2.4), (live.data_tyreWearMediumLaps[0], Math.Round(live.data_tyreWearMediumAvrg[0], 1)));
            // In the final classification car 1 is first with 25 points and car 0 third with 15,
            // and m_Platz also puts car 1 first.
            Assert.Equal((1, 25, 3, 15, 1), ((int)live.m_finalPosition[1], (int)live.m_finalPoints[1], (int)live.m_finalPosition[0], (int)live.m_finalPoints[0], live.m_Platz[1]));
            // Car 1's total race time must equal the sum of its scenario lap times to three
            // decimals.
            Assert.Equal(sc.Cars[1].Laps.Sum(l => l.Time), live.m_finalTotalRaceTime[1], 3);
        }
    }
}
