/*
 * Shows a feedback survey and stores the answers as one row in the Survey2021 MySQL table.
 * Pressing continue reveals the cancel button, animates the continue button and marks the user as
 * having agreed. Cancelling or a successful send sets MainWindow.TT_SurveyDone to 1 and writes the
 * ini. Sending collects the checkboxes, texts and rating, stops in offline mode, creates the table
 * if needed and inserts the row with form values and MainWindow counters.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;
using MySqlConnector;

namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// Interaction logic for Survey.xaml
    /// </summary>
    public partial class Survey : Window
    {

        /// <summary>
        /// Becomes 1 after any press of continue and is sent with the feedback; stays 0 if feedback
        /// is sent without pressing it.
        /// </summary>
        private int agreedOnSurvey = 0;
        /// <summary>
        /// Counts only the first continue press; from then on the else branch runs on every press.
        /// </summary>
        private int buttonClicked = 0;
        public Survey()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cancelling records the survey as done and hides the window without closing it.
        /// </summary>
        private void btn_cancelSurvey_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.TT_SurveyDone = 1;
            MainWindow.WriteIniFile();
            this.Visibility = Visibility.Hidden;
        }

        private void btn_continueSurvey_Click(object sender, RoutedEventArgs e)
        {

            // The first press slides the button from left margin 27 to 221 over 0.1 s while the
            // right margin goes from 416 to 222, so the width is kept (27+416 = 221+222 = 443).
            if (buttonClicked == 0)
            {
                btn_cancelSurvey.Visibility = Visibility.Visible;
                // Create a storyboard to contain the animations.
                System.Windows.Media.Animation.Storyboard storyboard = new System.Windows.Media.Animation.Storyboard();

                // Move the button's margin to the right within 0.1 seconds.
                System.Windows.Media.Animation.ThicknessAnimation horizontalAnimation1 = new System.Windows.Media.Animation.ThicknessAnimation();
                horizontalAnimation1.BeginTime = new TimeSpan();
                System.Windows.Media.Animation.Storyboard.SetTargetName(horizontalAnimation1, "btn_continueSurvey");
                System.Windows.Media.Animation.Storyboard.SetTargetProperty(horizontalAnimation1, new PropertyPath(Rectangle.MarginProperty));
                horizontalAnimation1.From = new System.Windows.Thickness(27, 65, 416, 723);
                horizontalAnimation1.To = new System.Windows.Thickness(221, 65, 222, 723);
                horizontalAnimation1.Duration = new Duration(TimeSpan.FromSeconds(0.1));

                // Add the animations to the storyboard.
                storyboard.Children.Add(horizontalAnimation1);

                // Begin the storyboard in the scope of this window.
                storyboard.Begin(this);

                buttonClicked += 1;

            }
            else
            {

                // Create a storyboard to contain the animations.
                System.Windows.Media.Animation.Storyboard storyboard = new System.Windows.Media.Animation.Storyboard();

                // Shake the button's margin, repeated for one second.
                System.Windows.Media.Animation.ThicknessAnimation horizontalAnimation2 = new System.Windows.Media.Animation.ThicknessAnimation();
                horizontalAnimation2.BeginTime = new TimeSpan();
                System.Windows.Media.Animation.Storyboard.SetTargetName(horizontalAnimation2, "btn_continueSurvey");
                System.Windows.Media.Animation.Storyboard.SetTargetProperty(horizontalAnimation2, new PropertyPath(Rectangle.MarginProperty));
                // Later presses bounce the left margin between 210 and 221 every 0.01 s for one
                // second, ending where the first animation left it; 210+233 = 443 keeps the width.
                horizontalAnimation2.From = new System.Windows.Thickness(210, 65, 233, 723);
                horizontalAnimation2.To = new System.Windows.Thickness(221, 65, 222, 723);
                horizontalAnimation2.Duration = new Duration(TimeSpan.FromSeconds(0.01));


                // Add the animations to the storyboard.
                storyboard.RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(new TimeSpan(0, 0, 1));
                storyboard.Children.Add(horizontalAnimation2);


                // Begin the storyboard in the scope of this window.
                storyboard.Begin(this);

            }

            agreedOnSurvey = 1;
        }

        private void btn_sendFeedback_Click(object sender, RoutedEventArgs e)
        {

            string useCase = "";
            string email = "";
            string ttLike = "";
            string ttUnlike = "";
            int rating = 0;

            // useCase is a semicolon-separated list: Driver and Commentator give
            // "Driver;Commentator;". A custom profession is appended without a separator, and only
            // when it differs from the placeholder text.
            if (chk_survey1.IsChecked == true) { useCase += "Driver;"; }
            if (chk_survey2.IsChecked == true) { useCase += "Engineer;"; }
            if (chk_survey3.IsChecked == true) { useCase += "Commentator;"; }
            if (chk_survey4.IsChecked == true && tb_profession.Text != "my profession")
            {
                useCase += tb_profession.Text;
            }

            ttLike = tb_surveyComment1.Text;
            ttUnlike = tb_surveyComment2.Text;
            rating = (int)rat_Tt.Value;
            email = tb_email.Text;

            //Write to MySQL-DB
            Console.WriteLine("Connecting to Database.");

            // Checked after the fields are collected but before any connection; nothing is stored
            // and the window stays open.
            if (MainWindow.pOffline)
            {
                MessageBox.Show("Your are in Offline-mode.","TeamTelemetry Decision");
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
                    // IF NOT EXISTS makes the first send on a new database create the table; later
                    // sends leave it unchanged.
                    qCreateTable.ExecuteNonQuery();
                    Console.WriteLine("Table created.");

                    string myQuery = "INSERT INTO Survey2021 (dateEntered, ttId, appVersion, appStarted, appCrashed, distanceDriven, agreedOnSurvey, useCase, ttLike, ttUnlike, rating, email) " +
                                                              "VALUES (now(), @ttId, @appVersion, @appStarted, @appCrashed, @distanceDriven, @agreedOnSurvey, @useCase, @ttLike, @ttUnlike, @rating, @email);";
                    Console.WriteLine(myQuery);
                    MySqlCommand myCommand = new MySqlCommand(myQuery, conn);
                    // Values go in as parameters rather than being concatenated, so quotes in the
                    // free-text answers cannot break the statement; numbers are passed as strings
                    // for MySQL to convert.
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
                    // The survey is marked done only after the insert succeeded. A failure while
                    // opening, creating or inserting is caught below, and the window stays visible
                    // for another try.
                    MessageBox.Show("Thank you for your feedback!");
                    this.Visibility = Visibility.Hidden;

                    MainWindow.TT_SurveyDone = 1;
                    MainWindow.WriteIniFile();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Can't give feedback.\n" + ex.Message);
            }


            
        }

        private void ico_close_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Lets the window be dragged by holding the left button on the grid.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
