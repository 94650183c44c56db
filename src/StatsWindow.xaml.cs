using System.ComponentModel;
using System.Windows;

namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// Lap list of one driver (MainWindow.windowStats), filled by TabWindow.UpdateStats.
    /// </summary>
    public partial class StatsWindow : Window
    {
        public StatsWindow()
        {
            InitializeComponent();
        }

        // The window is static and reused: closing only hides it and stops the lap refresh
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
            MainWindow.pStats = false;
        }
    }
}
