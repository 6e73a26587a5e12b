/*
 * Drives the main window's status-bar progress bar for the progress hooks: showing and hiding both
 * reset it to zero, then toggle its visibility.
 */
using System;
using OrderingSystem.Services.Interfaces;

namespace OBDAVIO.Functions;

public class TcsHooks : ITcsHooks
{
    public void ShowProgressBar()
    {
        // Resetting first keeps a newly shown bar from displaying the previous value.
        MyApp.AppMainWindow.SetProgressBarValue(0);

        System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(new Action(delegate
        {
            MyApp.AppMainWindow.statusbar.mainProressBar.Visibility =
                System.Windows.Visibility.Visible;
        }));
    }

    public void HideProgressBar()
    {
        MyApp.AppMainWindow.SetProgressBarValue(0);

        System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(new Action(delegate
        {
            // Collapsed, unlike Hidden, also frees the bar's layout space.
            MyApp.AppMainWindow.statusbar.mainProressBar.Visibility =
                System.Windows.Visibility.Collapsed;
        }));
    }

    public void SetProgressValue(double value)
    {
        MyApp.AppMainWindow.SetProgressBarValue(value);
    }
}
