/*
 * Declares the zoom choices as an enum and a delegate type that takes no arguments and returns
 * nothing.
 */
using System.Drawing.Imaging;
using System.Windows;
using OBDAVIO.Properties;
using OBDAVIO.WinForms;

namespace OBDAVIO.Functions
{
    public enum ZoomOption
    {
        PageWidth,
        WholePage,
        _150,
        _100,
        _75
    }
}

namespace OBDAVIO.WinForms
{
    public delegate void ScanCheckerDelegate();
}
