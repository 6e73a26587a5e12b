/*
 * Code-behind for the clinic console control; it only loads its XAML-defined content.
 */
using OrderingSystem.Services;
using System.Windows.Controls;

namespace OrderingSystem.Views
{
    public partial class ClinicConsole : UserControl
    {
        public ClinicConsole()
        {
            InitializeComponent();
        }
    }
}
