using System.ComponentModel;
using System.Windows;

namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// The setup comment of the player car (MainWindow.windowVehicleStatus).
    /// </summary>
    public partial class VehicleStatus : Window
    {
        public VehicleStatus()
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
