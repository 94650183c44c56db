using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TeamTelemetry_F1_2022
{
    public partial class Preferences : System.Windows.Window
    {
        // Records the player's laps (MainWindow.RecordSample) while checked.
        private void PChk_Measurement_Checked(object sender, RoutedEventArgs e)
        {
            MainWindow.pMeasurement = true;
        }

        private void PChk_Measurement_Unchecked(object sender, RoutedEventArgs e)
        {
            MainWindow.pMeasurement = false;
            // Keeps the lap recorded so far instead of leaving its file open.
            MainWindow.MeasurementLapFinished();
            ShowMeasurementDiskUsage();
        }

        private void lb_Measurement_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) => OpenFolder(MainWindow.pathMeasString);

        /// <summary>
        /// Shows the measurement folder and the size of the recordings in it.
        /// </summary>
        private void ShowMeasurementDiskUsage()
        {
            tb_measurementLocation.Content = MainWindow.pathMeasString;
            long bytes = 0;
            if (Directory.Exists(MainWindow.pathMeasString))
            {
                bytes = new DirectoryInfo(MainWindow.pathMeasString).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
            }
            tb_measurementDiskUsage.Content = "Disk usage: " + (bytes / 1048576d).ToString("0.0") + " MB";
        }
    }
}
