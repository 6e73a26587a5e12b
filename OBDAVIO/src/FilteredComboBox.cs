/*
 * An editable ComboBox that filters its items by the typed text and shows a grey placeholder,
 * built from its ToolTip and recordCount, when it is empty and unfocused. The filter predicate is
 * hooked onto the default collection view of ItemsSource, and the key handlers decide when that
 * view is refreshed. currentFilter holds the committed text, and oldFilter is a snapshot taken on
 * each key down to tell whether a key changed Text. ToolTip must be set, since several members
 * call its ToString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using TeltaTec.Attributes;

namespace OBDAVIO
{

    public class FilteredComboBox : ComboBox
    {
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {

            if (newValue != null)
            {
                // GetDefaultView returns the same view for every control bound to the same
                // collection, so this filter also narrows those controls. It is removed from the
                // old source's view so that view stops being filtered.
                var view = CollectionViewSource.GetDefaultView(newValue);
                view.Filter += FilterPredicate;
            }

            if (oldValue != null)
            {
                var view = CollectionViewSource.GetDefaultView(oldValue);
                view.Filter -= FilterPredicate;
            }

            base.OnItemsSourceChanged(oldValue, newValue);
        }

        string oldFilter = string.Empty;

        public string currentFilter = string.Empty;

        // Use a DependencyProperty as the backing store for MinimumSearchLength.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MinimumSearchLengthProperty =
            DependencyProperty.Register("MinimumSearchLength", typeof(int), typeof(FilteredComboBox), new UIPropertyMetadata(1));


        [Category("Filtered ComboBox")]
        [DefaultValue(1)]
        [LocalizableDescription("TCS_FilteredComboBox_MinimumSearchLength")]
        public int MinimumSearchLength
        {
            get { return (int)GetValue(MinimumSearchLengthProperty); }
            set { SetValue(MinimumSearchLengthProperty, value); }
        }

        public TextBox EditableTextBox => GetTemplateChild("PART_EditableTextBox") as TextBox;

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Tab and Return only close the drop-down and are not passed to the base handler.
            // Escape also clears the selection and restores the last committed text.
            if (e.Key == Key.Tab || e.Key == Key.Return)
            {
                IsDropDownOpen = false;
            }
            else if (e.Key == Key.Escape)
            {
                IsDropDownOpen = false;
                SelectedIndex = -1;
                Text = currentFilter;

            }
            else
            {
                if (e.Key == Key.Down)
                {
                    IsDropDownOpen = true;
                }
                base.OnPreviewKeyDown(e);
            }
            oldFilter = currentFilter;

        }

        public string recordCount = string.Empty;

        protected override void OnKeyUp(KeyEventArgs e)
        {
            Foreground = Brushes.Black;
            if (e.Key == Key.Up || e.Key == Key.Down)
            {


            }
            else
            {
                if (e.Key == Key.Tab || e.Key == Key.Return)
                {
                    return;
                }
                // Filtering only runs when the key actually changed the text and at least
                // MinimumSearchLength characters are present. For example, with a minimum of 2,
                // typing the first character causes no refresh.
                if (Text != oldFilter)
                {
                    if (Text.Length >= MinimumSearchLength)
                    {
                        RefreshFilter();
                        EditableTextBox.SelectionStart = int.MaxValue;
                    }
                }
                base.OnKeyUp(e);
                //if entered initial value, set be back as initial.
                currentFilter = Text = Text.Replace(ToolTip.ToString(), "");
                // Once the text is empty, the refresh lets every item through, because
                // FilterPredicate accepts all items for empty Text.
                if (currentFilter == "")
                {
                    RefreshFilter();
                    EditableTextBox.SelectionStart = int.MaxValue;

                }
            }

        }

        protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            if (currentFilter == "")
            {
                ClearFilter();
                SelectedIndex = -1;
                Foreground = Brushes.LightGray;
                Text = ToolTip.ToString() + " (" + recordCount + ")";
            }
            base.OnPreviewLostKeyboardFocus(e);
        }



        protected override void OnPreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // ClearFilter refreshes while Text still holds the placeholder, so the second refresh,
            // after Text is emptied, is what brings all items back.
            if (currentFilter == "")
            {
                ClearFilter();
                SelectedIndex = -1;
                Text = string.Empty;
                RefreshFilter();
            }
            Foreground = Brushes.Black;
            base.OnPreviewGotKeyboardFocus(e);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (SelectedIndex > -1)
            {
                // Copying the chosen item into currentFilter keeps the focus-loss handler from
                // replacing it with the placeholder.
                currentFilter =
                    Text = SelectedItem.ToString();
                Foreground = Brushes.Black;
            }
            base.OnSelectionChanged(e);
        }

        private void RefreshFilter()
        {
            if (ItemsSource != null)
            {
                var view = CollectionViewSource.GetDefaultView(ItemsSource);
                view.Refresh();
            }
        }

        private void ClearFilter()
        {
            currentFilter = string.Empty;
            RefreshFilter();
        }

        /// <summary>
        /// Matches on Text rather than currentFilter, case-insensitively by substring: Text "an"
        /// keeps "Anna" and "Jan". Null items are rejected, and empty Text accepts every other
        /// item.
        /// </summary>
        private bool FilterPredicate(object value)
        {
            if (value == null)
                return false;

            if (Text.Length == 0)
                return true;

            return value.ToString().ToLower().Contains(Text.ToLower());
        }

        public void UpdateText()
        {
            Text = ToolTip.ToString() + " (" + recordCount + ")";
        }

    }
}
