using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MySqlConnector;
using TeamTelemetry_F1_2022.Classes;

namespace TeamTelemetry_F1_2022
{
    // Preferences: team server (sign-in, ID, server fields, friends, uploads) and multiplayer names by session ID
    public partial class Preferences
    {
        #region Team server
        //1 signed in, 2 timeout, else no connection or wrong key
        public int checkUserPW(int ttId, string ttKey)
        {
            int ret = new TeamServer(MainWindow.connString).CheckUserPW(ttId, ttKey);
            MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": Sign-in ID " + ttId + " at " + MainWindow.TThost + ": " + ret);
            return ret;
        }

        private static void RebuildConnString()
        {
            MainWindow.connString = "Server=" + MainWindow.TThost + ";Database=" + MainWindow.database + ";port=" + MainWindow.port + ";User Id=" + MainWindow.username + ";password=" + MainWindow.mysql_password + ";SslMode=Required";
        }

        private void Button_Click_CreateID(object sender, RoutedEventArgs e)
        {
            string key = TeamServer.NewKey();
            int id = new TeamServer(MainWindow.connString).CreateUser(key);
            if (id <= 0)
            {
                MessageBox.Show("No connection to TeamTelemetry Services (" + MainWindow.TThost + "). No ID created.", "TeamTelemetry");
                return;
            }
            MainWindow.ttId = id;
            MainWindow.ttKey = key;
            MainWindow.WriteIniFile();
            lb_yourID.Content = id.ToString();
            MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": New ID created: " + id);
            MainWindow.userIds = MainWindow.GetUserList();
            MainWindow.checkUserStatus();
        }

        //Friends picked from the server's users (not yourself), kept as comma-separated IDs
        private void Button_Click_Friends(object sender, RoutedEventArgs e)
        {
            MainWindow.userIds = MainWindow.GetUserList();
            HashSet<string> current = new HashSet<string>(MainWindow.friendIds.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
            ListBox list = new ListBox { SelectionMode = SelectionMode.Multiple, Height = 300 };
            foreach (int id in MainWindow.userIds.Where(x => x != MainWindow.ttId))
            {
                ListBoxItem item = new ListBoxItem { Content = id.ToString(), IsSelected = current.Contains(id.ToString()) };
                list.Items.Add(item);
            }
            Button ok = new Button { Content = "OK", Margin = new Thickness(0, 8, 0, 0), IsDefault = true };
            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new Label { Content = list.Items.Count > 0 ? "Select your friends' IDs:" : "No other users on " + MainWindow.TThost });
            panel.Children.Add(list);
            panel.Children.Add(ok);
            Window dialog = new Window { Title = "Friends", Content = panel, Owner = this, Width = 260, SizeToContent = SizeToContent.Height, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            ok.Click += (s, a) => dialog.DialogResult = true;
            if (dialog.ShowDialog() == true)
            {
                MainWindow.friendIds = string.Join(",", list.Items.Cast<ListBoxItem>().Where(i => i.IsSelected).Select(i => (string)i.Content));
                MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": Friends: " + MainWindow.friendIds);
            }
        }

        private void Button_Click_TestConnection(object sender, RoutedEventArgs e)
        {
            lb_database.Items.Clear();
            try
            {
                using (MySqlConnection conn = new MySqlConnection(MainWindow.connString))
                {
                    conn.Open();
                    MySqlCommand cmd = new MySqlCommand("SELECT USER();", conn);
                    string user = cmd.ExecuteScalar()?.ToString() ?? "";
                    LED_SERVER.Fill = Brushes.LimeGreen;
                    lb_database.Items.Add("Connected to " + MainWindow.TThost + ":" + MainWindow.port);
                    lb_database.Items.Add("Database: " + conn.Database);
                    lb_database.Items.Add("Server version: " + conn.ServerVersion);
                    thisIP.Content = user.Contains('@') ? user.Substring(user.IndexOf('@') + 1) : user;
                }
            }
            catch (Exception ex)
            {
                LED_SERVER.Fill = Brushes.Red;
                lb_database.Items.Add("No connection to " + MainWindow.TThost + ":" + MainWindow.port);
                lb_database.Items.Add(ex.Message);
                thisIP.Content = "";
            }
        }

        private void PChk_HallUpload_Checked(object sender, RoutedEventArgs e) => MainWindow.pHallUpload = true;
        private void PChk_HallUpload_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pHallUpload = false;
        private void PChk_OnlineDatabase_Checked(object sender, RoutedEventArgs e) => MainWindow.pOnlineDatabase = true;
        private void PChk_OnlineDatabase_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pOnlineDatabase = false;

        private void lb_yourID_MouseDoubleClick(object sender, MouseButtonEventArgs e) => Clipboard.SetText(MainWindow.ttId.ToString());
        private void MenuItem_UserId_Copy_Click(object sender, RoutedEventArgs e) => Clipboard.SetText(MainWindow.ttId.ToString());

        private void txtFrequence_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (int.TryParse(txtFrequence.Text, out int seconds) && seconds > 0)
            {
                MainWindow.onlineFrequence = seconds;
                MainWindow.StartOnlineUpload();
            }
        }

        private void txtServerName_Loaded(object sender, RoutedEventArgs e) => ShowServerFields();

        //Shows the ini's server values and the user's ID
        private void ShowServerFields()
        {
            txtServerName.Text = MainWindow.TThost;
            txtPortName.Text = MainWindow.port;
            txtDatabaseName.Text = MainWindow.database;
            txtUserName.Text = MainWindow.username;
            txtPassword.Password = MainWindow.mysql_password;
            txtFrequence.Text = MainWindow.onlineFrequence.ToString();
            lb_yourID.Content = MainWindow.ttId > 0 ? MainWindow.ttId.ToString() : "";
        }

        private void txtServerName_TextChanged(object sender, TextChangedEventArgs e)
        {
            MainWindow.TThost = txtServerName.Text.Trim();
            RebuildConnString();
        }

        private void txtPortName_TextChanged(object sender, TextChangedEventArgs e)
        {
            MainWindow.port = txtPortName.Text.Trim();
            RebuildConnString();
        }

        private void txtDatabaseName_TextChanged(object sender, TextChangedEventArgs e)
        {
            MainWindow.database = txtDatabaseName.Text.Trim();
            RebuildConnString();
        }

        private void txtUserName_TextChanged(object sender, TextChangedEventArgs e)
        {
            MainWindow.username = txtUserName.Text.Trim();
            RebuildConnString();
        }

        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            MainWindow.mysql_password = txtPassword.Password;
            RebuildConnString();
        }
        #endregion

        #region Multiplayer names by session ID
        private void Button_UploadMulti(object sender, RoutedEventArgs e)
        {
            ReadMultiNames();   //the short-name boxes have no handler of their own
            UploadMultiNames(MainWindow.multiNames, MainWindow.multiNamesLong);
        }

        //A names file (ReadNamesFile) uploaded as it is, without taking it into the slots
        private void Button_UploadMultiCSV(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { Filter = "CSV (*.csv)|*.csv|All files (*.*)|*.*" };
            if (dialog.ShowDialog() != true) return;
            string[] names = new string[22], namesLong = new string[22];
            ReadNamesFile(dialog.FileName, names, namesLong);
            UploadMultiNames(names, namesLong);
        }

        private void UploadMultiNames(string[] names, string[] namesLong)
        {
            string sessionId = tb_sessionID.Text.Trim();
            if (MainWindow.pOffline)
            {
                MessageBox.Show("Your are in Offline-mode.", "TeamTelemetry Decision");
                return;
            }
            if (sessionId == "")
            {
                MessageBox.Show("Please enter a session ID.", "TeamTelemetry");
                return;
            }
            bool ok = new TeamServer(MainWindow.connString).UploadNames(sessionId, names, namesLong, MainWindow.ttId);
            MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": Multiplayer names uploaded for session ID " + sessionId + ": " + ok);
            MessageBox.Show(ok ? "Names uploaded for session ID " + sessionId + "." : "No connection to TeamTelemetry Services.", "TeamTelemetry");
        }

        private void bt_SaveSessionId_Click(object sender, RoutedEventArgs e)
        {
            string sessionId = tb_sessionID.Text.Trim();
            if (sessionId == "") return;
            if (!ReadSessionIds().Contains(sessionId))
            {
                File.AppendAllLines(MainWindow.pathMultiplayerSessionID, new[] { sessionId });
            }
            cmb_MultiPlayerSessionID.ItemsSource = ReadSessionIds();
            cmb_MultiPlayerSessionID.SelectedItem = sessionId;
        }

        private static List<string> ReadSessionIds()
        {
            if (!File.Exists(MainWindow.pathMultiplayerSessionID)) return new List<string>();
            return File.ReadAllLines(MainWindow.pathMultiplayerSessionID).Select(l => l.Trim()).Where(l => l != "").Distinct().ToList();
        }

        private void PChk_AutoRename_Checked(object sender, RoutedEventArgs e) => MainWindow.pFetchAutomatic = true;
        private void PChk_AutoRename_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pFetchAutomatic = false;

        //The saved session IDs; the chosen one (else the last saved) is selected
        private void cmb_MultiPlayerSessionID_Loaded(object sender, RoutedEventArgs e)
        {
            List<string> ids = ReadSessionIds();
            cmb_MultiPlayerSessionID.ItemsSource = ids;
            if (ids.Count > 0) cmb_MultiPlayerSessionID.SelectedItem = ids.Contains(MainWindow.multiSessionId) ? MainWindow.multiSessionId : ids.Last();
        }

        private void cmb_MultiPlayerSessionID_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmb_MultiPlayerSessionID.SelectedItem is string sessionId)
            {
                MainWindow.multiSessionId = sessionId;
                tb_sessionID.Text = sessionId;
            }
        }

        private void Tb_sessionID_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool any = tb_sessionID.Text.Trim() != "";
            btn_UploadMulti.IsEnabled = any;
            btn_UploadMultiCSV.IsEnabled = any;
            bt_SaveSessionId.IsEnabled = any;
        }
        #endregion
    }
}
