/*
 * Code-behind for the information control; its constructor only loads the XAML-defined content,
 * and the file adds no event handlers or other logic.
 */
using System.Windows.Controls;
using OrderingSystem.Services;
using OrderingSystem.ViewModels;

namespace OrderingSystem.Views
{
    /// <summary>
    /// Interaction logic for InformationView.xaml
    /// </summary>
    public partial class InformationView : UserControl
    {
        public InformationView()
        {
            InitializeComponent();
        }
    }
}
