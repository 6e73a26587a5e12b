using System.ComponentModel;
using System.Windows.Media;

namespace OBDAVIO
{
    /// <summary>
    /// Base color map settings for ColorizedImage.
    /// </summary>
    public class ColorMapSettings : INotifyPropertyChanged
    {
        #region Variables

        //Represents the brush which is background color.
        private Brush backColor = Brushes.Transparent;

        //Represents the brush for border color.
        private Brush borderColor = Brushes.Black;

        //Represents the width of the border.
        private double borderWidth = 1.0;

        //Predefined value
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Properties
        //Gets or sets the background color brush.
        public Brush BackColor
        {
            get
            {
                // Defaults to transparent, so nothing is painted behind the content until this is
                // set.
                return backColor;
            }
            set
            {
                // The field is assigned before notifying, so listeners that read the property see
                // the new brush.
                backColor = value;
                FirePropertyChangedEvent("BackColor");
            }
        }

        //Gets or sets the border color brush.
        public Brush BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                // The field is assigned before notifying, so listeners see the new border brush.
                borderColor = value;
                FirePropertyChangedEvent("BorderColor");
            }
        }

        //Gets or sets the width of the border.
        public double BorderWidth
        {
            get
            {
                return borderWidth;
            }
            set
            {
                // The new width is stored before the change is announced.
                borderWidth = value;
                FirePropertyChangedEvent("BorderWidth");
            }
        }
        #endregion

        #region Private Method
        
        //Change event occurs when there are any property changed.
        private void FirePropertyChangedEvent(string propertyName)
        {
            // With no subscribers, the event is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
