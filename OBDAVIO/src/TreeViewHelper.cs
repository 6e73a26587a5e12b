using System.Windows.Controls;

namespace OBDAVIO
{
    /// <summary>
    /// Selection helpers for the data-bound tree views.
    /// </summary>
    public static class TreeViewHelper
    {
        public static object GetSelectedItem(TreeView treeView)
        {
            return treeView?.SelectedItem;
        }

        /// <summary>
        /// Selects the container that shows the item, searching the realised containers depth first.
        /// </summary>
        public static bool SelectItem(ItemsControl parent, object item)
        {
            if (parent == null || item == null)
                return false;

            if (parent.ItemContainerGenerator.ContainerFromItem(item) is TreeViewItem found)
            {
                found.IsSelected = true;
                found.BringIntoView();
                return true;
            }

            foreach (var child in parent.Items)
            {
                if (parent.ItemContainerGenerator.ContainerFromItem(child) is TreeViewItem container && SelectItem(container, item))
                {
                    container.IsExpanded = true;
                    return true;
                }
            }
            return false;
        }
    }
}
