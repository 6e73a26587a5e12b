using System.Windows;

namespace OBDAVIO
{
    /// <summary>
    /// The required-field setup window: its ribbon (save, cancel) and the check boxes.
    /// </summary>
    public partial class RequiredFieldMaintenance : Window
    {
        public RequiredFieldMaintenance()
        {
            InitializeComponent();
        }
    }
}
