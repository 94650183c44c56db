// Stand-in for the F1 22 game (not the game): computes a session from a scenario, frame by frame,
// and yields the UDP packets the game would send, each with its time in seconds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace F1GameStandIn
{
    public class CarState
    {
        public int LapsDone, LapNum, Sector, Position;
        public double LapDist, TotalDist, CurLapTime, Speed, Progress;   // Progress in laps
        public uint LastLapMs, S1Ms, S2Ms;
        public bool Finished, Invalid;
    }

    public class GameSimulation
    {
        private static readonly int[] points = { 25, 18, 15, 12, 10, 8, 6, 4, 2, 1 };
        private readonly Scenario s;
        private readonly int n;
        private readonly double L;
        private readonly double[][] lapStart;   // per car: start time of each lap, last entry = finish
        private readonly bool race;
        private double tStart;

        public GameSimulation(Scenario scenario)
        {
            s = scenario;
            n = Math.Min(s.Cars.Count, 22);
            L = s.TrackLength;
            race = s.SessionType >= 10 && s.SessionType <= 12;
            lapStart = new double[n][];
            for (int c = 0; c < n; c++)
            {
                var laps = s.Cars[c].Laps;
                lapStart[c] = new double[laps.Count + 1];
                for (int k = 0; k < laps.Count; k++) lapStart[c][k + 1] = lapStart[c][k] + laps[k].Time;
            }
        }

        private static uint Ms(double seconds) => (uint)Math.Round(seconds * 1000);

        public CarState State(int c, double t)
        {
            var laps = s.Cars[c].Laps;
            var st = new CarState { LapNum = 1 };
            if (t < 0 || laps.Count == 0) return st;
            int k = 0;
            while (k < laps.Count && lapStart[c][k + 1] <= t) k++;
            st.LapsDone = k;
            if (k > 0) st.LastLapMs = Ms(laps[k - 1].Time);
            if (k == laps.Count)
            {
                st.Finished = true; st.LapNum = k; st.Sector = 2; st.LapDist = L; st.TotalDist = L * k; st.Progress = k;
                return st;
            }
            LapScenario lap = laps[k];
            double tl = t - lapStart[c][k], a, b, from;
            st.LapNum = k + 1;
            st.CurLapTime = tl;
            st.Invalid = lap.Invalid;
            if (tl < lap.S1) { st.Sector = 0; a = tl / lap.S1; from = 0; b = s.Sector1End; }
            else if (tl < lap.S1 + lap.S2) { st.Sector = 1; a = (tl - lap.S1) / lap.S2; from = s.Sector1End; b = s.Sector2End - s.Sector1End; }
            else { st.Sector = 2; a = (tl - lap.S1 - lap.S2) / lap.S3; from = s.Sector2End; b = 1 - s.Sector2End; }
            if (st.Sector >= 1) st.S1Ms = Ms(lap.S1);
            if (st.Sector >= 2) st.S2Ms = Ms(lap.S2);
            st.LapDist = (from + a * b) * L;
            st.TotalDist = k * L + st.LapDist;
            st.Progress = k + st.LapDist / L;
            double sectorTime = st.Sector == 0 ? lap.S1 : st.Sector == 1 ? lap.S2 : lap.S3;
            double avg = b * L / sectorTime * 3.6;
            // Speed is synthetic rather than the game's physics: the sector's average speed in
            // km/h (sector length over sector time) swings 12% up and down five times per lap. It
            // is capped just below the lap's top speed, which only the frame that crosses the
            // speed trap reaches.
            st.Speed = Math.Min(avg * (1 + 0.12 * Math.Sin(2 * Math.PI * 5 * st.LapDist / L)), lap.TopSpeed - 1);
            if (race && k == 0 && tl < s.Cars[c].Reaction) st.Speed = 0;
            return st;
        }

        public IEnumerable<(double Time, byte[] Packet)> Run()
        {
            tStart = race ? -6 : 0;
            double tEnd = (n > 0 ? Enumerable.Range(0, n).Max(c => lapStart[c].Last()) : 0) + 2;
            int rate = Math.Max(s.Rate, 2);
            double dt = 1.0 / rate;
            var prev = Enumerable.Range(0, n).Select(c => State(c, tStart - dt)).ToArray();
            double fastest = 0;
            bool chequered = false;
            uint frame = 0;
            yield return (tStart, Event(tStart, frame, "SSTA", w => { }));
            for (; tStart + frame * dt <= tEnd; frame++)
            {
                double t = tStart + frame * dt;
                var cur = Enumerable.Range(0, n).Select(c => State(c, t)).ToArray();
                Rank(cur);
                var events = new List<byte[]>();
                if (race)
                {
                    // five start lights one second apart, lights out at 0
                    for (int lights = 1; lights <= 5; lights++)
                        if (Math.Abs(t - (lights - 6)) < dt / 2) events.Add(Event(t, frame, "STLG", w => w.U8(0, lights)));
                    if (Math.Abs(t) < dt / 2) events.Add(Event(t, frame, "LGOT", w => { }));
                }
                for (int c = 0; c < n; c++)
                {
                    var laps = s.Cars[c].Laps;
                    double trap = s.SpeedTrap * L;
                    if (!cur[c].Finished && prev[c].LapNum == cur[c].LapNum && prev[c].LapDist < trap && cur[c].LapDist >= trap && t >= 0)
                    {
                        LapScenario lap = laps[cur[c].LapsDone];
                        cur[c].Speed = lap.TopSpeed;
                        events.Add(Event(t, frame, "SPTP", w => { w.U8(0, c); w.F32(1, lap.TopSpeed); }));
                    }
                    if (cur[c].LapsDone > prev[c].LapsDone)
                    {
                        LapScenario done = laps[cur[c].LapsDone - 1];
                        if (!done.Invalid && (fastest == 0 || done.Time < fastest))
                        {
                            fastest = done.Time;
                            events.Add(Event(t, frame, "FTLP", w => { w.U8(0, c); w.F32(1, done.Time); }));
                        }
                    }
                }
                if (race && !chequered && cur.Any(x => x.Finished)) { chequered = true; events.Add(Event(t, frame, "CHQF", w => { })); }
                foreach (var bp in s.Buttons.Where(b => b.Time > t - dt && b.Time <= t)) events.Add(Event(t, frame, "BUTN", w => w.U32(0, bp.Status)));
                foreach (var e in events) yield return (t, e);

                yield return (t, Motion(t, frame, cur, prev, dt));
                yield return (t, LapData(t, frame, cur));
                yield return (t, Telemetry(t, frame, cur));
                yield return (t, Status(t, frame, cur));
                if (frame % (rate / 2) == 0)
                {
                    yield return (t, Session(t, frame));
                    yield return (t, Setups(t, frame));
                    yield return (t, Damage(t, frame, cur));
                }
                if (frame % (rate * 5) == 0) yield return (t, Participants(t, frame));
                if (n > 0) yield return (t, History(t, frame, (int)(frame % n), cur));
                prev = cur;
            }
            var end = Enumerable.Range(0, n).Select(c => State(c, tEnd)).ToArray();
            Rank(end);
            if (race && n > 0) { int winner = Array.FindIndex(end, x => x.Position == 1); yield return (tEnd, Event(tEnd, frame, "RCWN", w => w.U8(0, winner))); }
            yield return (tEnd, Final(tEnd, frame, end));
            yield return (tEnd, Event(tEnd, frame, "SEND", w => { }));
        }

        // race: finished cars by finish time, then by distance; other sessions: by best lap; ties by grid
        private void Rank(CarState[] cur)
        {
            var order = Enumerable.Range(0, n).OrderBy(c => race ? (cur[c].Finished ? lapStart[c].Last() - 1e6 : -cur[c].TotalDist) : BestLap(c, cur[c].LapsDone) is double b && b > 0 ? b : 1e9)
                .ThenBy(c => s.Cars[c].Grid).ToList();
            for (int p = 0; p < order.Count; p++) cur[order[p]].Position = p + 1;
        }

        private double BestLap(int c, int lapsDone)
        {
            var valid = s.Cars[c].Laps.Take(lapsDone).Where(l => !l.Invalid).Select(l => l.Time).ToList();
            return valid.Count > 0 ? valid.Min() : 0;
        }

        private PacketWriter Header(byte id, double t, uint frame) => new PacketWriter(id, s.SessionUID, (float)(t - tStart), frame, (byte)s.PlayerCarIndex);

        private byte[] Event(double t, uint frame, string code, Action<PacketWriter> details)
        {
            var w = Header(3, t, frame);
            w.Text(24, code, 5);
            details(w.At(28));
            return w.Data;
        }

        private byte[] Motion(double t, uint frame, CarState[] cur, CarState[] prev, double dt)
        {
            var w = Header(0, t, frame);
            double R = L / (2 * Math.PI);
            for (int c = 0; c < n; c++)
            {
                double th = 2 * Math.PI * cur[c].LapDist / L, v = cur[c].Speed / 3.6;
                w.At(24 + c * 60);
                // Cars move on a circle around the origin whose circumference is the track length,
                // at height zero, not along the track's real shape as in the game.
                w.F32(0, R * Math.Cos(th)); w.F32(8, R * Math.Sin(th));
                w.F32(36, v * v / R / 9.81);
                w.F32(40, (cur[c].Speed - prev[c].Speed) / 3.6 / dt / 9.81);
                w.F32(44, 1);
                w.F32(48, th + Math.PI / 2);
            }
            if (s.PlayerCarIndex < n)
            {
                var p = cur[s.PlayerCarIndex];
                w.At(24 + 22 * 60);
                for (int k = 0; k < 4; k++)
                {
                    w.F32(k * 4, 20 + p.Speed / 30);            // suspension position
                    w.F32(48 + k * 4, p.Speed / 3.6);            // wheel speed
                    w.F32(64 + k * 4, p.Speed > 0 ? 0.02 : 0);   // wheel slip
                }
            }
            return w.Data;
        }

        private byte[] LapData(double t, uint frame, CarState[] cur)
        {
            var w = Header(2, t, frame);
            for (int c = 0; c < n; c++)
            {
                var st = cur[c];
                w.At(24 + c * 43);
                w.U32(0, st.LastLapMs); w.U32(4, Ms(st.CurLapTime)); w.U16(8, (int)st.S1Ms); w.U16(10, (int)st.S2Ms);
                w.F32(12, st.LapDist); w.F32(16, st.TotalDist);
                w.U8(24, st.Position); w.U8(25, st.LapNum); w.U8(28, st.Sector); w.U8(29, st.Invalid ? 1 : 0);
                w.U8(34, s.Cars[c].Grid); w.U8(35, st.Finished ? 0 : 4); w.U8(36, st.Finished ? 3 : 2);
            }
            return w.Data;
        }

        private byte[] Telemetry(double t, uint frame, CarState[] cur)
        {
            var w = Header(6, t, frame);
            for (int c = 0; c < n; c++)
            {
                var st = cur[c];
                double x = 2 * Math.PI * 5 * st.LapDist / L, slope = Math.Cos(x), v = st.Speed;
                double throttle = v <= 0 ? 0 : slope >= -0.2 ? 1 : 0, brake = v > 0 && slope < -0.6 ? -slope : 0, steer = 0.4 * Math.Sin(2 * Math.PI * 7 * st.LapDist / L);
                var setup = s.Cars[c].Setup;
                w.At(24 + c * 60);
                w.U16(0, (int)Math.Round(v)); w.F32(2, throttle); w.F32(6, steer); w.F32(10, brake);
                // Gear and revs come from speed alone, unlike the game. There is one gear per 42
                // km/h up to eighth, and revs ramp from 6000 to just under 11500 within each 42
                // km/h band, or sit at 4000 at standstill.
                w.U8(15, v <= 0 ? 0 : Math.Clamp(1 + (int)(v / 42), 1, 8)); w.U16(16, v <= 0 ? 4000 : 6000 + (int)(v % 42 / 42 * 5500));
                for (int k = 0; k < 4; k++)
                {
                    // Brake temperature follows only the brake input, and tyre temperatures are
                    // near-fixed values per wheel, not modelled.
                    w.U16(22 + k * 2, (int)(400 + 500 * brake));
                    w.U8(30 + k, (int)(85 + 10 * Math.Abs(steer)) + k);
                    w.U8(34 + k, 95 + k);
                }
                w.U16(38, 105);
                double[] pressures = { setup.RearLeftTyrePressure, setup.RearRightTyrePressure, setup.FrontLeftTyrePressure, setup.FrontRightTyrePressure };
                for (int k = 0; k < 4; k++) w.F32(40 + k * 4, pressures[k] + (v > 0 ? 1.5 : 0));
            }
            return w.Data;
        }

        private byte[] Status(double t, uint frame, CarState[] cur)
        {
            var w = Header(7, t, frame);
            for (int c = 0; c < n; c++)
            {
                var car = s.Cars[c];
                double lapFrac = cur[c].Progress - cur[c].LapsDone;
                w.At(24 + c * 47);
                // Only fuel, tyre compound and ERS are written into each car's status; every other
                // status field stays zero.
                w.F32(5, car.StartFuel - car.FuelPerLap * cur[c].Progress);
                w.U8(26, car.Tyre);
                w.F32(42, car.ErsPerLap * lapFrac);
            }
            return w.Data;
        }

        private byte[] Damage(double t, uint frame, CarState[] cur)
        {
            var w = Header(10, t, frame);
            double[] factor = { 0.9, 0.95, 1.05, 1.1 };   // RL, RR, FL, FR
            for (int c = 0; c < n; c++)
            {
                w.At(24 + c * 42);
                // Only tyre wear is written. It grows linearly with laps and is split per wheel by
                // fixed factors; the other damage fields stay zero.
                for (int k = 0; k < 4; k++) w.F32(k * 4, s.Cars[c].TyreWearPerLap * cur[c].Progress * factor[k]);
            }
            return w.Data;
        }

        private byte[] Session(double t, uint frame)
        {
            var w = Header(1, t, frame);
            w.U8(24, s.Weather); w.U8(25, s.TrackTemperature); w.U8(26, s.AirTemperature);
            w.U8(27, n > 0 ? s.Cars.Max(c => c.Laps.Count) : 0); w.U16(28, s.TrackLength); w.U8(30, s.SessionType); w.U8(31, s.TrackId); w.U8(32, s.Formula);
            w.U16(33, Math.Max(0, s.SessionDuration - (int)Math.Max(0, t)));
            int nf = Math.Min(s.WeatherForecast.Count, 56);
            w.U8(150, nf);
            for (int i = 0; i < nf; i++)
            {
                var f = s.WeatherForecast[i];
                w.At(151 + i * 8);
                w.U8(0, f.SessionType); w.U8(1, f.TimeOffset); w.U8(2, f.Weather); w.U8(3, f.TrackTemperature); w.U8(5, f.AirTemperature); w.U8(7, f.RainPercentage);
            }
            w.At(0);
            w.U8(600, s.AiDifficulty); w.U32(601, s.SeasonLinkIdentifier); w.U32(605, s.WeekendLinkIdentifier); w.U32(609, s.SessionLinkIdentifier);
            w.U8(631, s.SessionLength);
            return w.Data;
        }

        private byte[] Participants(double t, uint frame)
        {
            var w = Header(4, t, frame);
            w.U8(24, n);
            for (int c = 0; c < n; c++)
            {
                var car = s.Cars[c];
                w.At(25 + c * 56);
                // Only team and name are filled for each participant; every other participant
                // field stays zero.
                w.U8(3, car.Team);
                w.Text(7, car.Name, 48);
            }
            return w.Data;
        }

        private byte[] Setups(double t, uint frame)
        {
            var w = Header(5, t, frame);
            for (int c = 0; c < n; c++)
            {
                var u = s.Cars[c].Setup;
                w.At(24 + c * 49);
                w.U8(0, u.FrontWing); w.U8(1, u.RearWing); w.U8(2, u.OnThrottle); w.U8(3, u.OffThrottle);
                w.F32(4, u.FrontCamber); w.F32(8, u.RearCamber); w.F32(12, u.FrontToe); w.F32(16, u.RearToe);
                w.U8(20, u.FrontSuspension); w.U8(21, u.RearSuspension); w.U8(22, u.FrontAntiRollBar); w.U8(23, u.RearAntiRollBar);
                w.U8(24, u.FrontSuspensionHeight); w.U8(25, u.RearSuspensionHeight); w.U8(26, u.BrakePressure); w.U8(27, u.BrakeBias);
                w.F32(28, u.RearLeftTyrePressure); w.F32(32, u.RearRightTyrePressure); w.F32(36, u.FrontLeftTyrePressure); w.F32(40, u.FrontRightTyrePressure);
                w.U8(44, u.Ballast); w.F32(45, u.FuelLoad);
            }
            return w.Data;
        }

        private byte[] History(double t, uint frame, int c, CarState[] cur)
        {
            var w = Header(11, t, frame);
            var laps = s.Cars[c].Laps;
            int done = Math.Min(cur[c].LapsDone, 100);
            double best = BestLap(c, done);
            w.U8(24, c); w.U8(25, Math.Min(cur[c].Finished ? done : done + 1, 100));
            w.U8(27, best > 0 ? laps.FindIndex(l => !l.Invalid && l.Time == best) + 1 : 0);
            for (int k = 0; k < done; k++)
            {
                var l = laps[k];
                w.At(31 + k * 11);
                w.U32(0, Ms(l.Time)); w.U16(4, (int)Ms(l.S1)); w.U16(6, (int)Ms(l.S2)); w.U16(8, (int)Ms(l.S3)); w.U8(10, l.Invalid ? 0x0E : 0x0F);
            }
            return w.Data;
        }

        private byte[] Final(double t, uint frame, CarState[] end)
        {
            var w = Header(8, t, frame);
            w.U8(24, n);
            for (int c = 0; c < n; c++)
            {
                var car = s.Cars[c];
                int pos = end[c].Position;
                w.At(25 + c * 45);
                w.U8(0, pos); w.U8(1, end[c].LapsDone); w.U8(2, car.Grid); w.U8(3, race && pos <= 10 ? points[pos - 1] : 0);
                w.U8(5, end[c].Finished ? 3 : 2); w.U32(6, Ms(BestLap(c, end[c].LapsDone))); w.F64(10, race ? lapStart[c][end[c].LapsDone] : 0);
            }
            return w.Data;
        }
    }
}
