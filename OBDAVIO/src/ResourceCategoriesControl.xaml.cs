/*
 * Lists resource categories with their item counts and lets the user tick categories to choose
 * what the thumbnail viewer shows. On load, SetResourcesDataTable reorders the cached resource
 * table by the configured display order and seeds filters with those categories. BindListBox then
 * refreshes the main window's shared resource list, strips entries the user lacks access to, and
 * binds the category list. The check handlers rebuild the viewer's list from that shared list on
 * every change.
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
using System.Data;
using Data;
using OBDAVIO.Functions;

namespace OBDAVIO
{
    /// <summary>
    /// Presents the resource categories.
    /// </summary>
    public partial class ResourceCategoriesControl : UserControl
    {
        /// <summary>
        /// Holds the selected category names, matched exactly against ResourceCategory. It may hold
        /// repeats, and Unloaded sets it to null.
        /// </summary>
        public List<string> filters;

        public ResourceCategoriesControl()
        {
            InitializeComponent();
        }

        public void BindListBox(List<ListViewResourceData> lv)
        {
             // Each entry carries the raw category as key and a label with its count, so three
             // items in one category give the name "Category (3)". Categories appear in the order
             // they first occur in lv.
             var resourcesbyCategory = lv.GroupBy(p => p.ResourceCategory)
                            .Select(grouping => new { key = grouping.Key, name = grouping.Key + " (" + grouping.Count() + ")" });
            if (resourcesbyCategory != null)
            {                
               availableResources.ItemsSource = resourcesbyCategory;
                
            }
        }
        public void BindListBox()
        {
            if (MyApp.AppMainWindow.LvResource.Count > 0)
            {
                MyApp.AppMainWindow.SetResourceListView(MyApp.AppMainWindow.LvResource, DataCache.ResourceTable);
            }
            // Removals act on the shared list itself, so every later reader of LvResource sees the
            // filtered set. Scanner and category names are compared lowercased and trimmed.
            if (!Model.AppSettings.UserHasArchitectAccess)
            {
                var resources = MyApp.AppMainWindow.LvResource.Where(p => p.Scanner.ToLower().Trim() == "architech").ToList();
                for (int r = 0; r < resources.Count; r++)
                {
                    MyApp.AppMainWindow.LvResource.Remove(resources[r]);
                }
            }
            if (!Model.AppSettings.UserHasGaitScanAccess)
            {
                var resources = MyApp.AppMainWindow.LvResource.Where(p => p.Scanner.ToLower().Trim() == "gaitscan").ToList();
                for (int r = 0; r < resources.Count; r++)
                {
                    MyApp.AppMainWindow.LvResource.Remove(resources[r]);
                }
            }
            // Training video entries are dropped only when the user has neither access.
            if (!Model.AppSettings.UserHasArchitectAccess && !Model.AppSettings.UserHasGaitScanAccess)
            {
                var resources = MyApp.AppMainWindow.LvResource.Where(p => p.ResourceCategory.ToLower().Trim() == "training video").ToList();
                for (int r = 0; r < resources.Count; r++)
                {
                    MyApp.AppMainWindow.LvResource.Remove(resources[r]);
                }
            }
            var resourcesbyCategory = MyApp.AppMainWindow.LvResource.GroupBy(p => p.ResourceCategory)
                            .Select(grouping => new { key = grouping.Key, name = grouping.Key + " (" + grouping.Count() + ")" });
            // An empty result leaves the previous ItemsSource in place.
            if (resourcesbyCategory != null && resourcesbyCategory.Count() > 0)
            {
                availableResources.ItemsSource = resourcesbyCategory;
            }
        }
        public void SetResourcesDataTable()
        {
            if (DataCache.ResourceTable == null)
                return;
            if (Model.AppSettings.ResourceDisplayOrders == null)
                return;
            // filters is assigned before the empty check. An empty display-order list therefore
            // leaves filters empty and the table unchanged.
            filters = new List<string>(Model.AppSettings.ResourceDisplayOrders);
            if (filters.Count < 1) return;

            DataTable[] dts = new DataTable[filters.Count];
            for (int i = 0; i < filters.Count; i++)
            {
                // Single quotes are doubled, so a name such as Men's becomes 'Men''s' in the
                // filter expression. A null entry filters on the empty string.
                dts[i] = Facade.Helper.FilteredParentTable(DataCache.ResourceTable, "ResourceCategory = '" + (filters[i] ?? string.Empty).Replace("'", "''") + "'", "ResourceName");
            }
            // The per-category tables are merged into the first one in display-order sequence, and
            // a copy of the result replaces the cached table.
            for (int i = 1; i < filters.Count; i++)
            {
                dts[0].Merge(dts[i]);
            }
            DataCache.ResourceTable = dts[0].Copy();
        }
        private void myResourceCategoriesControl_Loaded(object sender, RoutedEventArgs e)
        {           
            SetResourcesDataTable();
            if (DataCache.ResourceTable != null)
            {
                BindListBox();
            }
        }
        public void SetThumbnailViewer()
        {
            OBDAVIO.ThumbnailViewerControl thumbnailViewerControl = ResourceFunctions.GetThumbnailViewerControl();
            // ToList hands the viewer a copy, so its access filtering removes items from the copy
            // rather than from LvResource.
            thumbnailViewerControl.BindListView(MyApp.AppMainWindow.LvResource.ToList());
        }

        private void cbResources_Checked(object sender, RoutedEventArgs e)
        {
            var cb = (CheckBox)sender;
            if (filters == null) filters = new List<string>();
            // The tag text is the category name. Checking a tag that is already in filters adds a
            // repeat.
            filters.Add(cb.Tag.ToString());
            List<ListViewResourceData> lv = new List<ListViewResourceData>();
            var thumbnailViewerControl = ResourceFunctions.GetThumbnailViewerControl();
            if (thumbnailViewerControl != null)
            {
                for (int i = 0; i < filters.Count; i++)
                {
                    var lvfiltered = MyApp.AppMainWindow.LvResource.Where(p => p.ResourceCategory== filters[i]).ToList();
                    // Union skips items already collected. Because the newest category's items go
                    // first, filters [A, B] yield B items before A items, which reverses the
                    // category order the viewer's grouping shows.
                    lv = lvfiltered.Union(lv).ToList();

                }


                thumbnailViewerControl.BindListView(lv);
            }
        }
        private void cbResources_Unchecked(object sender, RoutedEventArgs e)
        {
            var cb = (CheckBox)sender;
            // Every occurrence of the tag is removed, so repeats added by Checked are removed as
            // well.
            filters.RemoveAll(f => f == cb.Tag.ToString());
            List<ListViewResourceData> lv = new List<ListViewResourceData>();
            var thumbnailViewerControl = ResourceFunctions.GetThumbnailViewerControl();
            if (thumbnailViewerControl != null)
            {
                if (filters.Count < 1)
                {
                    // Unticking the last category re-checks the box. That raises Checked, which
                    // re-adds the tag and rebinds, so at least one category stays selected.
                    cb.IsChecked = true;
                }
                else
                {
                    for (int i = 0; i < filters.Count; i++)
                    {
                        var lvfiltered = MyApp.AppMainWindow.LvResource.Where(p => p.ResourceCategory == filters[i]).ToList();
                        lv = lvfiltered.Union(lv).ToList();
                    }

                    thumbnailViewerControl.BindListView(lv);
                }
            }
        }

        private void myResourceCategoriesControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Checked recreates the list if it is null after this.
            if (filters != null)
            {
                filters.Clear();
                filters = null;
            }
        }
    }
}
