using System;

namespace TeamTelemetry_F1_2022.Classes
{
    /// <summary>
    /// Gap column (column 7) of the timing views: gap to the leader, or interval to the car ahead.
    /// </summary>
    public static class TimingGap
    {
        // Car at race position pos (live.m_Platz). A car out of the race (result status 4 and up)
        // shows its status text. Race: time behind the reference car when it crossed the line at
        // the same lap count, or the laps it is down. Other sessions: best lap against the
        // reference car's best lap. delta formats a signed time difference.
        public static string Text(LiveTelemetry live, int pos, bool interval, string[] statusNames, Func<double, string> delta)
        {
            int car = live.m_Platz[pos];
            if (live.m_resultStatus[car] >= 4 && live.m_resultStatus[car] < statusNames.Length) return statusNames[live.m_resultStatus[car]];
            int reference = pos == 1 ? -1 : live.m_Platz[interval ? pos - 1 : 1];
            if (reference < 0) return "";
            if (!live.IsRace())
                return live.temp_bestLap[car] > 0 && live.temp_bestLap[reference] > 0 ? delta(live.temp_bestLap[car] - live.temp_bestLap[reference]) : "";
            int laps = live.data_lap[car];
            if (laps == 0 || live.data_lap[reference] < laps) return "";
            double time = 0, refTime = 0;
            for (int i = 1; i <= laps; i++)
            {
                time += live.data_lapTime[car, i];
                refTime += live.data_lapTime[reference, i];
            }
            double refAtLaps = refTime;
            int lapsDown = 0;
            for (int i = laps + 1; i <= live.data_lap[reference] && i < LiveTelemetry.MaxLaps; i++)
            {
                refTime += live.data_lapTime[reference, i];
                if (refTime > time) break;
                lapsDown++;
            }
            if (lapsDown > 0) return "+" + lapsDown + (lapsDown == 1 ? " Lap" : " Laps");
            return delta(time - refAtLaps);
        }
    }
}
