/*
 * Sends a rating-only survey to the same Survey2021 table that Survey uses. Only the rating
 * control is read; use case, texts and email are sent as empty strings and agreedOnSurvey is
 * always 1. After a successful insert it sets MainWindow.TT_SurveyDone to 2 and writes the ini, a
 * different value from the 1 that Survey stores.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using MySqlConnector;

namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// Interaction logic for Survey2021_12.xaml
    /// </summary>
    public partial class Survey_2021_12 : Window
    {
        public Survey_2021_12()
        {
            InitializeComponent();
        }

        private void btn_sendFeedback_Click(object sender, RoutedEventArgs e)
        {
            string useCase = "";
            string email = "";
            string ttLike = "";
            string ttUnlike = "";
            int rating = 0;
            // Fixed at 1 for every submission from this window.
            int agreedOnSurvey = 1;

            rating = (int)rat_Tt.Value;

            //Write to MySQL-DB
            Console.WriteLine("Connecting to Database.");

            // Offline mode stops before connecting; nothing is stored and TT_SurveyDone is not
            // changed.
            if (MainWindow.pOffline)
            {
                MessageBox.Show("Your are in Offline-mode.", "TeamTelemetry Decision");
                return;
            }

            try
            {
                using (MySqlConnection conn = new MySqlConnection(MainWindow.connString))
                {
                    conn.Open();
                    Console.WriteLine("Connected.");


                    // create table if not exists
                    MySqlCommand qCreateTable = new MySqlCommand(@"
                                            CREATE TABLE IF NOT EXISTS `Survey2021` 
                                            (id BIGINT NOT NULL AUTO_INCREMENT,
                                            dateEntered DATETIME NOT NULL,
                                            ttId BIGINT(20),
                                            appVersion varchar(20),
                                            appStarted int(11),
                                            appCrashed int(11),
                                            distanceDriven double(11,0),
                                            agreedOnSurvey INT,
                                            useCase varchar(300),
                                            ttLike varchar(5000),
                                            ttUnlike varchar(5000),
                                            rating INT,
                                            email varchar(256),
                                            PRIMARY KEY (id)) ENGINE=InnoDB;", conn);
                    // Same table definition as in Survey, so rows from both windows land in one
                    // table, and the statement does nothing if Survey already created it.
                    qCreateTable.ExecuteNonQuery();
                    Console.WriteLine("Table created.");


                    string myQuery = "INSERT INTO Survey2021 (dateEntered, ttId, appVersion, appStarted, appCrashed, distanceDriven, agreedOnSurvey, useCase, ttLike, ttUnlike, rating, email) " +
                                                              "VALUES (now(), @ttId, @appVersion, @appStarted, @appCrashed, @distanceDriven, @agreedOnSurvey, @useCase, @ttLike, @ttUnlike, @rating, @email);";
                    Console.WriteLine(myQuery);
                    MySqlCommand myCommand = new MySqlCommand(myQuery, conn);
                    myCommand.Parameters.AddWithValue("@ttId", MainWindow.ttId.ToString());
                    myCommand.Parameters.AddWithValue("@appVersion", MainWindow.teamtelemetry_version);
                    myCommand.Parameters.AddWithValue("@appStarted", MainWindow.TT_AppStarted.ToString());
                    myCommand.Parameters.AddWithValue("@appCrashed", MainWindow.TT_Crashes.ToString());
                    myCommand.Parameters.AddWithValue("@distanceDriven", MainWindow.TT_DistanceDriven.ToString());
                    myCommand.Parameters.AddWithValue("@agreedOnSurvey", agreedOnSurvey.ToString());
                    myCommand.Parameters.AddWithValue("@useCase", useCase);
                    myCommand.Parameters.AddWithValue("@ttLike", ttLike);
                    myCommand.Parameters.AddWithValue("@ttUnlike", ttUnlike);
                    myCommand.Parameters.AddWithValue("@rating", rating.ToString("0"));
                    myCommand.Parameters.AddWithValue("@email", email);
                    myCommand.ExecuteNonQuery();

                    conn.Close();
                    MessageBox.Show("Thank you for your feedback!");
                    this.Visibility = Visibility.Hidden;

                    // Set only after the insert succeeded; on an exception the window stays
                    // visible and the ini is not written.
                    MainWindow.TT_SurveyDone = 2;
                    MainWindow.WriteIniFile();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Can't give feedback.\n" + ex.Message);
            }


        }
    }
}
