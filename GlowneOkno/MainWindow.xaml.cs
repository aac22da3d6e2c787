/*
 * Hides and disables the launcher while one of two configurator windows is open, then restores it
 * once that window reports closure. Each button creates its configurator, stores it in a field and
 * shows it. A 500 ms timer, started in the constructor, checks each stored window's IsClosed flag.
 * The first tick that finds the flag true clears the field, re-enables the launcher and shows it
 * again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Windows.Threading;

using KonfiguratorBSBLR;
using KonfiguratorKalendarza;

namespace GlowneOkno
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// The timer runs for the window's whole lifetime, whether or not a configurator is open.
        /// </summary>
        DispatcherTimer Timer_500ms;

        /// <summary>
        /// Non-null only from the button click until the first tick that sees IsClosed true.
        /// </summary>
        KonfiguratorBSBLR.MainWindow bsblrWindow = null;

        KonfiguratorKalendarza.MainWindow kalendarzWindow = null;

        public MainWindow()
        {

            InitializeComponent();

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Timer_500ms = new DispatcherTimer();
            Timer_500ms.Tick += Timer_500ms_Tick;
            Timer_500ms.Interval = new TimeSpan(0, 0, 0, 0, 500);
            Timer_500ms.Start();

        }

        private void Timer_500ms_Tick(object sender, EventArgs e)
        {
            if (bsblrWindow != null)
            {
                if (bsblrWindow.IsClosed == true)
                {
                    // Clearing the reference makes the restore run once per opened window rather
                    // than on every later tick.
                    bsblrWindow = null;
                    this.IsEnabled = true;
                    this.Show();
                }
            }
            if (kalendarzWindow != null)
            {
                if (kalendarzWindow.IsClosed == true)
                {
                    kalendarzWindow = null;
                    this.IsEnabled = true;
                    this.Show();
                }
            }
        }

        private void bsblr_Click(object sender, RoutedEventArgs e)
        {
            this.IsEnabled = false;
            this.Hide();
            bsblrWindow = new KonfiguratorBSBLR.MainWindow();
            // Set to false before Show, so a tick can only restore the launcher after the flag
            // becomes true.
            bsblrWindow.IsClosed = false;
            bsblrWindow.Owner = this;
            bsblrWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            bsblrWindow.Show();
        }

        private void kalendarz_Click(object sender, RoutedEventArgs e)
        {
            this.IsEnabled = false;
            this.Hide();
            kalendarzWindow = new KonfiguratorKalendarza.MainWindow();
            kalendarzWindow.IsClosed = false;
            kalendarzWindow.Owner = this;
            kalendarzWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            kalendarzWindow.Show();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
                // Dragging with the left button anywhere on the window moves it.
                this.DragMove();
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void MinimalizeButton_Click(object sender, RoutedEventArgs e)
        {
            // GetWindow(this) returns this same window, so this minimizes the launcher.
            Window.GetWindow(this).WindowState = WindowState.Minimized;
        }
    }
}
