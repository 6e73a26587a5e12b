/*
 * Wait window that another thread closes by setting ShouldCloseNow. A one-second DispatcherTimer,
 * started on load, checks the flag on the UI thread, so closing can lag by up to about a second.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace OBDAVIO.Dialogs
{
	/// <summary>
	/// Interaction logic for PleaseWait.xaml
	/// </summary>
	public partial class PleaseWait : Window
	{
        /// <summary>
        /// Marked volatile so that a write from another thread is seen by the timer tick.
        /// </summary>
        public volatile bool ShouldCloseNow;
        DispatcherTimer timer1;
		public PleaseWait()
		{
			this.InitializeComponent();
		}

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            timer1 = new DispatcherTimer();
            timer1.Interval = TimeSpan.FromMilliseconds(1000);
            timer1.Tick += timer1_Tick;
            timer1.Start();
        }

        void timer1_Tick(object sender, EventArgs e)
        {
            if (ShouldCloseNow)
                Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stops the timer and drops it so no tick fires after the window closes.
            if (timer1 != null)
            {
                timer1.Stop();
                timer1 = null;
            }
        }
	}
}
