/*
 * Shows one category's resources as a thumbnail list inside an expander. The category comes from
 * GroupName, and the candidate items come from ItemSource or from a list passed to BindListBox.
 * Either path keeps only items whose ResourceCategory equals GroupName exactly. Hovering a cell
 * swaps its image to the roll-over thumbnail and shows the resource name as a tooltip. Leaving the
 * cell restores the normal thumbnail, and a left click opens the resource.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using OBDAVIO.Functions;

namespace OBDAVIO
{
    /// <summary>
    /// Presents the grouping thumbnail viewer.
    /// </summary>
    public partial class GroupingThumbnailViewerControl : UserControl
    {
        /// <summary>
        /// Both properties use AffectsRender, but there is no change callback. The list is filtered
        /// only when Loaded runs or BindListBox is called, so setting either property later does
        /// not refilter.
        /// </summary>
        public static readonly DependencyProperty groupName = DependencyProperty.Register(
        "GroupName", typeof(string), typeof(GroupingThumbnailViewerControl),
        new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty itemSource = DependencyProperty.Register(
        "ItemSource", typeof(List<ListViewResourceData>), typeof(GroupingThumbnailViewerControl),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public GroupingThumbnailViewerControl()
        {            
            InitializeComponent();
        }
        private void myGroupingThumbnailViewerControl_Loaded(object sender, RoutedEventArgs e)
        {
            myExpander.Header = GroupName;
            if (ItemSource != null)
            {
                 // The category comparison is case-sensitive. A null ItemSource leaves the list
                 // and its items as they were.
                 var items =ItemSource.Where(p => p.ResourceCategory== GroupName).ToList();
                listResources.ItemsSource = items;
            }
        }
        /// <summary>
        /// lv must not be null; it is filtered with whatever GroupName holds at the time of the
        /// call.
        /// </summary>
        public void BindListBox(List<ListViewResourceData> lv)
        {
           
            var items = lv.Where(p => p.ResourceCategory == GroupName).ToList();
            listResources.ItemsSource = items;
        }
        private void listBoxItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            ListBoxItem item = sender as ListBoxItem;

            // The clicked item's DataContext is the bound ListViewResourceData, and a null context
            // opens nothing.
            var category = (ListViewResourceData)item.DataContext;
            if (category != null)
            {                
                ResourceFunctions.Open(category);
            }
        }
        public string GroupName
        {
            get { return (string)GetValue(groupName); }
            set { SetValue(groupName, value); }
        }
        public List<ListViewResourceData> ItemSource
        {
            get { return (List<ListViewResourceData>)GetValue(itemSource); }
            set { SetValue(itemSource, value); }
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            // The highlight brush is parsed from a hex colour string on every enter, and leaving
            // resets the background to transparent.
            var color = (SolidColorBrush)new BrushConverter().ConvertFromString("#FFffc454");
            grid.Background = color;                        
            var category = (ListViewResourceData)grid.DataContext;
            // The image is looked up by the name img among the grid's children, and its source is
            // rebuilt from the stored roll-over thumbnail on each enter.
            System.Windows.Controls.Image img = Helper.FindChild<System.Windows.Controls.Image>(grid, "img");
            if (category != null)
            {
                img.Source = ImageProcessing.CreateImage(category.ThumbnailRollOver);
                grid.ToolTip = category.ResourceName;
            }
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid grid = sender as Grid;
            var color = Brushes.Transparent;
            grid.Background = color;
            var category = (ListViewResourceData)grid.DataContext;
            System.Windows.Controls.Image img = Helper.FindChild<System.Windows.Controls.Image>(grid, "img");
            if (category != null)
            {
                img.Source = ImageProcessing.CreateImage(category.Thumbnail);
            }
        }

        private void myGroupingThumbnailViewerControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        private void listResources_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the wheel event handled stops this list from scrolling on its own.
            e.Handled = true;           
        }
    }
}
