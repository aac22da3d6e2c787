using System;
using System.Windows;
using System.Windows.Input;

namespace WpfStyle
{
    /// <summary>
    /// A question with Tak/Anuluj buttons. It is shown modelessly (Show), so the owner polls
    /// flagaKoncaSafe and reads rezultat once the window has closed.
    /// </summary>
    public partial class MyDialogBox : Window
    {
        /// <summary>
        /// The Tak button gives reset, so callers test for reset before proceeding.
        /// </summary>
        public enum WcisnietyPrzycisk
        {
            reset,
            anuluj
        }

        /// <summary>
        /// Closing the window any way but with the Tak button leaves anuluj.
        /// </summary>
        public WcisnietyPrzycisk rezultat = WcisnietyPrzycisk.anuluj;

        /// <summary>
        /// The lock lets another thread poll this while the window's thread sets it in OnClosed.
        /// </summary>
        public bool flagaKoncaSafe
        {
            get
            {
                lock (myLock) { return flagaKonca; }
            }
            set
            {
                lock (myLock) { flagaKonca = value; }
            }
        }
        private object myLock = new object();
        bool flagaKonca;

        public MyDialogBox(string title, string question)
        {
            InitializeComponent();
            Title = title;
            tytulLabel.Content = title;
            pytanieTextBlock.Text = question;
        }

        private void TakButton_Click(object sender, RoutedEventArgs e)
        {
            // This is set before Close so that rezultat is final by the time OnClosed raises the
            // flag.
            rezultat = WcisnietyPrzycisk.reset;
            Close();
        }

        private void AnulujButton_Click(object sender, RoutedEventArgs e)
        {
            rezultat = WcisnietyPrzycisk.anuluj;
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which this handler guarantees.
            DragMove();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // This is set after base.OnClosed so that Closed handlers have run before a poller
            // sees true.
            flagaKoncaSafe = true;
        }
    }
}
