/*
 * Shows or collapses PickupTopCover once, in the constructor, from the static OrderStatus: "Sent"
 * collapses it and any other value, including the empty default, shows it.
 */
using System.Windows.Controls;
using OrderingSystem.ViewModels;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for OrthoticView.xaml
	/// </summary>
	public partial class OrthoticView : UserControl
    {
        public OrthoticView()
        {
            // Required to initialize variables
            InitializeComponent();

            if(OrderStatus == "Sent")
            {
                this.PickupTopCover.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.PickupTopCover.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Shared by every instance, so it must be set before a view is built, and later changes do
        /// not affect views already created.
        /// </summary>
        public static string OrderStatus = "";
    }
}
