namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// One row of the career history list (LstCareerHistory), filled by CareerDatabaseLoad from
    /// the local Career table.
    /// </summary>
    public class CareerHistory
    {
        public long Id { get; set; } // Date column of the row, used to delete it
        public string Date { get; set; } = "";
        public long SeasonId { get; set; }
        public long WeekEndId { get; set; }
        public long SessionId { get; set; }
        public string SessionType { get; set; } = "";
        public string SessionEra { get; set; } = "";
        public string Track { get; set; } = "";
        public int Pos { get; set; }
        public string DriverGridPos { get; set; } = "";
        public string Car { get; set; } = "";
        public string DriverBestLapTime { get; set; } = "";
        public int DriverNumPenalty { get; set; }
        public int DriverPenaltyTime { get; set; }
        public int DriverNumPitStops { get; set; }
        public int DriverPoints { get; set; }
        public string DriverStatus { get; set; } = "";
        public double TyreWearSoft { get; set; }
        public double TyreWearMedium { get; set; }
        public double TyreWearHard { get; set; }
        public string NetworkGame { get; set; } = "";
        public int DriverOvertakes { get; set; }
        public int DriverLaps { get; set; }
        public double DriverFuel { get; set; }
    }
}
