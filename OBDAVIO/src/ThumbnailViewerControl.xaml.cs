/*
 * Shows the resources as one entry per category, inside a scroll viewer driven by the mouse wheel.
 * The constructor copies the main window's shared resource list into lvData and binds it at once.
 * BindListView removes entries for scanners the user lacks access to from the given list in place,
 * then binds the distinct categories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Baml2006;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace OBDAVIO
{
    /// <summary>
    /// Presents the thumbnail viewer.
    /// </summary>
    public partial class ThumbnailViewerControl : UserControl, IDisposable
    {
        /// <summary>
        /// This list is a copy made in the constructor, so access filtering in BindListView changes
        /// it and not LvResource.
        /// </summary>
        public List<ListViewResourceData> lvData = new List<ListViewResourceData>();
       
        public ThumbnailViewerControl()
        {            
            InitializeComponent();
            lvData = MyApp.AppMainWindow.LvResource.ToList();
            BindListView();
        }

        public void Dispose()
        {
            
        }
        
        private void myThumbnailViewerControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void myThumbnailViewerControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }        
        public void BindListView()
        {
            BindListView(lvData);           
        }
        public void BindListView(List<ListViewResourceData> lv)
        {

            if (!Model.AppSettings.UserHasArchitectAccess)
            {                
                // Scanner names are lowercased and trimmed before comparing, so the match ignores
                // case and surrounding spaces.
                var resources= lv.Where(p => p.Scanner.ToLower().Trim() == "architech").ToList();
                for(int r = 0; r < resources.Count; r++)
                {
                    lv.Remove(resources[r]);
                }
            }
            if (!Model.AppSettings.UserHasGaitScanAccess)
            {
                var resources = lv.Where(p => p.Scanner.ToLower().Trim() == "gaitscan").ToList();
                for (int r = 0; r < resources.Count; r++)
                {
                    lv.Remove(resources[r]);
                }
            }
           
            // Each entry holds only the category as key, in the order categories first occur in
            // lv.
            var itemSource = lv.GroupBy(p => p.ResourceCategory).Select(grouping => new { key = grouping.Key});

            if (itemSource != null)
            {
                listResources.ItemsSource = itemSource;                
            }
        }
        private void listResources_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            double verticalMove = e.Delta;
            double verticalOffset = myScrollViewer.VerticalOffset;
            // Subtracting the delta moves the view up when the wheel turns forward. For example,
            // an offset of 300 with a delta of 120 gives 180.
            myScrollViewer.ScrollToVerticalOffset(verticalOffset - verticalMove);
        }  
    }
}
