using System.Windows;

namespace BelleRo.View
{
    /// <summary>The update window: installs the pending TCS package (UpdateTCSViewModel).</summary>
    public partial class UpdateTCS : Window
    {
        public UpdateTCS()
        {
            InitializeComponent();
        }
    }
}
