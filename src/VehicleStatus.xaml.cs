using System.ComponentModel;
using System.Windows;

namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// Setup of the player car and the setup comment (MainWindow.windowVehicleStatus).
    /// </summary>
    public partial class VehicleStatus : Window
    {
        public VehicleStatus()
        {
            InitializeComponent();
        }

        // Called by the live-view timer while the window is shown
        public void UpdateSetup()
        {
            int p = MainWindow.m_playerCarIndex;
            lb_setupValues.Text =
                "Front Wing Aero: " + MainWindow.frontWing[p] + "\n" +
                "Rear Wing Aero: " + MainWindow.rearWing[p] + "\n" +
                "Differential On Throttle: " + MainWindow.onThrottle[p] + " %\n" +
                "Differential Off Throttle: " + MainWindow.offThrottle[p] + " %\n" +
                "Front Camber: " + MainWindow.frontCamber[p].ToString("0.00") + "\n" +
                "Rear Camber: " + MainWindow.rearCamber[p].ToString("0.00") + "\n" +
                "Front Toe: " + MainWindow.frontToe[p].ToString("0.00") + "\n" +
                "Rear Toe: " + MainWindow.rearToe[p].ToString("0.00") + "\n" +
                "Front Suspension: " + MainWindow.frontSuspension[p] + "\n" +
                "Rear Suspension: " + MainWindow.rearSuspension[p] + "\n" +
                "Front Anti-Roll Bar: " + MainWindow.frontAntiRollBar[p] + "\n" +
                "Rear Anti-Roll Bar: " + MainWindow.rearAntiRollBar[p] + "\n" +
                "Front Ride Height: " + MainWindow.frontSuspensionHeight[p] + "\n" +
                "Rear Ride Height: " + MainWindow.rearSuspensionHeight[p] + "\n" +
                "Brake Pressure: " + MainWindow.brakePressure[p] + " %\n" +
                "Front Brake Bias: " + MainWindow.brakeBias[p] + " %\n" +
                "Tyre Pressure FL / FR: " + MainWindow.frontLeftTyrePressure[p].ToString("0.0") + " / " + MainWindow.frontRightTyrePressure[p].ToString("0.0") + " psi\n" +
                "Tyre Pressure RL / RR: " + MainWindow.rearLeftTyrePressure[p].ToString("0.0") + " / " + MainWindow.rearRightTyrePressure[p].ToString("0.0") + " psi\n" +
                "Ballast: " + MainWindow.ballast[p] + "\n" +
                "Fuel Load: " + MainWindow.fuelLoad[p].ToString("0.0") + " kg";
        }

        // The window is static and reused: closing only hides it
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
