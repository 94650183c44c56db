/*
 * Runs the startup sequence behind a splash window. Once the window has rendered, a
 * BackgroundWorker runs a series of steps. Each step is passed to the UI thread with
 * Dispatcher.Invoke and builds data paths, creates missing files and folders, migrates or loads
 * the ini, fetches two remote text files, tests the server login with one fallback host, or loads
 * the settings file. After each step the worker reports a progress value; the progress handler
 * moves the bar and, at 100, opens MainWindow and closes the splash. If the worker throws, the
 * completion handler shows the error and closes the splash without a main window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;

namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {

        /// <summary>
        /// Raw text of the downloaded changelog; stays empty when the download fails, which the
        /// length check at the end of worker_DoWork relies on.
        /// </summary>
        public static string changeLogLinesString = "";
        /// <summary>
        /// Raw text of the downloaded about file; its first line supplies the fallback host.
        /// </summary>
        public static string aboutLinesString = "";
        public static List<string> changeLogLines = new List<string>();

        public SplashScreen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts the worker only once the content is rendered, so the splash is already visible
        /// while startup runs; WorkerReportsProgress must be true or every ReportProgress call
        /// throws.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            BackgroundWorker worker = new BackgroundWorker()
            {
                WorkerReportsProgress = true
            };

            worker.DoWork += worker_DoWork;
            worker.ProgressChanged += worker_ProgressChanged;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }


        /// <summary>
        /// Runs on a thread-pool thread. Dispatcher.Invoke blocks this thread until the UI thread
        /// has run the lambda, so the steps run strictly in order. Progress is assigned inside
        /// those lambdas and read after Invoke returns, so each ReportProgress sees the value of
        /// the step just finished.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            int progress = 0;
            Task changeLogTask = null, aboutTask = null;
            // The sleeps pause only the worker; the UI thread stays free to repaint the splash
            // between steps.
            System.Threading.Thread.Sleep(180);

            Dispatcher.Invoke(new Action(() => 
            {
                //Startup
                tb_splashText.Content = "Loading TeamTelemetry.ini";
                progress = 10;
                MainWindow.windowPreferences.Tt_GetVersionNumber();
                // Every path below is the profile folder plus a fixed suffix, and all of them must
                // be set before the debug file, ini or settings are touched.
                MainWindow.telemetryDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\TeamTelemetry_2022";
                MainWindow.telemetryIni = MainWindow.telemetryDirectory + @"\TeamTelemetry.ini";
                MainWindow.pathMeasString = MainWindow.telemetryDirectory + @"\Measurements";
                MainWindow.pathResultString = MainWindow.telemetryDirectory + @"\Results";
                MainWindow.pathSetupString = MainWindow.telemetryDirectory + @"\Setups";
                MainWindow.pathTracks = MainWindow.telemetryDirectory + @"\Tracks";
                MainWindow.pathDatabase = MainWindow.telemetryDirectory + @"\Database";
                MainWindow.pathStreamLabs = MainWindow.telemetryDirectory + @"\StreamLabs";
                MainWindow.pathMultiplayerSessionID = System.IO.Path.Combine(MainWindow.telemetryDirectory, "MultiplayerSessionID.csv");
                MainWindow.telemetryCareerSeasonIDTable = MainWindow.telemetryDirectory + @"\CareerSeasonIDTable.csv";
                // Previous-generation folder, used only to migrate settings when no 2022 ini
                // exists yet.
                MainWindow.telemetryDirectory2021 = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\TeamTelemetry_2021";

                //Debugfile
                MainWindow.debugfile = System.IO.Path.Combine(MainWindow.telemetryDirectory, "debug.txt");
                // Get the application version. 
                MainWindow.teamtelemetry_version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

                //Create path, if doesn't exist
                //create Directory, if doesn't exist
                if (!System.IO.Directory.Exists(MainWindow.telemetryDirectory))
                {
                    var identity = WindowsIdentity.GetCurrent();
                    var name = identity.Name;
                    var userDir = new System.IO.DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
                    var acl = userDir.GetAccessControl();
                    // CreateDirectory also creates missing parent folders; the debug file and ini
                    // written below need this folder to exist.
                    System.IO.Directory.CreateDirectory(MainWindow.telemetryDirectory);
                }

                //Debug file
                if (!System.IO.File.Exists(MainWindow.debugfile))
                {
                    // Create a file to write to.
                    using (System.IO.StreamWriter sw = System.IO.File.CreateText(MainWindow.debugfile))
                    {
                        // Written only when the debug file is first created, so the first-start
                        // line appears once.
                        sw.WriteLine(System.DateTime.Now.ToString() + ": TeamTelemetry started (1st Start) - Version " + MainWindow.teamtelemetry_version);
                    }
                }

                //Write debug
                MainWindow.pDebugInfo = true;
                // pDebugInfo is on only around this startup line and the start of the two
                // downloads, then switched back off.
                MainWindow.SimpleDebugText(System.DateTime.Now.ToString() + ": TeamTelemetry started - Version " + MainWindow.teamtelemetry_version + " ============");
                // Both downloads start here on the UI thread and continue asynchronously. They are
                // awaited by Task.WaitAll on the worker thread only after this Invoke returns, so
                // the UI thread is free to run their continuations.
                changeLogTask = changeLogTextRead();
                aboutTask = aboutTextRead();
                MainWindow.pDebugInfo = false;

                //Migration old and therefore TT_2022 not existing
                if (!System.IO.File.Exists(MainWindow.telemetryIni))
                {
                    MainWindow.SimpleDebugTextIgnore(System.DateTime.Now.ToString() + ": " + "TeamTelemetry.ini is not existing.");
                    //Is there one 2021?
                    if (System.IO.Directory.Exists(MainWindow.telemetryDirectory2021))
                    {
                        // Migration runs only when the 2022 ini is missing and the 2021 folder
                        // exists. It reads the old ini into MainWindow, copies the old settings
                        // file under the new name and writes the ini. Only IOException is caught:
                        // for example, a missing old settings file, or a new one that already
                        // exists, since File.Copy does not overwrite. In that case WriteIniFile
                        // here is skipped.
                        try
                        {
                            MainWindow.ReadIniFile(MainWindow.telemetryDirectory2021);
                            System.IO.File.Copy(System.IO.Path.Combine(MainWindow.telemetryDirectory2021, "Default_TT2021.ttSettings"), System.IO.Path.Combine(MainWindow.telemetryDirectory, "Default_TT2022.ttSettings"));
                            MainWindow.SimpleDebugTextIgnore(System.DateTime.Now.ToString() + ": " + "Default_TT2021.ttSettings copied to Default_TT2022.ttSettings");

                            MainWindow.WriteIniFile();
                            MessageBox.Show("Old Tt2021 settings imported.");
                        }
                        catch (System.IO.IOException iExcept)
                        {
                            Console.WriteLine(iExcept.Message);
                        }
                    }
                }

                Console.WriteLine(System.DateTime.Now.ToString() + ": TeamTelemetry started - Version " + MainWindow.teamtelemetry_version + " ============");
                MainWindow.SimpleDebugTextIgnore(System.DateTime.Now.ToString() + ": TeamTelemetry started - Version " + MainWindow.teamtelemetry_version + " ============");

                //Create MultiplayerSessionID.csv, if doesn't exist
                if (!System.IO.File.Exists(MainWindow.pathMultiplayerSessionID))
                {
                    using (System.IO.File.Create(MainWindow.pathMultiplayerSessionID))
                    {
                    }
                }
                //Setup TT.ini
                if (!System.IO.File.Exists(MainWindow.telemetryIni))
                {
                    // Reached on a first start without migration, or after a failed migration
                    // copy; writes whatever values MainWindow currently holds, including any
                    // already read from the 2021 ini.
                    MainWindow.WriteIniFile();
                }
                else
                {
                    try
                    {
                        // Any failure is caught here, not only IO errors; startup then continues
                        // with the values MainWindow already has.
                        MainWindow.ReadIniFile(MainWindow.telemetryDirectory);
                    }
                    catch
                    {
                        MessageBox.Show("Can't read TeamTelemetry-Ini.\nPlease contact TeamAdmin.");
                    }
                }

                //Create StreamLabs-Directory
                if (!System.IO.Directory.Exists(MainWindow.pathStreamLabs))
                {
                    System.IO.Directory.CreateDirectory(MainWindow.pathStreamLabs);
                }
                else
                {
                    Console.WriteLine("That path exists already.");
                }

                if (System.IO.File.Exists(MainWindow.telemetryCareerSeasonIDTable) == false)
                {
                    // Dispose closes the handle returned by File.Create, so the empty file is not
                    // left open.
                    System.IO.File.Create(MainWindow.telemetryCareerSeasonIDTable).Dispose();
                }
                Console.WriteLine("CareerSeasonIDTable.csv loaded.");
                Console.WriteLine("TeamTelemetry.ini loaded. Offline-Mode: " + MainWindow.pOffline.ToString());
                // Built from the ini values just loaded, so it must come after ReadIniFile; it is
                // rebuilt below if the host changes.
                MainWindow.connString = "Server=" + MainWindow.TThost + ";Database=" + MainWindow.database + ";port=" + MainWindow.port + ";User Id=" + MainWindow.username + ";password=" + MainWindow.mysql_password + ";SslMode=Required";
                if (MainWindow.pOffline == true)
                {
                    // An ini saved in offline mode offers going back online; answering No keeps
                    // pOffline true, so both server checks below are skipped.
                    if (MessageBox.Show("Your are in Offline-mode. Do you want to enable it again?", "TeamTelemetry Decision", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        MainWindow.pOffline = false;
                    }
                }
            }));
            //Change log and proxy host must be loaded before they are read
            Task.WaitAll(changeLogTask, aboutTask);
            //Update bar
            (sender as BackgroundWorker).ReportProgress(progress);
            System.Threading.Thread.Sleep(180);

            //Test server connection
            Dispatcher.Invoke(new Action(() => 
            {
                progress = 20;
                // The status text changes only when online; progress advances either way.
                if (!MainWindow.pOffline)
                {
                    tb_splashText.Content = "Connection to Team Telemetry Services";
                }
            }));
            //Update bar
            (sender as BackgroundWorker).ReportProgress(progress);
            System.Threading.Thread.Sleep(180);

            //Check if Team Telemtry Server having a connection
            bool successTeamServices = false;
            Dispatcher.Invoke(new Action(() => 
            {
                progress = 30;

                // Login is checked only when online and ttId is positive. Otherwise
                // successTeamServices stays false, and the retry block below does nothing either,
                // because it tests the same condition.
                if (MainWindow.pOffline == false && MainWindow.ttId > 0)
                {
                    //Check of PW and TT.ini is correct. Otherwise stay offline (due to cheating)
                    int retValue = MainWindow.windowPreferences.checkUserPW(MainWindow.ttId, MainWindow.ttKey);
                    // Per the branch texts, 1 means success and 2 a timeout; any other value
                    // counts as no connection. Both failure branches switch TThost to the host
                    // read from about.txt and rebuild connString, so the retry below goes to that
                    // host.
                    if (retValue == 1)
                    {
                        tb_splashText.Content = "Connection to TeamTelemetry Services.  Successful.";
                        successTeamServices = true;
                        MainWindow.userIds = MainWindow.GetUserList();
                        MainWindow.checkUserStatus();
                    }
                    else if (retValue == 2)
                    {
                        tb_splashText.Content = "Connection to TeamTelemetry Services.  Timeout. Trying again...";
                        //No connection
                        MainWindow.SimpleDebugText(System.DateTime.Now.ToString() + ": No connection to " + MainWindow.TThost);

                        MainWindow.TThost = MainWindow.TThostAbout;  //Should switch to Proxy after timeout
                                                                     //Refresh connectionstring
                        MainWindow.connString = "Server=" + MainWindow.TThost + ";Database=" + MainWindow.database + ";port=" + MainWindow.port + ";User Id=" + MainWindow.username + ";password=" + MainWindow.mysql_password + ";SslMode=Required";
                    }
                    else
                    {
                        tb_splashText.Content = "Connection to TeamTelemetry Services.  No connection. Trying again...";
                        //No connection
                        MainWindow.SimpleDebugText(System.DateTime.Now.ToString() + ": No connection to " + MainWindow.TThost);

                        MainWindow.TThost = MainWindow.TThostAbout;  //Should switch to Proxy after timeout
                                                                     //Refresh connectionstring
                        MainWindow.connString = "Server=" + MainWindow.TThost + ";Database=" + MainWindow.database + ";port=" + MainWindow.port + ";User Id=" + MainWindow.username + ";password=" + MainWindow.mysql_password + ";SslMode=Required";
                    }
                }
            }));
            //Update bar
            (sender as BackgroundWorker).ReportProgress(progress);
            System.Threading.Thread.Sleep(500);

            // Second and last attempt, against the host switched above.
            if (successTeamServices == false)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    //Ask for "Proceed offline"
                    progress = 30;

                    if (MainWindow.pOffline == false && MainWindow.ttId > 0)
                    {
                        //Check of PW and TT.ini is correct. Otherwise stay offline (due to cheating)
                        int retValue = MainWindow.windowPreferences.checkUserPW(MainWindow.ttId, MainWindow.ttKey);
                        if (retValue == 1)
                        {
                            tb_splashText.Content = "Connection to TeamTelemetry Services.  Successful.";
                            successTeamServices = true;
                            MainWindow.userIds = MainWindow.GetUserList();
                        }
                        else if (retValue == 2)
                        {
                            tb_splashText.Content = "Connection to TeamTelemetry Services.  Timeout.";
                        }
                        else
                        {
                            tb_splashText.Content = "Connection to TeamTelemetry Services.  No connection.";
                        }


                        // Answering No leaves pOffline false, so the app continues online although
                        // neither attempt succeeded.
                        if (retValue != 1)
                        {
                            if (MessageBox.Show("=======\nAlert\n\nYour are not able to connect to TeamTelemetry Services. " + MainWindow.TThost + " Do you want to go to Offline-mode?\n\nAlert\n=======", "TeamTelemetry Decision", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                            {
                                MainWindow.pOffline = true;
                            }
                        }
                    }
                }));
            }
            //Update bar
            (sender as BackgroundWorker).ReportProgress(progress);
            System.Threading.Thread.Sleep(400);



            Dispatcher.Invoke(new Action(() =>
            {
                //Startup
                tb_splashText.Content = "Loading settings";
                progress = 40;
                // Loaded after the migration step, so a Default_TT2022.ttSettings copied from 2021
                // is picked up.
                MainWindow.pathSettings = System.IO.Path.Combine(MainWindow.telemetryDirectory, "Default_TT2022.ttSettings");
                MainWindow.LoadSettingsFromFile(MainWindow.pathSettings, true);
            }));
            //Update bar
            (sender as BackgroundWorker).ReportProgress(progress);

            //Fake
            System.Threading.Thread.Sleep(200);
            // Jumps straight to 99; worker_ProgressChanged acts only on exactly 100.
            progress=99;
            (sender as BackgroundWorker).ReportProgress(progress);
            System.Threading.Thread.Sleep(100);

            // The changelog is empty when its download failed, and Substring(8, 8) needs at least
            // 16 characters. For a 20-character text it stores indices 8 to 15 in versionWeb. A
            // shorter text leaves versionWeb and changeLogText unchanged.
            if (changeLogLinesString.Length >= 16)
            {
                MainWindow.versionWeb = changeLogLinesString.Substring(8, 8);
                MainWindow.changeLogText = changeLogLinesString;
            }
            // Reporting 100 is what opens the main window in worker_ProgressChanged.
            progress = 100;
            //Update bar
            (sender as BackgroundWorker).ReportProgress(progress);


        }

        /// <summary>
        /// Runs on the UI thread after DoWork ends. An exception in DoWork ends the worker before
        /// 100 is reported, so this branch is the only thing that closes the splash then.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //Startup failed: show why and close, there is no main window
            if (e.Error != null)
            {
                Console.WriteLine(e.Error.ToString());
                MessageBox.Show("TeamTelemetry can't start.\n" + e.Error.Message, "TeamTelemetry");
                this.Close();
            }
        }

        /// <summary>
        /// Runs on the UI thread, where the worker was started. Values below 100 only move the bar;
        /// 100 creates MainWindow, closes the splash and shows the main window.
        /// </summary>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            spl_progressBar.Value = e.ProgressPercentage;
            if (spl_progressBar.Value == 100)
            {
                MainWindow mainWindow = new MainWindow();
                this.Close();
                mainWindow.Show();
            }
        }

        /// <summary>
        /// A download failure is only logged, leaving changeLogLinesString empty.
        /// </summary>
        private static async Task changeLogTextRead()
        {
            try
            {
                changeLogLinesString = await DownloadPage("https://updates.example/Team_2022/changelog.txt");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// The text is split on line feeds, and each entry is trimmed, which also strips a trailing
        /// carriage return. The first line becomes TThostAbout. On failure TThostAbout keeps its
        /// previous value.
        /// </summary>
        private static async Task aboutTextRead()
        {
            try
            {
                aboutLinesString = await DownloadPage("https://updates.example/Team_2022/about.txt");
                List<string> aLineList = new List<string>(aboutLinesString.Split(new string[] { "\n" }, StringSplitOptions.TrimEntries));
                MainWindow.TThostAbout = aLineList[0];
                MainWindow.SimpleDebugText(System.DateTime.Now.ToString() + ": " + "Host Proxy: " + MainWindow.TThostAbout);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Returns the body whatever the HTTP status code is, because the status is not checked;
        /// only request failures throw. A new HttpClient is created and disposed on each call.
        /// </summary>
        private static async Task<string> DownloadPage(string url)
        {
            using (var client = new HttpClient())
            using (var r = await client.GetAsync(new Uri(url)))
            {
                return await r.Content.ReadAsStringAsync();
            }
        }
    }
}
