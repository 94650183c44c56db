using System;
using System.IO;
using TeamTelemetry_F1_2022.Classes;

namespace TeamTelemetry_F1_2022
{
    public partial class MainWindow : System.Windows.Window
    {
        // Lap file of the player's current lap, open while samples are recorded.
        public static MeasurementFile? measurementFile;

        /// <summary>
        /// Appends playerSample to the current lap file in pathMeasString. The first sample of a
        /// lap creates the file, named by date, time and track. Samples before the car has
        /// crossed the line (negative lap distance) belong to no lap and are left out.
        /// </summary>
        public static void RecordSample()
        {
            if (!pMeasurement || playerSample.lapDistance < 0) return;
            try
            {
                if (measurementFile == null)
                {
                    string fileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + mTrack[m_trackId] + ".csv";
                    measurementFile = new MeasurementFile(Path.Combine(pathMeasString, fileName));
                    SimpleDebugText("Measurement started: " + fileName);
                }
                measurementFile.Append(playerSample);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Measurement: " + ex.Message);
                measurementFile?.Dispose();
                measurementFile = null;
            }
        }

        /// <summary>
        /// Closes the lap file and replaces it with its GZip copy (name + ".gz"), which
        /// TabWindow.LoadMeasurement reads back through TabWindow.Decompress.
        /// </summary>
        public static void MeasurementLapFinished()
        {
            if (measurementFile == null) return;
            MeasurementFile lapFile = measurementFile;
            measurementFile = null;
            try
            {
                string gzPath = lapFile.CloseAndCompress();
                SimpleDebugText("Measurement saved: " + gzPath + " (" + lapFile.Count + " samples)");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Measurement: " + ex.Message);
            }
        }
    }
}
