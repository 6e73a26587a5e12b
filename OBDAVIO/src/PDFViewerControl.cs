/*
 * Hosts an ActiveX control inside a WinForms UserControl to display the file passed to the
 * constructor. The constructor creates and docks the host, then asks it to load the file through a
 * late-bound reflection call. If loading fails, the user sees a message and the content is
 * replaced by a web browser. If it succeeds, a panel is laid over the host, 15 pixels narrower,
 * and the host's Resize handler keeps it aligned. DisposeIt releases the host before disposing the
 * control itself.
 */
using DataAccess;
using System;
using System.Windows.Forms;
using welvario.logger;
using System.Reflection;
using System.Globalization;
using TeltaTec.Resources;

namespace OBDAVIO
{
    public  partial class PDFViewerControl : UserControl
    {
        private Panel objPanel;
        public PdfAxHost viewer;
        
        public PDFViewerControl()
        {
            this.AllowDrop = true;
        }

        public void DisposeIt()
        {
            if (viewer != null)
            {
                viewer.Dispose();
                viewer.Clear();
                viewer = null;
            }
            this.Dispose(true);
        }
        public PDFViewerControl(string fileName)
        {
           
            if (viewer != null)
            {                                    
                viewer.Dispose();
            }
            

            viewer = new PdfAxHost();
            this.Controls.Add(viewer);
            viewer.Dock = DockStyle.Fill;
            viewer.Resize += new EventHandler(viewer_Resize);                                    

            // A false result means the reflective call threw; the exception is already logged, so
            // only the user message and the browser fallback remain.
            if (!viewer.LoadFile(fileName))
            {
                // Removes the host so that the browser added below fills the control on its own.
                this.Controls.Clear();
                MessageBox.Show(Strings.OBDAVIO_PDFViewerControl_MessageBox_InstallPDFReader, Strings.TCS_MessageBox_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                WebBrowser objWeb = new WebBrowser();
                objWeb.Dock = DockStyle.Fill;
                objWeb.Navigate(new Uri("http://get.adobe.com/reader/"));
                this.Controls.Add(objWeb);
            }
            else
            {
                Panel objPanel = new Panel();
                this.Controls.Add(objPanel);
                objPanel.BringToFront();
                objPanel.Left = viewer.Left;
                objPanel.Top = viewer.Top;
                objPanel.Height = viewer.Height;
                // The overlay leaves the rightmost 15 pixels of the host uncovered; viewer_Resize
                // repeats the same arithmetic so the gap survives resizing.
                objPanel.Width = viewer.Width - 15;
                viewer.SendToBack();
                this.objPanel = objPanel;
                this.objPanel.BringToFront();
            }
        }

        /// <summary>
        /// Realigns the overlay with the host after each resize; objPanel stays null when loading
        /// failed, so nothing happens in that case.
        /// </summary>
        private void viewer_Resize(object sender, EventArgs e)
        {
            if (objPanel != null)
            {
                objPanel.Left = ((PdfAxHost)sender).Left;
                objPanel.Top = ((PdfAxHost)sender).Top;
                objPanel.Height = ((PdfAxHost)sender).Height;
                objPanel.Width = ((PdfAxHost)sender).Width - 15;
            }
        }
        public class PdfAxHost : AxHost
        {
            private object _ocx;

            public object ocx
            {
                get { return _ocx; }
                set { _ocx = value; }
            }

            public PdfAxHost()
                : base("ca8a9780-280d-11cf-a24d-444553540000")
            {
            }         
                        
            protected override void AttachInterfaces()
            {
                // Keeps the underlying control object once AxHost creates it, because LoadFile
                // invokes members on it by name.
                _ocx = GetOcx();
            }

            public bool LoadFile(string fileName)
            {
                try
                {
                    // Reading Handle forces the window and the ActiveX control to be created, so
                    // _ocx is set before it is used on the next line.
                    var intPrt = base.Handle;
                    _ocx.GetType().InvokeMember("LoadFile", BindingFlags.InvokeMethod, null, _ocx, new object[] { fileName }, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception ex)
                {
                    LoggerAsync.Current.LogFatalError(ex);
                    return false;
                }
            }

            public void Clear()
            {
                this.DestroyHandle();
            }
        }
    }
}
