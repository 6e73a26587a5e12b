/*
 * Focuses the manufacturing instructions box on load, lets only digits be typed or pasted into the
 * handlers' text boxes, and keeps the caret-guarded prefix of the notes reference number intact.
 * The prefix length comes from strOrderPrefixNoteRefNo on the OrthoticInstructionsViewModel, and
 * an empty prefix leaves the box unguarded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OrderingSystem.ViewModels;
using System.Text.RegularExpressions;

namespace OrderingSystem.Views
{
	/// <summary>
	/// Interaction logic for OrthoticInstructionsView.xaml
	/// </summary>
	public partial class OrthoticInstructionsView : UserControl
    {
        public OrthoticInstructionsView()
        {
            // Required to initialize variables
            InitializeComponent();        
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            txtManufacturingInstructions.Focus();
        }
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            // Typed text containing any non-digit is marked handled and not inserted, so "7" goes
            // through and "a" does not.
            e.Handled = regex.IsMatch(e.Text);
        }

        private void txtNotesRefNo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A null DataContext ends the handler, and the cast expects an
            // OrthoticInstructionsViewModel.
            OrthoticInstructionsViewModel _view = (OrthoticInstructionsViewModel)this.DataContext;
            if (_view == null) return;
            int _mAccessLength = 0;

            if (!string.IsNullOrEmpty(_view.strOrderPrefixNoteRefNo))
            {
                _mAccessLength = _view.strOrderPrefixNoteRefNo.Length;
            }

            // With a prefix "AB-" of length 3, any key with the caret at 0 to 2 is blocked, and
            // Back at caret 3 is blocked so the prefix's last character stays, while other keys at
            // 3 go through.
            if (((TextBox)sender).CaretIndex < _mAccessLength)
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Back)
            {
                if (((TextBox)sender).CaretIndex == _mAccessLength)
                    e.Handled = true;
            }
        }

        private void txtNotesRefNo_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            // Handle the clipboard paste event
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string clipboardText = (string)e.DataObject.GetData(typeof(string));

                // A paste is kept only when it is a string made of digits alone, and an empty
                // string has no non-digit so it is kept.
                if (regex.IsMatch(clipboardText))
                {
                    e.CancelCommand(); // Cancel the paste command
                }
            }
            else
            {
                // Data with no string form is always refused.
                e.CancelCommand(); // Cancel the paste command
            }
        }
    }
}
