using System;
using System.Windows;
using System.Windows.Input;

namespace WpfStyle
{
    /// <summary>
    /// A message with an Ok button. It is shown modelessly (Show), so the owner polls
    /// flagaKoncaSafe, which turns true once the window has closed.
    /// </summary>
    public partial class MyMessageBox : Window
    {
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

        public MyMessageBox(string title, string description)
        {
            InitializeComponent();
            Title = title;
            tytulLabel.Content = title;
            opisTextBlock.Text = description;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing by any route, not only Ok, raises the flag through OnClosed.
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
            flagaKoncaSafe = true;
        }
    }
}
