/*
 * Runs one flatbed foot scan per call and feeds the result into a FlatbedScanningDialog and the
 * shared Data.ScanData.Current record. ScanRight and ScanLeft are the entry points: they set the
 * prompt text, disable the pressed scan button and call StartScanning. StartScanning captures the
 * bitmap on a BackgroundWorker and does all image work and UI updates in the completion handler,
 * which stores the image, adds a display control and picks the next button to enable and focus.
 * The dialog's RightIsScanned and LeftIsScanned flags carry progress between calls and decide when
 * auto-save may start.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace OBDAVIO.Functions
{
    public static class FlatbedScanningFunctions
    {
        /// <summary>
        /// Each call builds a new display control, shows a busy label and an indeterminate progress
        /// bar, starts the dialog's scanning timer and runs the capture off the UI thread. On every
        /// path the completion handler either stops the scanning timer or, when auto-save applies,
        /// stops it and starts the auto-save timer instead. Failure paths re-enable a scan button
        /// so the user can retry, since the callers disable the pressed one first.
        /// </summary>
        public static void StartScanning(Dialogs.FlatbedScanningDialog flatbedScanningDialog, Data.LeftOrRight leftOrRight)
        {
            try
            {
                // A fresh control per scan; its objDrawingFootBitmap performs the capture and
                // holds the processed image, and on success the control itself is placed in the
                // dialog.
                var objDisplayFootBitmapControl = new DisplayFootBitmapControl();

                flatbedScanningDialog.lblProgress.Content = TeltaTec.Resources.Strings.TCS_FlatbedScanningFunctions_lblProgress_PleaseWaitScanning;

                flatbedScanningDialog.progressBar.IsIndeterminate = true;
                flatbedScanningDialog.StartTimerScanning();

                // Written by the worker thread and read by the completion handler, which runs only
                // after DoWork has finished, so it sees either the captured bitmap or null.
                System.Drawing.Bitmap bmp = null;

                using (var backgroundWorker = new BackgroundWorker())
                {
                    // StartScan runs on a thread-pool thread so the dialog stays responsive; no UI
                    // object is touched here.
                    backgroundWorker.DoWork += (s, args) =>
                    {
                        bmp = objDisplayFootBitmapControl.objDrawingFootBitmap.StartScan();
                    };

                    // Raised after DoWork ends, on the thread that called RunWorkerAsync, which is
                    // why the dialog's controls are changed directly in this handler.
                    backgroundWorker.RunWorkerCompleted += (s, args) =>
                    { 
                        flatbedScanningDialog.lblProgress.Content = TeltaTec.Resources.Strings.TCS_FlatbedScanningFunctions_lblProgress_PleaseWaitProcessing;

                        // A null bitmap means the capture produced nothing: this side's scan
                        // button is re-enabled, the timer stopped and the error text shown,
                        // leaving the scanned flags unchanged.
                        if (bmp == null)
                        {
                            if (leftOrRight == Data.LeftOrRight.Right)
                            {
                                flatbedScanningDialog.btnScanRight.IsEnabled = true;
                            }
                            else
                            {
                                flatbedScanningDialog.btnScanLeft.IsEnabled = true;
                            }

                            flatbedScanningDialog.timerScanning?.Stop();
                            flatbedScanningDialog.lblProgress.Content = TeltaTec.Resources.Strings.TCS_FlatbedScanningFunctions_lblProgress_Error;
                            flatbedScanningDialog.progressBar.IsIndeterminate = false;
                            return;
                        }

                        // A null Globals.Flatbed is treated the same as an empty capture, even
                        // when a bitmap was returned.
                        if (Data.Globals.Flatbed == null)
                        {
                            if (leftOrRight == Data.LeftOrRight.Right)
                            {
                                flatbedScanningDialog.btnScanRight.IsEnabled = true;
                            }
                            else
                            {
                                flatbedScanningDialog.btnScanLeft.IsEnabled = true;
                            }

                            flatbedScanningDialog.timerScanning?.Stop();
                            flatbedScanningDialog.lblProgress.Content = TeltaTec.Resources.Strings.TCS_FlatbedScanningFunctions_lblProgress_Error;
                            flatbedScanningDialog.progressBar.IsIndeterminate = false;
                            return;
                        }

                        // Processing order is convert to BitmapSource, CropImage with 0.5f, rotate
                        // for the left foot, then CorrectImage; each later step is skipped when an
                        // earlier one yields null, and a null at the end is reported as a bad
                        // scan.
                        objDisplayFootBitmapControl.objDrawingFootBitmap.objBitmapSource = BitmapHelper.CropImage(0.5f,
                            ImageProcessing.ConvertBitmapToBitmapSource(bmp));

                        // Only left-foot scans are turned 180 degrees before correction.
                        if (leftOrRight == Data.LeftOrRight.Left)
                        {
                            if (objDisplayFootBitmapControl.objDrawingFootBitmap.objBitmapSource != null)
                            {
                                objDisplayFootBitmapControl.objDrawingFootBitmap.objBitmapSource = BitmapHelper.Rotate180(objDisplayFootBitmapControl.objDrawingFootBitmap.objBitmapSource);
                            }
                        }

                        if (objDisplayFootBitmapControl.objDrawingFootBitmap.objBitmapSource != null)
                        {
                            objDisplayFootBitmapControl.objDrawingFootBitmap.objBitmapSource =
                                ImageProcessing.CorrectImage(
                                    objDisplayFootBitmapControl.objDrawingFootBitmap.objBitmapSource);
                        }

                        // Disposed after every step that reads it; only the BitmapSource is used
                        // from here on.
                        bmp.Dispose();


                        // A null result shows a bad-scan message box and rolls back the scanned
                        // state instead of storing anything.
                        if (objDisplayFootBitmapControl.objDrawingFootBitmap.objBitmapSource == null)
                        {
                            System.Windows.MessageBox.Show(TeltaTec.Resources.Strings.TCS_FlatbedScanningFunctions_MessageBox_BadScan,
                                TeltaTec.Resources.Strings.TCS_MessageBox_Title, MessageBoxButton.OK,
                                System.Windows.MessageBoxImage.Hand);


                            // The foot whose image was cleared for this scan no longer counts as
                            // scanned.
                            if (leftOrRight == Data.LeftOrRight.Right)
                            {
                                flatbedScanningDialog.RightIsScanned = false;
                                if (Data.ScanData.Current.LeftFlatbedData != null)
                                {
                                    Data.ScanData.Current.LeftFlatbedData.IsScanned = false;
                                }
                            }
                            else
                            {
                                flatbedScanningDialog.LeftIsScanned = false;
                                if (Data.ScanData.Current.RightFlatbedData != null)
                                {
                                    Data.ScanData.Current.RightFlatbedData.IsScanned = false;
                                }
                            }

                            // Picks the next prompt, right first. For example, a failed left
                            // rescan after a good right scan leaves RightIsScanned true and
                            // LeftIsScanned false, so the second branch enables and focuses
                            // scan-left. Since the failing side's flag was just cleared, one of
                            // the two branches always runs.
                            if (!flatbedScanningDialog.RightIsScanned)
                            {
                                flatbedScanningDialog.btnReScanRight.IsEnabled = false;
                                flatbedScanningDialog.btnScanLeft.IsEnabled = false;
                                flatbedScanningDialog.btnScanRight.IsEnabled = true;
                                flatbedScanningDialog.currentCommandType = Dialogs.ScanCommandType.Right;
                                flatbedScanningDialog.PlayAudio();
                                flatbedScanningDialog.progressBar.IsIndeterminate = false;
                                DependencyObject scope =
                                    FocusManager.GetFocusScope(flatbedScanningDialog);
                                FocusManager.SetFocusedElement(scope, flatbedScanningDialog.btnScanRight);

                            }
                            else if (!flatbedScanningDialog.LeftIsScanned)
                            {
                                flatbedScanningDialog.btnReScanRight.IsEnabled = true;
                                flatbedScanningDialog.btnScanLeft.IsEnabled = true;
                                flatbedScanningDialog.btnScanRight.IsEnabled = false;
                                flatbedScanningDialog.currentCommandType = Dialogs.ScanCommandType.Left;
                                flatbedScanningDialog.PlayAudio();
                                flatbedScanningDialog.progressBar.IsIndeterminate = false;
                                DependencyObject scope =
                                    FocusManager.GetFocusScope(flatbedScanningDialog);
                                FocusManager.SetFocusedElement(scope, flatbedScanningDialog.btnScanLeft);
                            }
                            flatbedScanningDialog.StopTimerScanning();
                        }
                        else
                        {
                            // Records the whole image as the original rectangle; a 1200 x 1600
                            // pixel result gives Int32Rect(0, 0, 1200, 1600).
                            objDisplayFootBitmapControl.objDrawingFootBitmap.OriginalRectangle = new System.Windows.Int32Rect(0, 0,
                                objDisplayFootBitmapControl.objDrawingFootBitmap.objBitmapSource.PixelWidth,
                                objDisplayFootBitmapControl.objDrawingFootBitmap.objBitmapSource.PixelHeight);

                            if (!flatbedScanningDialog.commonDisplayControl.dpLeft.Children.Contains(
                                objDisplayFootBitmapControl))
                            {
                                // The drawing object gets the control's own dpMain panel as its
                                // parent before the control is placed in the dialog.
                                objDisplayFootBitmapControl.objDrawingFootBitmap.parent =
                                    objDisplayFootBitmapControl.dpMain;

                                // A right-foot scan is stored in LeftFlatbedData, shown in dpLeft
                                // and tagged LeftOrRight.Right; the branch below mirrors this for
                                // the left foot with RightFlatbedData and dpRight. The FlatbedData
                                // record is created on first use and reused on rescans.
                                if (leftOrRight == Data.LeftOrRight.Right)
                                {
                                    if (Data.ScanData.Current.LeftFlatbedData == null)
                                    {
                                        Data.ScanData.Current.LeftFlatbedData =
                                            new Data.FlatbedData();
                                    }

                                    flatbedScanningDialog.commonDisplayControl.dpLeft.Children.Add(
                                        objDisplayFootBitmapControl);

                                    Data.ScanData.Current.LeftFlatbedData.IsScanned = true;
                                    // OriginalBitmapSource keeps the processed image itself, while
                                    // ScannedImage holds its byte form.
                                    Data.ScanData.Current.LeftFlatbedData.OriginalBitmapSource =
                                        objDisplayFootBitmapControl.objDrawingFootBitmap.objBitmapSource;
                                    Data.ScanData.Current.LeftFlatbedData.ScannedImage =
                                        Facade.Helper.ConvertImageToByte(objDisplayFootBitmapControl
                                            .objDrawingFootBitmap.objBitmapSource);

                                    // The chained assignment gives the drawing object and the
                                    // application-wide Globals.LeftOrRight the same side.
                                    objDisplayFootBitmapControl.objDrawingFootBitmap.currentLeftOrRight =
                                        Data.Globals.LeftOrRight = Data.LeftOrRight.Right;

                                    flatbedScanningDialog.RightIsScanned = true;
                                    // With auto-save on and both feet done, the scanning timer is
                                    // swapped for the auto-save timer and the method returns
                                    // before any button changes.
                                    if (flatbedScanningDialog.RightIsScanned && flatbedScanningDialog.LeftIsScanned)
                                    {
                                        if (Model.AppSettings.ScanAutoSave)
                                        {
                                            flatbedScanningDialog.StopTimerScanning();
                                            flatbedScanningDialog.StarttimerAutoSave();
                                            return;
                                        }
                                    }

                                    // With only the right foot done, rescan-right and scan-left
                                    // are enabled, scan-right stays off and the left prompt is
                                    // played and shown. If the left foot is already done and
                                    // auto-save is off, only the scanning timer is stopped below.
                                    if (!flatbedScanningDialog.LeftIsScanned)
                                    {
                                        flatbedScanningDialog.btnReScanRight.IsEnabled = true;
                                        flatbedScanningDialog.btnScanLeft.IsEnabled = true;
                                        flatbedScanningDialog.btnScanRight.IsEnabled = false;
                                        flatbedScanningDialog.currentCommandType = Dialogs.ScanCommandType.Left;
                                        flatbedScanningDialog.PlayAudio();
                                        flatbedScanningDialog.DialogText = TeltaTec.Resources.Strings.TCS_FlatbedScanningFunctions_DialogText_PressScanLeftReady;
                                        flatbedScanningDialog.progressBar.IsIndeterminate = false;
                                        DependencyObject scope =
                                            FocusManager.GetFocusScope(flatbedScanningDialog);
                                        FocusManager.SetFocusedElement(scope,
                                            flatbedScanningDialog.btnScanLeft);
                                    }
                                }
                                else
                                {
                                    if (Data.ScanData.Current.RightFlatbedData == null)
                                    {
                                        Data.ScanData.Current.RightFlatbedData =
                                            new Data.FlatbedData();
                                    }

                                    flatbedScanningDialog.commonDisplayControl.dpRight.Children.Add(
                                        objDisplayFootBitmapControl);

                                    Data.ScanData.Current.RightFlatbedData.IsScanned = true;
                                    Data.ScanData.Current.RightFlatbedData.OriginalBitmapSource =
                                        objDisplayFootBitmapControl.objDrawingFootBitmap.objBitmapSource;
                                    Data.ScanData.Current.RightFlatbedData.ScannedImage =
                                        Facade.Helper.ConvertImageToByte(objDisplayFootBitmapControl
                                            .objDrawingFootBitmap.objBitmapSource);

                                    objDisplayFootBitmapControl.objDrawingFootBitmap.currentLeftOrRight =
                                        Data.Globals.LeftOrRight = Data.LeftOrRight.Left;

                                    flatbedScanningDialog.LeftIsScanned = true;
                                    // These buttons are set before the auto-save check, so they
                                    // are in place even when auto-save takes over.
                                    if (flatbedScanningDialog.RightIsScanned && flatbedScanningDialog.LeftIsScanned)
                                    {
                                        flatbedScanningDialog.btnScanLeft.IsEnabled = false;
                                        flatbedScanningDialog.btnReScanLeft.IsEnabled = true;
                                        flatbedScanningDialog.btnSave.IsEnabled = true;

                                        if (Model.AppSettings.ScanAutoSave)
                                        {
                                            flatbedScanningDialog.StopTimerScanning();
                                            flatbedScanningDialog.StarttimerAutoSave();
                                            return;
                                        }

                                        // Without auto-save the user finishes manually: the
                                        // completion text is shown and focus moves to Save.
                                        flatbedScanningDialog.DialogText = TeltaTec.Resources.Strings.TCS_FlatbedScanningFunctions_DialogText_ScanningComplete;
                                        flatbedScanningDialog.progressBar.IsIndeterminate = false;
                                        DependencyObject scope =
                                            FocusManager.GetFocusScope(flatbedScanningDialog);
                                        FocusManager.SetFocusedElement(scope, flatbedScanningDialog.btnSave);
                                    }
                                }
                            }

                            // Reached by every success path that did not hand over to auto-save.
                            flatbedScanningDialog.StopTimerScanning();
                        }
                    };

                    // Returns at once; the completion handler does the rest after StartScanning
                    // has returned.
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                // Only exceptions raised while setting up and starting the worker reach this
                // handler, because both worker handlers run after the try block has been left.
                welvario.logger.LoggerAsync.Current.LogError(ex);
            }
        }

        /// <summary>
        /// Starts a right-foot scan, treated as a rescan when RightIsScanned is already set.
        /// </summary>
        public static void ScanRight(Dialogs.FlatbedScanningDialog flatbedScanningDialog)
        {
            if (flatbedScanningDialog.RightIsScanned)
            {
                // A rescan removes the previous right-foot control from dpLeft, where
                // StartScanning puts right-foot results, and stops the auto-save timer that
                // StartScanning starts once both feet are scanned.
                flatbedScanningDialog.currentCommandType = Dialogs.ScanCommandType.ReScanRight;
                flatbedScanningDialog.PlayAudio();
                flatbedScanningDialog.DialogText = TeltaTec.Resources.Strings.TCS_FlatbedScanningFunctions_DialogText_RescanRightFoot;
                flatbedScanningDialog.commonDisplayControl.dpLeft.Children.Clear();
                flatbedScanningDialog.StoptimerAutoSave();
            }
            else
            {
                flatbedScanningDialog.DialogText = TeltaTec.Resources.Strings.TCS_FlatbedScanningFunctions_DialogText_RightFoot;
            }

            // The scan button is disabled before starting so a second press cannot start another
            // scan; StartScanning decides which buttons to enable afterwards.
            flatbedScanningDialog.Result = "Scan";
            flatbedScanningDialog.btnScanRight.IsEnabled = false;
            StartScanning(flatbedScanningDialog, Data.LeftOrRight.Right);
        }

        /// <summary>
        /// Mirror of ScanRight for the left foot; a rescan clears dpRight, the panel holding
        /// left-foot results.
        /// </summary>
        public static void ScanLeft(Dialogs.FlatbedScanningDialog flatbedScanningDialog)
        {
            if (flatbedScanningDialog.LeftIsScanned)
            {
                flatbedScanningDialog.currentCommandType = Dialogs.ScanCommandType.ReScanLeft;
                flatbedScanningDialog.PlayAudio();
                flatbedScanningDialog.DialogText = TeltaTec.Resources.Strings.TCS_FlatbedScanningFunctions_DialogText_RescanLeftFoot;
                flatbedScanningDialog.commonDisplayControl.dpRight.Children.Clear();
                flatbedScanningDialog.StoptimerAutoSave();
            }
            else
            {
                flatbedScanningDialog.DialogText = TeltaTec.Resources.Strings.TCS_FlatbedScanningFunctions_DialogText_LeftFoot;
            }

            flatbedScanningDialog.Result = "Scan";
            flatbedScanningDialog.btnScanLeft.IsEnabled = false;
            StartScanning(flatbedScanningDialog, Data.LeftOrRight.Left);
        }
    }
}
