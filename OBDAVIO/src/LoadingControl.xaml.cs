using System.Windows.Controls;

namespace OBDAVIO
{
    /// <summary>
    /// Interaction logic for LoadingControl.xaml
    /// </summary>
    public partial class LoadingControl : UserControl
    {
        /// <summary>
        /// Layout only; the centered label is the whole visual.
        /// </summary>
        public LoadingControl()
        {
            InitializeComponent();
        }
    }
}
