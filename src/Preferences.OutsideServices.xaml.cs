/*
 * Handles the preferences for result upload, the live data export and the update download.
 * Checkbox handlers copy their state into static flags of MainWindow. Fetching users fills 22 slot
 * combos, whose selection handlers write back into MainWindow.racingHubUsers by slot index, and
 * results go out through MainWindow.SendRacingHubResults. The update button streams the installer
 * into the temp folder while advancing the progress bar, then opens it through the shell. Failures
 * of these network calls are logged and shown in a message box instead of being thrown on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using TeamTelemetry_F1_2022.Classes;

namespace TeamTelemetry_F1_2022
{
    // Preferences: results, racingHub, StreamLabs/JSON export and update download
    public partial class Preferences
    {
        #region Results and racingHub
        private void ckb_racingHub_Checked(object sender, RoutedEventArgs e) => MainWindow.pRacingHub = true;
        private void ckb_racingHub_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pRacingHub = false;
        private void ckb_autoSave_Checked(object sender, RoutedEventArgs e) => MainWindow.pAutoSaveResult = true;
        private void ckb_autoSave_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pAutoSaveResult = false;

        // Shared by ckb_racingHub and ckb_autoSaveResult, told apart by the sender: the auto-save box shows the results folder
        private void ckb_racingHub_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the auto-save box gets a tooltip, showing the results folder. For the other
            // sender this handler does nothing.
            if (sender == ckb_autoSaveResult) ckb_autoSaveResult.ToolTip = MainWindow.pathResultString;
        }

        // Fetches the league's users with the key and fills the 22 slot combos
        private async void Button_RacingHubUpdate(object sender, RoutedEventArgs e)
        {
            // The trimmed key is stored before the request, so it is kept even when fetching
            // fails.
            MainWindow.racingHubKey = tb_racingHubKey.Text.Trim();
            try
            {
                // Errors from the request surface as exceptions and end in the catch below, so a
                // wrong key or a lost connection ends in a message box.
                List<string> users = await new RacingHubClient(MainWindow.racingHubUrl, MainWindow.racingHubKey).GetUsersAsync();
                ShowRacingHubUsers(users);
                MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": racingHub users loaded: " + users.Count);
            }
            catch (Exception ex)
            {
                MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": racingHub users not loaded: " + ex.Message);
                MessageBox.Show("racingHub: users not loaded.\n" + ex.Message);
            }
        }

        // Fills the combos with "" (no user) and the users, keeping each slot's user while it is listed
        private void ShowRacingHubUsers(List<string> users)
        {
            // Insert changes the list that was passed in. Its new entry 0, "", lets every slot
            // show "no user".
            users.Insert(0, "");
            // Setting ItemsSource and SelectedItem below can raise the combos' SelectionChanged
            // handlers, which write into racingHubUsers. Working from a copy keeps each slot's
            // saved user readable until its own combo is filled.
            string[] mapping = (string[])MainWindow.racingHubUsers.Clone();
            for (int i = 0; i < 22; i++)
            {
                ComboBox cmb = Slot<ComboBox>("cmb_Drv", i);
                // Each combo gets its own copy of the list, so no two combos share one
                // ItemsSource.
                cmb.ItemsSource = new List<string>(users);
                // A saved user missing from the fetched list, or a null entry, leaves the slot on
                // "". For example, mapping[3] = "abc" stays selected only if "abc" came back from
                // the request.
                cmb.SelectedItem = users.Contains(mapping[i] ?? "") ? mapping[i] : "";
            }
        }

        private async void btn_racingHubSendResults_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The count is the number of drivers sent. A count of 0 is reported as nothing to
                // send, not as an error.
                int count = await MainWindow.SendRacingHubResults();
                MessageBox.Show(count > 0 ? "Results sent to racingHub (" + count + " drivers)." : "No final classification to send.");
            }
            catch (Exception ex)
            {
                MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": racingHub results not sent: " + ex.Message);
                MessageBox.Show("racingHub: results not sent.\n" + ex.Message);
            }
        }

        /// <summary>
        /// A cleared selection (null) is stored as "", so this path never puts null into
        /// racingHubUsers.
        /// </summary>
        private void RacingHubUserSelected(int slot, object sender) => MainWindow.racingHubUsers[slot] = ((ComboBox)sender).SelectedItem as string ?? "";
        private void cmb1_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(0, sender);
        private void cmb2_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(1, sender);
        private void cmb3_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(2, sender);
        private void cmb4_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(3, sender);
        private void cmb5_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(4, sender);
        private void cmb6_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(5, sender);
        private void cmb7_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(6, sender);
        private void cmb8_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(7, sender);
        private void cmb9_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(8, sender);
        private void cmb10_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(9, sender);
        private void cmb11_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(10, sender);
        private void cmb12_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(11, sender);
        private void cmb13_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(12, sender);
        private void cmb14_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(13, sender);
        private void cmb15_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(14, sender);
        private void cmb16_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(15, sender);
        private void cmb17_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(16, sender);
        private void cmb18_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(17, sender);
        private void cmb19_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(18, sender);
        private void cmb20_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(19, sender);
        private void cmb21_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(20, sender);
        private void cmb22_racingHubUser_SelectionChanged(object sender, SelectionChangedEventArgs e) => RacingHubUserSelected(21, sender);
        #endregion

        #region StreamLabs
        private void ckb_streamLabs_Checked(object sender, RoutedEventArgs e) => MainWindow.pStreamLabs = true;
        private void ckb_streamLabs_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pStreamLabs = false;
        private void ckb_jsonExport_Checked(object sender, RoutedEventArgs e) => MainWindow.pJsonExport = true;
        private void ckb_jsonExport_Unchecked(object sender, RoutedEventArgs e) => MainWindow.pJsonExport = false;

        // The StreamLabs timer takes the new cycle at its next tick
        private void tb_streamLabsCycle_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text that is not a positive whole number is ignored, and the previous cycle stays in
            // force.
            if (int.TryParse(tb_streamLabsCycle.Text, out int cycle) && cycle > 0) MainWindow.streamLabsCycle = cycle;
        }
        #endregion

        #region Update
        // Downloads the installer of versionWeb from the update host and starts it
        private async void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // The installer's file name is built from the version the update host reported.
            string installer = "TeamTelemetry_2022_" + MainWindow.versionWeb + ".msi";
            // The file lands in the temp folder. File.Create below overwrites an earlier download
            // of the same name.
            string file = Path.Combine(Path.GetTempPath(), installer);
            try
            {
                prg_update.Value = 0;
                // ResponseHeadersRead returns as soon as the headers arrive, so the body can be
                // read in pieces while the bar moves.
                using (var client = new HttpClient())
                using (var r = await client.GetAsync(pageUrl + installer, HttpCompletionOption.ResponseHeadersRead))
                {
                    // A non-success status throws here and ends in the catch before any file is
                    // created.
                    r.EnsureSuccessStatusCode();
                    // Without a Content-Length header, total stays 0 and the bar does not move
                    // until the loop ends.
                    long total = r.Content.Headers.ContentLength ?? 0;
                    using (Stream download = await r.Content.ReadAsStreamAsync())
                    using (FileStream fs = File.Create(file))
                    {
                        // Each read may return fewer bytes than the buffer holds; only those n
                        // bytes are written and counted.
                        byte[] buffer = new byte[81920];
                        long done = 0;
                        int n;
                        while ((n = await download.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            await fs.WriteAsync(buffer, 0, n);
                            done += n;
                            // Progress is scaled to the bar's Maximum: with a Maximum of 100,
                            // 40960 of 163840 bytes gives 25.
                            if (total > 0) prg_update.Value = prg_update.Maximum * done / total;
                        }
                    }
                }
                // The bar is set to full after the loop, which also covers downloads without a
                // known length.
                prg_update.Value = prg_update.Maximum;
                MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": Update " + MainWindow.versionWeb + " downloaded: " + file);
                // UseShellExecute hands the .msi to the shell, which opens it with the program
                // registered for that file type.
                Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": Update failed: " + ex.Message);
                MessageBox.Show("Update failed.\n" + ex.Message);
            }
        }
        #endregion
    }
}
