using System.ComponentModel;
using System.Windows;

namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// Timing tower in its own window (MainWindow.windowRaceTimingTable); the live-view timer
    /// redraws LstNamesTemp when MainWindow.triggerRaceTable is set.
    /// </summary>
    public partial class RaceTimingTable : Window
    {
        public RaceTimingTable()
        {
            InitializeComponent();
        }

        // The window is static and reused: closing only hides it
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
