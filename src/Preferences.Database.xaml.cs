/*
 * Lets the user switch the local database on or off and choose a new or existing database file
 * through save and open dialogs; both dialogs end in SelectDatabase, which stores the path and
 * loads the file through MainWindow.Datenbank_Laden.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using TeamTelemetry_F1_2022.Classes;

namespace TeamTelemetry_F1_2022
{
    // Local database (Career table) of the career view and the race preparation
    public partial class Preferences
    {
        private void PChk_Database_Checked(object sender, RoutedEventArgs e)
        {
            MainWindow.pDatabase = true;
        }

        private void PChk_Database_Unchecked(object sender, RoutedEventArgs e)
        {
            MainWindow.pDatabase = false;
        }

        private void Button_Click_NewDatabase(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "SQLite database (*.db)|*.db|*.*|*.*";
            dialog.FileName = CareerDatabase.DefaultFileName;
            // ShowDialog returns a nullable bool, so "== true" treats a cancelled or closed dialog
            // as no choice.
            if (dialog.ShowDialog() == true)
            {
                SelectDatabase(dialog.FileName);
            }
        }

        private void Button_Click_LoadDatabase(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "SQLite database (*.db)|*.db|*.*|*.*";
            if (dialog.ShowDialog() == true)
            {
                SelectDatabase(dialog.FileName);
            }
        }

        // Opens (and creates, if new) the chosen file as the local database
        private void SelectDatabase(string file)
        {
            // The path is stored before loading, so it stays set to the chosen file even when
            // loading throws. Only the location label keeps the old text then.
            MainWindow.pathDatabase = file;
            try
            {
                MainWindow.Datenbank_Laden();
                tb_databaseLocation.Content = MainWindow.pathDatabase;
                MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": Local database " + file + " selected.");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Can't open local database " + file + "\n" + ex.Message);
            }
        }
    }
}
