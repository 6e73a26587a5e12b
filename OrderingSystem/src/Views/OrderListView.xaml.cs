/*
 * Code-behind for the order list. It clears the list selection when focus leaves the list, shows a
 * watermark over the search box only while the box is empty, and asks the OrderListViewModel to
 * refilter when Enter is pressed or the search text becomes empty.
 */
using OrderingSystem.Models;
using OrderingSystem.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace OrderingSystem.Views
{
    public partial class OrderListView : UserControl
    {
        public OrderListView()
        {
            InitializeComponent();
        }

        private void ListBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Clears the selection in three places so nothing stays marked: the ORDER's own
            // IsSelected flag, the item container's selection state, and the ListBox's
            // SelectedItem.
            ListBox listBox = sender as ListBox;
            if (listBox.SelectedItem != null)
            {
                ORDER order = listBox.SelectedItem as ORDER;
                if (order != null)
                {
                    order.IsSelected = false;
                }
                // ContainerFromItem returns null when no container has been generated for the
                // item, for example when it is virtualized off screen, so this step is skipped
                // then.
                ListBoxItem container = listBox.ItemContainerGenerator.ContainerFromItem(listBox.SelectedItem) as ListBoxItem;
                if (container != null)
                {
                    Selector.SetIsSelected(container, false);
                }
                listBox.SelectedItem = null;
            }
        }

        /// <summary>
        /// Any text collapses the watermark; an empty box shows it again.
        /// </summary>
        private void DowaterMarkCheck()
        {
            if (this.txtSearch.Text.Length > 0)
            {
                this.txtSearchWaterMarked.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
            this.txtSearchWaterMarked.Visibility = System.Windows.Visibility.Visible;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the Return key triggers filtering here; other keys do not.
            if (e.Key == Key.Return)
            {

                OrderListViewModel viewModel = (OrderListViewModel)this.DataContext;
                viewModel.FilterSearchText();
            }
        }

        private void txtSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            DowaterMarkCheck();
        }

        private void txtSearch_LostFocus(object sender, RoutedEventArgs e)
        {
            DowaterMarkCheck();
        }

        private void txtSearch_KeyUp(object sender, KeyEventArgs e)
        {
            DowaterMarkCheck();
            // Emptying the box, for example by deleting the last character, refilters at once
            // without waiting for Enter.
            if (this.txtSearch.Text.Length == 0)
            {
                OrderListViewModel viewModel = (OrderListViewModel)this.DataContext;
                viewModel.FilterSearchText();
            }
        }
    }
}
