/*
 * Shows a stored resource in the main window's dp2 panel and tears it down again. Open takes the
 * bytes from the list item or loads them by ResourceId, writes them to a uniquely named file in
 * the local temp folder and hosts a viewer chosen by ResourceType on that file, also recording the
 * viewer in Dp2Children. CloseMedia disposes the viewer that is dp2's first child, and the Get
 * methods return the current viewer when its type matches exactly, or null.
 */
using Facade;
using System;
using System.Windows;
using System.Windows.Forms.Integration;

namespace OBDAVIO.Functions
{
    public static class ResourceFunctions
    {
        public static void Open(ListViewResourceData obj)
        {
            // Loaded only when the list item carries no bytes; its Data is dropped once the file
            // is written.
            var resource = new Resource();
            MyApp.AppMainWindow.ribbon.btnCloseResources.IsEnabled = true;
            MyApp.AppMainWindow.ribbon.btnFullScreenResources.IsEnabled = true;
            MyApp.AppMainWindow.dp2.Children.Clear();


            var stream = new System.IO.MemoryStream();
            if (obj.Data != null)
            {
                stream.Write(obj.Data, 0, obj.Data.Length);
            }
            else
            {
                resource.ResourceId = obj.ResourceId;
                resource.Load();
                stream.Write(resource.Data, 0, resource.Data.Length);
            }


            Facade.Helper.DeleteFiles(TCSAppBase.AppBaseSettings.AppLocalTempPath, true,
                "*.pdf|*.wmv|*.avi|*.mpg|*.mpeg|*.png|*.jpg|*.bmp|*.jpeg|*.tif|*.mp3|*.mp4|*.mkv|*.dat|*.doc|*.wma"); // delete the temp files

            System.IO.FileStream fs = null;
            // The GUID keeps each file name unique: a resource named guide.pdf becomes
            // ~temp<guid>.pdf in AppLocalTempPath.
            var uniqueid = Guid.NewGuid();
            var fileExtension = $"~temp{uniqueid}{System.IO.Path.GetExtension(obj.FileName)}";
            var filename = System.IO.Path.Combine(TCSAppBase.AppBaseSettings.AppLocalTempPath, fileExtension);
            try
            {
                // If the file cannot be opened the error is logged and Open returns with dp2
                // already cleared and the ribbon buttons already enabled.
                fs = System.IO.File.OpenWrite(filename);
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);
                return;
            }

            stream.WriteTo(fs);
            fs.Flush();
            fs.Close();
            stream.Close();
            resource.Data = null;

            if (obj.ResourceType == "A" || obj.ResourceType == "V")
            {
                var objMediaPlayerControl = new MediaPlayerControl { URL = filename, ResourceName = obj.ResourceName };
                MyApp.AppMainWindow.Dp2Children = objMediaPlayerControl;
                MyApp.AppMainWindow.dp2.Children.Add(objMediaPlayerControl);
            }
            else if (obj.ResourceType == "P" && obj.FileName.ToLower().Contains(".pdf"))
            {
                // The PDF viewer is a Windows Forms control, so it is wrapped in a
                // WindowsFormsHost to sit in the WPF panel.
                var pdfViewer = new PDFViewerControl(filename);
                var host = new WindowsFormsHost { Child = pdfViewer };
                MyApp.AppMainWindow.Dp2Children = host;
                MyApp.AppMainWindow.dp2.Children.Add(host);
            }
            else if (obj.ResourceType == "I")
            {
                var objImageControl = new ImageViewerControl();
                objImageControl.PreviewImage(filename);
                MyApp.AppMainWindow.Dp2Children = objImageControl;
                MyApp.AppMainWindow.dp2.Children.Add(objImageControl);
            }
        }

        /// <summary>
        /// Only dp2's first child is checked and types are compared exactly, so a subclass of a
        /// viewer is not disposed; disposed controls stay in dp2.
        /// </summary>
        public static void CloseMedia()
        {
            if (MyApp.AppMainWindow != null)
            {
                if (MyApp.AppMainWindow.dp2.Children.Count > 0)
                {
                    if (MyApp.AppMainWindow.dp2.Children[0].GetType() == typeof(MediaPlayerControl))
                    {
                        var objMedia = (MediaPlayerControl)MyApp.AppMainWindow.dp2.Children[0];
                        objMedia.Dispose();
                    }
                    else if (MyApp.AppMainWindow.dp2.Children[0].GetType() == typeof(WindowsFormsHost))
                    {
                        var objHost = (WindowsFormsHost)MyApp.AppMainWindow.dp2.Children[0];
                        // The PDF viewer is released through DisposeIt before its host is
                        // disposed.
                        if (objHost.Child.GetType() == typeof(PDFViewerControl))
                        {
                            var objPdf = (PDFViewerControl)objHost.Child;
                            objPdf.DisposeIt();
                            objHost.Dispose();
                            objHost = null;
                        }
                    }
                    else if (MyApp.AppMainWindow.dp2.Children[0].GetType() == typeof(ImageViewerControl))
                    {
                        var objImage = (ImageViewerControl)MyApp.AppMainWindow.dp2.Children[0];
                        objImage.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Reads dp2.Children directly rather than Dp2Children.
        /// </summary>
        public static MediaPlayerControl GetMediaPlayerControl()
        {
            if (MyApp.AppMainWindow.dp2.Children.Count > 0)
            {
                if (MyApp.AppMainWindow.dp2.Children[0].GetType() == typeof(MediaPlayerControl))
                {
                    return (MediaPlayerControl)MyApp.AppMainWindow.dp2.Children[0];
                }
            }
            return null;
        }

        public static ThumbnailViewerControl GetThumbnailViewerControl()
        {
            if (MyApp.AppMainWindow != null)
            {
                return MyApp.AppMainWindow.ObjThumbnailViewerControl;
            }
            return null;
        }

        /// <summary>
        /// Reads Dp2Children, the control recorded by Open, and unwraps the WindowsFormsHost to
        /// return the PDF viewer inside.
        /// </summary>
        public static PDFViewerControl GetPDFViewerControl()
        {
            if (MyApp.AppMainWindow != null)
            {
                var host = MyApp.AppMainWindow.Dp2Children;
                if (host.GetType() == typeof(WindowsFormsHost))
                {
                    WindowsFormsHost winformhost = (WindowsFormsHost)host;
                    if (winformhost.Child.GetType() == typeof(PDFViewerControl))
                    {
                        return (PDFViewerControl)winformhost.Child;
                    }
                }
            }
            return null;
        }
    }
}
