/*
 * Code-behind for the new-order patient view. A button press stores a screen position near that
 * button in the NewOrderPatientInfoViewModel. Drag-and-drop accepts "Scan" data, parses it as a
 * Guid and passes it to the view model's Initialize.
 */
using OrderingSystem.Models;
using OrderingSystem.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace OrderingSystem.Views
{
    public partial class NewOrderPatientInfoView : UserControl
    {
        public NewOrderPatientInfoView()
        {
            InitializeComponent();
        }

        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // M11 and M22 of the device transform are the horizontal and vertical DPI scale
            // factors, used below to turn screen pixels back into device-independent units.
            Matrix m = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice;
            NewOrderPatientInfoViewModel vm = DataContext as NewOrderPatientInfoViewModel;
            if (vm != null)
            {
                Point p = ((Button)sender).TransformToAncestor(this)
                                            .Transform(new Point(0.0, 0.0));
                // Moves the point from the button's top-left corner to its bottom-right corner.
                p.Offset(((Button)sender).Width, ((Button)sender).Height);
                p = this.PointToScreen(p);
                // PointToScreen gives device pixels, so dividing by the scale converts them first,
                // and the fixed offsets are added afterwards; at scale 1.5, a screen X of 900
                // becomes 600 + 245 = 845.
                p.X = (p.X / m.M11) + 245;
                p.Y = (p.Y / m.M22) - 150 ;

                vm.CurrentMouseLocation = p;
            }
        }

        private void Grid_DragEnter(object sender, DragEventArgs e)
        {
            // Blocks the drop when the data has no "Scan" format or when the event originated on
            // the grid itself.
            if (!e.Data.GetDataPresent("Scan") || sender == e.Source)
            {
                e.Effects = DragDropEffects.None;
            }
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("Scan"))
            {
                // The payload is read as a string, and new Guid throws FormatException if that
                // text is not in a Guid format.
                string value = (string)e.Data.GetData("Scan");
                if (value != null)
                {
                    (DataContext as NewOrderPatientInfoViewModel).Initialize(new Guid(value));
                }
            }
        }
    }
}
