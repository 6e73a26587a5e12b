/*
 * Help commands: one replaces the main window's content panels with a help-desk control, the other
 * shows the about dialog modally over the main window.
 */
namespace OBDAVIO.Functions
{
    public static class HelpFunctions
    {
        public static void OpenHelpDesk()
        {
            MyApp.AppMainWindow.SetGridSizes(1.5, 8.5, 0);

            // Both panels are emptied so the help desk is dp2's only child.
            MyApp.AppMainWindow.dp2.Children.Clear();
            MyApp.AppMainWindow.dp3.Children.Clear();

            var objHelpDeskControl = new Controls.HelpDeskControl();
            MyApp.AppMainWindow.Dp2Children = objHelpDeskControl;
            MyApp.AppMainWindow.dp2.Children.Add(objHelpDeskControl);
        }
        public static void About()
        {
            var objAboutDialog = new Dialogs.AboutDialog();
            objAboutDialog.Owner = MyApp.AppMainWindow;
            objAboutDialog.ShowDialog();
        }
    }
}
