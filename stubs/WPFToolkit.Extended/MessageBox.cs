// Stand-in for the Extended WPF Toolkit MessageBox (Microsoft.Windows.Controls.MessageBox): shows
// the text and caption in the framework's message box.
namespace Microsoft.Windows.Controls
{
    public static class MessageBox
    {
        public static System.Windows.MessageBoxResult Show(string messageText, string caption)
        {
            return System.Windows.MessageBox.Show(messageText, caption);
        }
    }
}
