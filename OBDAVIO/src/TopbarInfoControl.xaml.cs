using System.Windows.Controls;

namespace OBDAVIO
{
    /// <summary>
    /// The title bar above a work area (dp2/dp3): the shown scan's text and a close button.
    /// </summary>
    public partial class TopbarInfoControl : UserControl
    {
        public TopbarInfoControl()
        {
            InitializeComponent();
        }
    }
}
