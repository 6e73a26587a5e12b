/*
 * Static helpers let the main window's ribbon act on whatever control is docked in its panels. A
 * mode number picks the panel (1 means dp2, any other value means dp3), and the exact type of that
 * panel's first child tells flatbed and gait views apart. The report methods take no arguments:
 * each reads one of the shared option fields and acts only when dp2 currently shows a
 * ReportViewerControl, otherwise doing nothing. The paging method also keeps the ribbon's
 * navigation buttons and page text in step with the viewer, and a shoe-size label is built from a
 * patient and the app's unit setting.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Drawing;
using Microsoft.Reporting.WinForms;

using Model;
using Facade;
using DataAccess;

using OBDAVIO;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using System.Management;
using System.Globalization;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Imaging;
using Leadtools;
using System.Windows.Interop;
using OBDAVIO.Dialogs;


namespace OBDAVIO.Functions
{
    public static class CommonScanFunctions
    {
        #region Display Part
        /// <summary>
        /// Process-wide option state shared by the report methods below; since those methods take
        /// no parameters, a caller must assign the matching field before calling RunReportCommand,
        /// ChangeReportLayout, ChangeReportZoom or ChangeReportPage.
        /// </summary>
        public static DropAction currentDropAction = new DropAction();
        public static ReportOption currentReportOption = new ReportOption();
        public static ZoomOption currentZoomOption = new ZoomOption();
        public static LayoutOption currentLayoutOption = new LayoutOption();
        public static PagingOption currentPagingOption = new PagingOption();

        /// <summary>
        /// Reports the panel's current rendered size; mode 1 selects dp2 and every other value (0,
        /// 2, -1) selects dp3, and both dimensions are zero until WPF has laid the panel out.
        /// </summary>
        public static System.Windows.Size SetParentSize(int mode)
        {
            DockPanel dp = null;
            if (mode == 1)
            {
                dp = MyApp.AppMainWindow.dp2;
            }
            else
            {
                dp = MyApp.AppMainWindow.dp3;
            }
            return new System.Windows.Size(dp.ActualWidth, dp.ActualHeight);
        }

        /// <summary>
        /// Puts the ribbon into compare mode by showing and selecting the compare tab while
        /// collapsing both scan tabs and the top bar's close button.
        /// </summary>
        public static void VisibleCompareTab()
        {
            MyApp.AppMainWindow.ribbon.tabCompare.Visibility = Visibility.Visible;
            MyApp.AppMainWindow.ribbon.tabCompare.IsSelected = true;
            MyApp.AppMainWindow.ribbon.tabScan.Visibility = Visibility.Collapsed;
            MyApp.AppMainWindow.ribbon.tabGaitScan_Advanced.Visibility = Visibility.Collapsed;
            MyApp.AppMainWindow.myTopbarInfoControl1.btnClose.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Only the child at index 0 is inspected, so any later children are ignored; an empty
        /// panel yields null rather than throwing.
        /// </summary>
        public static Type GetPanelType(int mode)
        {
            DockPanel dp = null;
            if (mode == 1)
            {
                dp = MyApp.AppMainWindow.dp2;
            }
            else
            {
                dp = MyApp.AppMainWindow.dp3;
            }
            if (dp.Children.Count > 0)
            {
                UIElement elementChild = dp.Children[0];
                return elementChild.GetType();
            }
            else
            { 
                return null; 
            }
        }

        /// <summary>
        /// The comparison is exact, so a subclass of CommonDisplayControl gives false, and an empty
        /// panel (null type) also gives false.
        /// </summary>
        public static bool IsTypeofFlatbed(int mode)
        {
            if (GetPanelType(mode) == typeof(CommonDisplayControl))
            { return true; }
            else
            { return false; }
        }

        public static bool IsTypeofGaitScan(int mode)
        {
            if (GetPanelType(mode) == typeof(DynamicScanControl))
            { return true; }
            else
            { return false; }
        }

        /// <summary>
        /// Returns dp2's child only when its exact runtime type is ReportViewerControl; before the
        /// main window exists, or while another control is shown, the result is null and the report
        /// methods below skip their work.
        /// </summary>
        public static ReportViewerControl GetReportViewerControl()
        {
            if (MyApp.AppMainWindow != null)
            {
                UIElement elementChild = MyApp.AppMainWindow.Dp2Children;
                if (elementChild.GetType() == typeof(ReportViewerControl)) 
                {
                    return (ReportViewerControl)elementChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetReportViewerControl, matching MediaPlayerControl exactly and returning
        /// null for any other dp2 content.
        /// </summary>
        public static MediaPlayerControl GetMediaPlayerControl()
        {
            if (MyApp.AppMainWindow != null)
            {
                UIElement elementChild = MyApp.AppMainWindow.Dp2Children;
                if (elementChild.GetType() == typeof(MediaPlayerControl))
                {
                    return (MediaPlayerControl)elementChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Dispatches on currentReportOption; any option other than Print, ExportPDF or FullScreen
        /// does nothing.
        /// </summary>
        public static void RunReportCommand()
        {
            ReportViewerControl rcontrol = GetReportViewerControl();
            if (rcontrol != null)
            {
                if (currentReportOption == ReportOption.Print)
                {
                    rcontrol.objReportViewer.PrintDialog();
                }
                else if (currentReportOption == ReportOption.ExportPDF)
                {
                    rcontrol.ExportPDF(); 
                }
                else if (currentReportOption == ReportOption.FullScreen)
                {
                    OBDAVIO.Dialogs.ReportViewerDialog dg = new OBDAVIO.Dialogs.ReportViewerDialog();
                    dg.Owner = MyApp.AppMainWindow;
                    bool? result = dg.ShowDialog();
                    // Only a false dialog result rebuilds the host: the viewer is wrapped in a
                    // fresh WindowsFormsHost and that host is added to the control's LayoutRoot,
                    // while true or null results add nothing.
                    if (result == false)
                    {
                        System.Windows.Forms.Integration.WindowsFormsHost myHost = new System.Windows.Forms.Integration.WindowsFormsHost();
                        myHost.Child = rcontrol.objReportViewer;
                        rcontrol.LayoutRoot.Children.Add(myHost);
                    }
                }
            }
        }
        /// <summary>
        /// Filled as a side effect of RunReportSendPDFEmail; when no report viewer is shown they
        /// keep whatever values they held before.
        /// </summary>
        public static string strPatientEmail { get; set; }
        public static string strDoctorName { get; set; }
        /// <summary>
        /// Returns the name produced by SaveEmailPDF, or an empty string when dp2 is not showing a
        /// report, so callers can test for empty before sending anything.
        /// </summary>
        public static string RunReportSendPDFEmail()
        {
            string fileName = "";
            ReportViewerControl rcontrol = GetReportViewerControl();

            if (rcontrol != null)
            {
                fileName = rcontrol.SaveEmailPDF();
                strPatientEmail = rcontrol.strPatientEmail;
                strDoctorName = rcontrol.strDoctorName;
            }

            return fileName;
        }
        /// <summary>
        /// Applies the display mode for PrintLayout or NormalLayout and leaves it unchanged for
        /// other options; zoom is re-applied afterwards in every case so the chosen zoom holds
        /// after the mode switch.
        /// </summary>
        public static void ChangeReportLayout()
        {
            ReportViewerControl rcontrol = GetReportViewerControl();

            if (rcontrol != null)
            {
                if (currentLayoutOption == LayoutOption.PrintLayout)
                {
                    rcontrol.objReportViewer.SetDisplayMode(DisplayMode.PrintLayout);
                }
                else if (currentLayoutOption == LayoutOption.NormalLayout)
                {
                    rcontrol.objReportViewer.SetDisplayMode(DisplayMode.Normal);
                }
            }

            ChangeReportZoom();
        }

        /// <summary>
        /// For the percentage options ZoomMode is set to Percent first, since the viewer applies
        /// ZoomPercent only in that mode; options outside these five leave the zoom as it was.
        /// </summary>
        public static void ChangeReportZoom()
        {
            ReportViewerControl rcontrol = GetReportViewerControl();

            if (rcontrol != null)
            {
                if (currentZoomOption == ZoomOption.PageWidth)
                {
                    rcontrol.objReportViewer.ZoomMode = ZoomMode.PageWidth;
                }
                else if (currentZoomOption == ZoomOption.WholePage)
                {
                    rcontrol.objReportViewer.ZoomMode = ZoomMode.FullPage;
                }
                else if (currentZoomOption == ZoomOption._150)
                {
                    rcontrol.objReportViewer.ZoomMode = ZoomMode.Percent;
                    rcontrol.objReportViewer.ZoomPercent = 150;
                }
                else if (currentZoomOption == ZoomOption._100)
                {
                    rcontrol.objReportViewer.ZoomMode = ZoomMode.Percent;
                    rcontrol.objReportViewer.ZoomPercent = 100;
                }
                else if (currentZoomOption == ZoomOption._75)
                {
                    rcontrol.objReportViewer.ZoomMode = ZoomMode.Percent;
                    rcontrol.objReportViewer.ZoomPercent = 75;
                }
            }
        }

        /// <summary>
        /// Moves the viewer's page and keeps the four navigation buttons consistent with it. For
        /// example, with TotalPages 3 and the viewer on page 2, Next moves to page 3, enables First
        /// and Previous, then disables Last and Next because the page now equals the total.
        /// </summary>
        public static void ChangeReportPage()
        {
            ReportViewerControl rcontrol = GetReportViewerControl();

            if (rcontrol != null)
            {
                if (currentPagingOption == PagingOption.First)
                {
                    rcontrol.objReportViewer.CurrentPage = 1;
                    MyApp.AppMainWindow.ribbon.btnPageFirst.IsEnabled = false;
                    MyApp.AppMainWindow.ribbon.btnPageLast.IsEnabled = true;
                    MyApp.AppMainWindow.ribbon.btnPagePrev.IsEnabled = false;
                    MyApp.AppMainWindow.ribbon.btnPageNext.IsEnabled = true;
                }
                else if (currentPagingOption == PagingOption.Last)
                {
                    rcontrol.objReportViewer.CurrentPage = rcontrol.TotalPages;
                    MyApp.AppMainWindow.ribbon.btnPageFirst.IsEnabled = true;
                    MyApp.AppMainWindow.ribbon.btnPageLast.IsEnabled = false;
                    MyApp.AppMainWindow.ribbon.btnPagePrev.IsEnabled = true;
                    MyApp.AppMainWindow.ribbon.btnPageNext.IsEnabled = false;
                }
                else if (currentPagingOption == PagingOption.Next)
                {
                    // The bound check keeps Next from going past the last page; on the last page
                    // no step happens, but Last and Next are still disabled by the check that
                    // follows.
                    if (rcontrol.objReportViewer.CurrentPage < rcontrol.TotalPages)
                    {
                        rcontrol.objReportViewer.CurrentPage++;
                        MyApp.AppMainWindow.ribbon.btnPageFirst.IsEnabled = true;
                        MyApp.AppMainWindow.ribbon.btnPagePrev.IsEnabled = true;
                    }
                    if (rcontrol.objReportViewer.CurrentPage == rcontrol.TotalPages)
                    {
                        MyApp.AppMainWindow.ribbon.btnPageLast.IsEnabled = false;
                        MyApp.AppMainWindow.ribbon.btnPageNext.IsEnabled = false;
                    }
                }
                else if (currentPagingOption == PagingOption.Previous)
                {
                    // Previous never goes below page 1; when already on page 1 it only disables
                    // First and Previous.
                    if (rcontrol.objReportViewer.CurrentPage > 1)
                    {
                        rcontrol.objReportViewer.CurrentPage--;
                        MyApp.AppMainWindow.ribbon.btnPageLast.IsEnabled = true;
                        MyApp.AppMainWindow.ribbon.btnPageNext.IsEnabled = true;
                    }
                    if (rcontrol.objReportViewer.CurrentPage == 1)
                    {
                        MyApp.AppMainWindow.ribbon.btnPageFirst.IsEnabled = false;
                        MyApp.AppMainWindow.ribbon.btnPagePrev.IsEnabled = false;
                    }
                }

                // Refreshed for every option, including ones matched by no branch, and formatted
                // with the invariant culture so the numbers read the same in every locale.
                MyApp.AppMainWindow.ribbon.tbPageInfo.Text = "Page " + rcontrol.objReportViewer.CurrentPage.ToString(CultureInfo.InvariantCulture) + " of " + rcontrol.TotalPages.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Returns an empty string for a null patient or empty gender. The size string follows the
        /// app's current shoe-size unit, and a unit matching none of the four branches leaves it
        /// empty, giving for example "Men's - ".
        /// </summary>
        public static string GetShoeSize(Facade.Patient objPatient)
        {
            if (objPatient == null) return "";
            if (string.IsNullOrEmpty(objPatient.Gender)) return "";

            string shoesizes = "";
            string genderMF = "";
            if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.US)
            {
                shoesizes = objPatient.USSizes;
            }
            else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.Euro)
            {
                shoesizes = objPatient.EURSizes;
            }
            else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.UK)
            {
                shoesizes = objPatient.UKSizes;
            }
            else if (AppSettings.CurrentShoeSizeUnitMode == ShoeSizeUnit.Aus)
            {
                shoesizes = objPatient.AUSSizes;
            }

            // Gender is known to be non-empty here, so taking its first character cannot go out of
            // range. Only "F" or "f" gives Women's, and any other letter gives Men's, so with
            // Gender "female", the Euro unit and EURSizes "38" the result is "Women's - 38".
            if (objPatient.Gender.Substring(0, 1).ToUpper() == "F")
            {
                genderMF = "Women's";
            }
            else
            {
                genderMF = "Men's";
            }
            return genderMF + " - " + shoesizes;
        }
        
        public static bool AddScanToReivew(Facade.Scan scan, string comments)
        {
            return true;
        }
        #endregion
    }
}
