/*
 * Filters the main window's resource list as the user types in the search combo box. Each match
 * set goes both to the thumbnail viewer, through lvData and BindListView, and to the resource
 * categories list box. Escape or the reset button runs Reset, which clears the filter, restores
 * the full list, hides the reset button and puts focus back in the text box. Tab or Return moves
 * focus to the first category item, and any other key reruns Search. _btnReset is captured in the
 * button's Loaded handler, which has to run before Search or Reset use it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using welvario.logger;

namespace OBDAVIO
{
    /// <summary>
    /// Interaction logic for ResourceSearchControl.xaml
    /// </summary>
    public partial class ResourceSearchControl : UserControl
    {
        #region Global variables

        private Button _btnReset;

        #endregion

        #region Constructor

        public ResourceSearchControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Private

        /// <summary>
        /// A non-empty filter keeps the resources whose Like test matches the lowercased filter,
        /// ignoring case. An empty filter restores every resource.
        /// </summary>
        private void Search()
        {
            if (myResourcesSearchComboBox.currentFilter != "")
            {
                try
                {
                    // lvData is set before binding, so the thumbnail viewer's stored list matches
                    // what it displays.
                    List<ListViewResourceData> filteredArray = MyApp.AppMainWindow.LvResource.Where(p => p.Like(myResourcesSearchComboBox.currentFilter.ToLower(), System.Text.RegularExpressions.RegexOptions.IgnoreCase)).ToList();
                    MyApp.AppMainWindow.ObjThumbnailViewerControl.lvData = filteredArray;
                    MyApp.AppMainWindow.ObjThumbnailViewerControl.BindListView(filteredArray);

                    MyApp.AppMainWindow.myResourceCategoriesControl.BindListBox(filteredArray);
                }
                catch (Exception ex)
                {
                    LoggerAsync.Current.LogError(ex);
                }
                // The reset button is shown even when filtering threw and the error was only
                // logged.
                _btnReset.Visibility = Visibility.Visible;
            }
            else
            {
                MyApp.AppMainWindow.ObjThumbnailViewerControl.lvData = MyApp.AppMainWindow.LvResource.ToList(); ;
                MyApp.AppMainWindow.ObjThumbnailViewerControl.BindListView();

                MyApp.AppMainWindow.myResourceCategoriesControl.BindListBox(MyApp.AppMainWindow.ObjThumbnailViewerControl.lvData);
                _btnReset.Visibility = Visibility.Hidden;
            }
        }

        private void Reset()
        {
            // Both the stored filter and the visible text are cleared, so the next key press
            // starts from an empty search.
            myResourcesSearchComboBox.currentFilter = "";
            myResourcesSearchComboBox.Text = "";

            MyApp.AppMainWindow.ObjThumbnailViewerControl.lvData = MyApp.AppMainWindow.LvResource.ToList();
            MyApp.AppMainWindow.ObjThumbnailViewerControl.BindListView();

            MyApp.AppMainWindow.myResourceCategoriesControl.BindListBox(MyApp.AppMainWindow.ObjThumbnailViewerControl.lvData);
            this._btnReset.Visibility = Visibility.Hidden;

            this.SetFocus();
        }
        #endregion

        #region Event Handler
        private void myResourcesSearchComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            //no search while in design mode
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            //handle escape
            if (e.Key == Key.Escape)
            {
                this.Reset();
                return;
            }
            //handle tab
            if (e.Key == Key.Tab || e.Key == Key.Return)
            {
                // Only the first item's container gets focus, because the loop breaks after one
                // pass. An empty list leaves focus where it is.
                if (myResourcesSearchComboBox.currentFilter != "")
                {
                    foreach (object item in MyApp.AppMainWindow.myResourceCategoriesControl.availableResources.Items)
                    {
                        ListBoxItem listBoxItem = (ListBoxItem)MyApp.AppMainWindow.myResourceCategoriesControl.availableResources.ItemContainerGenerator.ContainerFromItem(item);
                        listBoxItem.Focus();
                        break;
                    }
                }
                // The reset button is shown after Tab or Return whether or not a filter is set.
                _btnReset.Visibility = Visibility.Visible;
                return;
            }

            Search();
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            this.Reset();
        }

        private void btnReset_Loaded(object sender, RoutedEventArgs e)
        {
            // Stored so Search and Reset can toggle the button's visibility; until this runs the
            // field is null.
            this._btnReset = sender as Button;
        }
        #endregion

        /// <summary>
        /// Focus goes to the outer control, then to the combo box, then to its editable text box,
        /// so the caret ends up in the text entry.
        /// </summary>
        public void SetFocus()
        {
            myResourceSearch.Focus();
            myResourceSearch.myResourcesSearchComboBox.Focus();
            myResourceSearch.myResourcesSearchComboBox.EditableTextBox.Focus();
        }

        private void myResourceSearch_Loaded(object sender, RoutedEventArgs e)
        {
            this.SetFocus();
        }
    }
}
