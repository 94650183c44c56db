using System;
using System.Windows;
using System.Windows.Threading;

namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        // Every crash that reaches the dispatcher is counted in TeamTelemetry.ini (TT_Crashes), which the survey sends
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            TeamTelemetry_F1_2022.MainWindow.TT_Crashes++;
            TeamTelemetry_F1_2022.MainWindow.SimpleDebugTextIgnore(DateTime.Now.ToString() + ": Crash: " + e.Exception.ToString());
            Console.WriteLine(e.Exception.ToString());
            if (TeamTelemetry_F1_2022.MainWindow.telemetryIni != "")
            {
                TeamTelemetry_F1_2022.MainWindow.WriteIniFile();
            }
            e.Handled = true;
        }
    }
}
