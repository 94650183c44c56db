/*
 * Tests TimingGap.Text, which builds the gap column text from LiveTelemetry. Race sets up three
 * active cars with given lap times. The tests check race gaps to the leader and intervals to the
 * car ahead, both worked from summed lap times. They also check laps-down text, the status text
 * for a retired car, and best-lap comparison outside races.
 */
using System.Globalization;
using TeamTelemetry_F1_2022.Classes;
using Xunit;

namespace TeamTelemetry_F1_2022.Tests
{
    // Gap column of the timing views (MainWindow.TimingRows)
    public class TimingGapTests
    {
        /// <summary>
        /// The index is the result status code, so 2 is "Active" and 7 is "Retired".
        /// </summary>
        private static readonly string[] status = { "Invalid", "Inactive", "Active", "Finished", "DNF", "Disqualified", "Not classified", "Retired" };
        /// <summary>
        /// This forces a sign and three decimals in invariant culture, for example "+1.500".
        /// </summary>
        private static string Delta(double d) => d.ToString("+0.000;-0.000", CultureInfo.InvariantCulture);

        // positions 1..3 = cars 5, 2, 9; each car's laps 1..n with the given lap times
        private static LiveTelemetry Race(byte sessionType, params double[][] laps)
        {
            var live = new LiveTelemetry { m_sessionType = sessionType };
            int[] cars = { 5, 2, 9 };
            for (int pos = 1; pos <= 3; pos++)
            {
                int car = cars[pos - 1];
                live.m_Platz[pos] = car;
                live.m_resultStatus[car] = 2;
                live.data_lap[car] = laps[pos - 1].Length;
                // Lap times are stored from lap index 1, matching data_lap as the lap count.
                for (int i = 0; i < laps[pos - 1].Length; i++) live.data_lapTime[car, i + 1] = laps[pos - 1][i];
            }
            return live;
        }

        private static string Gap(LiveTelemetry live, int pos, bool interval) => TimingGap.Text(live, pos, interval, status, Delta);

        [Fact]
        public void RaceGapIsToTheLeaderAndIntervalToTheCarAhead()
        {
            // Totals are 180, 181.5 and 183 s, which give gaps of 1.5 and 3.0 and an interval of
            // 183 - 181.5 = 1.5. The leader's cell is empty.
            var live = Race(10, new[] { 90.0, 90.0 }, new[] { 91.0, 90.5 }, new[] { 92.0, 91.0 });
            Assert.Equal("", Gap(live, 1, false));
            Assert.Equal("+1.500", Gap(live, 2, false));
            Assert.Equal("+3.000", Gap(live, 3, false));
            Assert.Equal("+1.500", Gap(live, 3, true));
        }

        [Fact]
        public void LappedCarsShowTheLapsDownAndRetiredCarsTheirStatus()
        {
            var live = Race(12, new[] { 60.0, 60.0, 60.0, 60.0 }, new[] { 100.0, 100.0 }, new[] { 190.0 });
            Assert.Equal("+1 Lap", Gap(live, 2, false));      // 200 s: leader at 240 s after lap 4, at 180 s after lap 3
            Assert.Equal("+2 Laps", Gap(live, 3, false));     // 190 s: leader at 180 s after lap 3
            // With status 7 the table text "Retired" replaces the gap, even in interval mode.
            live.m_resultStatus[2] = 7;
            Assert.Equal("Retired", Gap(live, 2, true));
        }

        [Fact]
        public void OutsideRacesTheBestLapsAreCompared()
        {
            // In session type 5 the gap is 80.4 - 80.1 = 0.3 from temp_bestLap, and the lap totals
            // are ignored.
            var live = Race(5, new[] { 80.0 }, new[] { 70.0 }, new[] { 99.0 });
            live.temp_bestLap[5] = 80.1;
            live.temp_bestLap[2] = 80.4;
            Assert.Equal("+0.300", Gap(live, 2, false));
            Assert.Equal("", Gap(live, 3, true));             // no best lap yet
        }
    }
}
