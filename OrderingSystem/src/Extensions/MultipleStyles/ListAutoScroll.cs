using System.Windows;
using System.Windows.Controls;

namespace OrderingSystem.Extensions.MultipleStyles
{
    /// <summary>
    /// Represents a class to update the list auto scroll.
    /// </summary>
    public class ListAutoScroll : DependencyObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListAutoScroll"/> class.
        /// </summary>
        public ListAutoScroll()
        { }

        /// <summary>
        /// The is autoscroll property
        /// </summary>
        public static readonly DependencyProperty IsAutoscrollProperty = DependencyProperty.RegisterAttached(
            "IsAutoscroll", typeof(bool), typeof(ListAutoScroll), new UIPropertyMetadata(false, OnIsAutoscrollChanged));

        /// <summary>
        /// Gets the is autoscroll.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public static bool GetIsAutoscroll(DependencyObject obj)
        {
            // The cast holds because the property is registered as bool with a default of false.
            return (bool)obj.GetValue(IsAutoscrollProperty);
        }

        /// <summary>
        /// Sets the is auto scroll.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public static void SetIsAutoscroll(DependencyObject obj, bool value)
        {
            obj.SetValue(IsAutoscrollProperty, value);
        }

        /// <summary>
        /// Event to update the is autoscroll changed.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void OnIsAutoscrollChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            // Only a ScrollViewer reacts. On other elements the value is stored and has no effect.
            var scrollViewer = s as ScrollViewer;
            if (scrollViewer != null && (bool)e.NewValue)
            {
                // This scrolls once, when the value turns true. Content added later is not
                // followed, and setting false does not scroll back.
                scrollViewer.ScrollToBottom();
            }
        }
    }
}
