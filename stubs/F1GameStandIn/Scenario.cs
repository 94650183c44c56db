// Stand-in for the F1 22 game (not the game): the scenario a session is computed from.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace F1GameStandIn
{
    public class Scenario
    {
        public int TrackId, TrackLength = 4318, SessionType = 10, Formula, Weather, AiDifficulty = 90, SessionLength = 3, SessionDuration = 3600;
        public int TrackTemperature = 30, AirTemperature = 22, PlayerCarIndex, Rate = 20;
        public ulong SessionUID = 1;
        public uint SeasonLinkIdentifier, WeekendLinkIdentifier, SessionLinkIdentifier;
        public double Sector1End = 0.33, Sector2End = 0.67, SpeedTrap = 0.1;   // fractions of the lap
        public List<ForecastSample> WeatherForecast = new List<ForecastSample>();
        public List<CarScenario> Cars = new List<CarScenario>();
        public List<ButtonPress> Buttons = new List<ButtonPress>();

        public static Scenario Load(string path) => Parse(File.ReadAllText(path));

        public static Scenario Parse(string json) =>
            JsonSerializer.Deserialize<Scenario>(json, new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true })!;
    }

    public class ForecastSample
    {
        public int SessionType, TimeOffset, Weather, TrackTemperature, AirTemperature, RainPercentage;
    }

    public class CarScenario
    {
        public string Name = "";
        public int Team, Grid, Tyre = 17;   // Tyre: visual compound
        public double StartFuel = 10, FuelPerLap = 1.5, TyreWearPerLap = 2, ErsPerLap = 3000000, Reaction = 0.25;   // Reaction: seconds standing after lights out
        public Setup Setup = new Setup();
        public List<LapScenario> Laps = new List<LapScenario>();
    }

    public class LapScenario
    {
        public double S1, S2, S3, TopSpeed;
        public bool Invalid;
        public double Time => S1 + S2 + S3;
    }

    public class Setup
    {
        public int FrontWing, RearWing, OnThrottle, OffThrottle, FrontSuspension, RearSuspension, FrontAntiRollBar, RearAntiRollBar;
        public int FrontSuspensionHeight, RearSuspensionHeight, BrakePressure, BrakeBias, Ballast;
        public double FrontCamber, RearCamber, FrontToe, RearToe, FrontLeftTyrePressure, FrontRightTyrePressure, RearLeftTyrePressure, RearRightTyrePressure, FuelLoad;
    }

    public class ButtonPress
    {
        public double Time;
        public uint Status;
    }
}
