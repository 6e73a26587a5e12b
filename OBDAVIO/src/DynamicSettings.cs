/*
 * Holds background brush, border brush and border width as observable settings. Each setter stores
 * the value and raises PropertyChanged with the property's name, so WPF bindings to these
 * properties refresh.
 */
using System.Windows.Media;
using System.Windows;
using System.Windows.Markup;
using System.ComponentModel;

namespace OBDAVIO
{
    public class DynamicSettings : INotifyPropertyChanged
    {
        private Brush backColor = Brushes.Transparent;
        public Brush BackColor
        {
            get
            {
                return backColor;
            }
            set
            {
                backColor = value;
                FirePropertyChangedEvent("BackColor");
            }
        }
        private Brush borderColor = Brushes.Black;
        public Brush BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
                FirePropertyChangedEvent("BorderColor");
            }
        }
        private double borderWidth = 1.0;
        public double BorderWidth
        {
            get
            {
                return borderWidth;
            }
            set
            {
                borderWidth = value;
                FirePropertyChangedEvent("BorderWidth");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised only when a handler is attached. Setters call this even when the
        /// value is unchanged, so every assignment notifies.
        /// </summary>
        private void FirePropertyChangedEvent(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged( this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
