/*
 * Attached properties that make WPF ListView column headers clickable for sorting. A header click
 * bubbles up to a handler on the ListView, which reads the column's PropertyName. If a Command is
 * attached it runs that command with the name; otherwise, when AutoSort is on, it sorts the
 * ListView's item view itself. Command and AutoSort each add or remove the one shared click
 * handler only when the other is unset, so the two of them never register it twice. Auto sort
 * keeps the last clicked header in static state that every ListView shares, and uses it to move
 * the arrow templates between columns.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace OrderingSystem.Services.Utilities
{
    public class GridViewSort
    {
        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Attaching a command adds the click handler when the value goes from null to set and
        /// removes it when the value is cleared, unless AutoSort is on, in which case the handler
        /// is left as it is.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(GridViewSort),
            new UIPropertyMetadata(null, (o, e) =>
            {
                ItemsControl listView = o as ItemsControl;
                if (listView != null)
                {
                    if (!GetAutoSort(listView)) // Don't change click handler if AutoSort enabled
                    {
                        if (e.OldValue != null && e.NewValue == null)
                        {
                            listView.RemoveHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
                        }
                        if (e.OldValue == null && e.NewValue != null)
                        {
                            listView.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
                        }
                    }
                }
            }));

        public static bool GetAutoSort(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoSortProperty);
        }

        public static void SetAutoSort(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoSortProperty, value);
        }

        /// <summary>
        /// Defaults to false. Turning it on adds the click handler and turning it off removes it,
        /// but only while no Command is attached.
        /// </summary>
        public static readonly DependencyProperty AutoSortProperty =
            DependencyProperty.RegisterAttached("AutoSort", typeof(bool), typeof(GridViewSort),
            new UIPropertyMetadata(false, (o, e) =>
            {
                ListView listView = o as ListView;
                if (listView != null)
                {
                    if (GetCommand(listView) == null) // Don't change click handler if a command is set
                    {
                        bool oldValue = (bool)e.OldValue;
                        bool newValue = (bool)e.NewValue;
                        if (oldValue && !newValue)
                        {
                            listView.RemoveHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
                        }
                        if (!oldValue && newValue)
                        {
                            listView.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
                        }
                    }
                }
            }));

        /// <summary>
        /// Static, so one value is shared by every ListView using this class. ApplySort uses it to
        /// clear the arrow on the column that was sorted before.
        /// </summary>
        private static GridViewColumnHeader _lastHeaderClicked = null;
        private static ListSortDirection _lastDirection = ListSortDirection.Ascending;
        private static void ColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Clicks from any button inside the ListView bubble up to this handler, and only those
            // raised by a column header that has a column are acted on.
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked != null && headerClicked.Column != null)
            {
                string propertyName = GetPropertyName(headerClicked.Column);
                if (!String.IsNullOrEmpty(propertyName))
                {
                    ListView listView = GetAncestor<ListView>(headerClicked);
                    if (listView != null)
                    {
                        // An attached command takes priority: AutoSort is then not consulted, and
                        // the command receives the property name to do the sorting itself.
                        ICommand command = GetCommand(listView);
                        if (command != null)
                        {
                            if (command.CanExecute(propertyName))
                            {
                                command.Execute(propertyName);
                            }
                        }
                        else if (GetAutoSort(listView))
                        {
                            // Sorts the ListView's Items view directly, which is the view over
                            // whatever ItemsSource supplies.
                            ApplySort(listView.Items, propertyName, headerClicked);
                        }
                    }
                }
            }
        }

        public static string GetPropertyName(DependencyObject obj)
        {
            return (string)obj.GetValue(PropertyNameProperty);
        }

        public static void SetPropertyName(DependencyObject obj, string value)
        {
            obj.SetValue(PropertyNameProperty, value);
        }

        /// <summary>
        /// Set on a GridViewColumn to name the property that column sorts by; a column left empty
        /// is ignored on click.
        /// </summary>
        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.RegisterAttached("PropertyName", typeof(string), typeof(GridViewSort), new UIPropertyMetadata((PropertyChangedCallback)null));

        public static T GetAncestor<T>(DependencyObject reference) where T : DependencyObject
        {

            // The walk starts from the parent, so the reference itself is never returned even when
            // it is a T. It returns null when it reaches the top of the visual tree without a
            // match.
            DependencyObject parent = VisualTreeHelper.GetParent(reference);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            if (parent != null)
                return (T)parent;
            else
                return null;
        }

        public static void ApplySort(ICollectionView view, string propertyName, GridViewColumnHeader headerClicked)
        {
            ListSortDirection direction = ListSortDirection.Ascending; // default ascending direction

            // Get Style
            ResourceDictionary dict = null;
            // Finds the first merged application dictionary whose source path contains
            // OrderingSystemStyle.xaml, which supplies the arrow header templates used below.
            IEnumerator<ResourceDictionary> myEnum = Application.Current.Resources.MergedDictionaries.GetEnumerator();
            myEnum.Reset();
            while (myEnum.MoveNext())
            {
                if (((System.Windows.ResourceDictionary)(myEnum.Current)) != null)
                {
                    if (((System.Windows.ResourceDictionary)(myEnum.Current)).Source.AbsolutePath.IndexOf("OrderingSystemStyle.xaml") > -1)
                    {
                        dict = myEnum.Current;
                        break;
                    }
                }
            }

            // Only the first sort description decides the direction. For example, a first click on
            // Name with no sort gives Ascending and the up arrow. A second click on Name finds
            // Name Ascending and flips to Descending with the down arrow. A click on Date after
            // that starts Date at Ascending.
            if (view.SortDescriptions.Count > 0)
            {
                SortDescription currentSort = view.SortDescriptions[0];
                if (currentSort.PropertyName == propertyName)
                {
                    // reverse direction on same property name
                    if (currentSort.Direction == ListSortDirection.Ascending)
                        direction = ListSortDirection.Descending;
                    else
                        direction = ListSortDirection.Ascending;
                }
                else
                {
                    // sort another column always ascending
                    direction = ListSortDirection.Ascending;
                }

                if (direction == ListSortDirection.Descending)
                    headerClicked.Column.HeaderTemplate = dict["HeaderTemplateArrowDown"] as DataTemplate;
                else
                    headerClicked.Column.HeaderTemplate = dict["HeaderTemplateArrowUp"] as DataTemplate;

                // All existing descriptions are cleared, so the view ends up with just the one
                // added below.
                view.SortDescriptions.Clear();
            }
            else
            {
                headerClicked.Column.HeaderTemplate = dict["HeaderTemplateArrowUp"] as DataTemplate;
            }

            // When a different column is clicked, the earlier column's header template is reset to
            // null, so only one header shows an arrow.
            if (_lastHeaderClicked != null &&
                _lastHeaderClicked != headerClicked)
            {
                _lastHeaderClicked.Column.HeaderTemplate = null;
            }

            _lastHeaderClicked = headerClicked;
            _lastDirection = direction;

            // An empty property name leaves the view unsorted after the clear above.
            if (!String.IsNullOrEmpty(propertyName))
            {
                view.SortDescriptions.Add(new SortDescription(propertyName, direction));
            }
        }

    }
}
