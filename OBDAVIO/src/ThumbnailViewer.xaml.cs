/*
 * A value converter that ignores its input and returns the main window's thumbnail viewer lvData,
 * or null when the window, the viewer or lvData is missing. ConvertBack returns null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace OBDAVIO
{
    #region Thumbnail Converter
    [ValueConversion(typeof(IEnumerable<ListViewResourceData>), typeof(string))]
    public class DateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (MyApp.AppMainWindow != null && MyApp.AppMainWindow.ObjThumbnailViewerControl != null && MyApp.AppMainWindow.ObjThumbnailViewerControl.lvData != null)
            {
                return MyApp.AppMainWindow.ObjThumbnailViewerControl.lvData;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    #endregion Thumbnail Converter
}
