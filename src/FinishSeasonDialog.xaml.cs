using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using TeamTelemetry_F1_2022;

namespace F1_2022_24_SharedCode
{
    /// <summary>
    /// Names the season selected in the career view (TabWindow.sessionIdSelected). The name is
    /// appended as "seasonId;name" to CareerSeasonIDTable.csv, which getSeasonIdTable reads into
    /// the season combo.
    /// </summary>
    public partial class FinishSeasonDialog : Window
    {
        public FinishSeasonDialog()
        {
            InitializeComponent();
        }

        // MenuItem_SaveSeason sets the season and then activates the dialog
        private void Window_Activated(object sender, EventArgs e)
        {
            lb_seasonId.Content = "Season ID: " + TabWindow.sessionIdSelected;
        }

        private void btn_saveSeason_Click(object sender, RoutedEventArgs e)
        {
            string name = tb_seasonName.Text.Trim();
            if (TabWindow.sessionIdSelected == "" || name == "")
            {
                return;
            }
            try
            {
                File.AppendAllText(MainWindow.telemetryCareerSeasonIDTable, TabWindow.sessionIdSelected + ";" + name + Environment.NewLine);
                MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": Season " + TabWindow.sessionIdSelected + " saved as " + name);
                tb_seasonName.Text = "";
                Hide();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Can't write file \n" + MainWindow.telemetryCareerSeasonIDTable + "\n" + ex.Message);
            }
        }

        // The dialog is a static instance of TabWindow: hide it instead of closing
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
