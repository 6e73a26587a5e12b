/*
 * Code-behind for the footwear description control; its constructor only loads the XAML-defined
 * content, with no further logic here.
 */
using System.Windows.Controls;

namespace OrderingSystem.Views
{
    /// <summary>
    /// Interaction logic for FootwearDescriptionView.xaml
    /// </summary>
    public partial class FootwearDescriptionView : UserControl
    {
        public FootwearDescriptionView()
        {
            InitializeComponent();
        }
    }
}
