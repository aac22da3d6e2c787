using System;
using System.Windows;
using System.Windows.Input;

namespace WpfStyle
{
    /// <summary>
    /// Asks for a PIN. It is shown modelessly (Show), so the owner polls IsClosed and then reads
    /// Zatweirdzone and WprowadzoneHaslo.
    /// </summary>
    public partial class PINWindow : Window
    {
        private bool isClosed = false;
        /// <summary>
        /// The lock lets another thread poll this while the window's thread sets it in OnClosed.
        /// </summary>
        public bool IsClosed { get { lock (IsClosedLock) return isClosed; } set { lock (IsClosedLock) isClosed = value; } }
        private System.Object IsClosedLock = new System.Object();

        /// <summary>
        /// True only when the window was closed with the Zatwierdź button.
        /// </summary>
        public bool Zatweirdzone { get; private set; }

        public string WprowadzoneHaslo
        {
            get { return pinPasswordBox.Password; }
        }

        public PINWindow()
        {
            InitializeComponent();
            Zatweirdzone = false;
        }

        private void ZatwierdzButton_Click(object sender, RoutedEventArgs e)
        {
            // This is set before Close so that it is final when OnClosed sets IsClosed.
            Zatweirdzone = true;
            Close();
        }

        private void AnulujButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // This is set after base.OnClosed so that Closed handlers have run before a poller
            // sees true.
            IsClosed = true;
        }
    }
}
