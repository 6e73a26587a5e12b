/*
 * A WPF form for entering and editing one examination for a scan, with a radio-button group per
 * measure for each foot plus a chief-complaint list and a free-text note. LoadExamination calls
 * SetScreen to fill the complaint list and look up whether a record already exists for ScanId,
 * which sets IsUpdating and the stored left and right detail ids, then SetData copies the stored
 * values into the controls. Save writes the left foot detail, then the right foot detail, then the
 * header carrying the complaint and note, linking new detail ids to the header on insert. Delete
 * confirms with the user and removes by ScanId, and Reset clears the form without touching the
 * stored ids or mode.
 */
using Model;
using System;
using Facade;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media;
using System.Data;
using System.Windows.Input;

namespace OBDAVIO
{
    public partial class ExaminationMaintenanceControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Ids of the stored left and right foot detail records, filled by SetScreen when a record
        /// exists and used by Save only in update mode to say which details to modify.
        /// </summary>
        private string LeftId = string.Empty;
        private string RightId = string.Empty;
        /// <summary>
        /// Chooses between modify and insert in Save, set by SetScreen from whether a record loads
        /// for ScanId. Reset does not clear it, so after an insert a second Save inserts again
        /// unless LoadExamination runs first.
        /// </summary>
        public bool IsUpdating = false;
        public string ScanId = string.Empty;

        public ExaminationMaintenanceControl()
        {
            InitializeComponent();

            
        }

        /// <summary>
        /// The content grid gets the absolute scale, but Width and Height are multiplied by their
        /// current values, so calls compound. For example, width 800 and scale 1.5 gives 1200 with
        /// a 1.5 transform, and calling again with 1.5 gives 1800 while the transform stays 1.5.
        /// </summary>
        public void ChangeWindowSize(double scale = 1)
        {
            this.ContentGrid.LayoutTransform = new System.Windows.Media.ScaleTransform(scale, scale);
            this.Width = this.Width * scale;
            this.Height = this.Height * scale;
        }

        /// <summary>
        /// SetScreen must run first because it sets IsUpdating and the detail ids that the check
        /// below and SetData depend on.
        /// </summary>
        public void LoadExamination(string scanId)
        {
            this.ScanId = scanId;
            this.SetScreen();
            if (IsUpdating && !string.IsNullOrEmpty(this.ScanId))
            {
                // With an existing record, the form is filled and the host window's delete button
                // is switched on, but only when the hosting window's exact type is
                // ExaminationMaintenance, since the type check is an equality and not an is test.
                SetData();
                // Enable Delete button
                DependencyObject dp = Window.GetWindow(this.Parent);
                if (dp.GetType() == typeof(ExaminationMaintenance))
                    ((ExaminationMaintenance)dp).ribbon.btnDeleteExamination.IsEnabled = true;
            }
            else {
                // New record or empty scan id: select index 0, the placeholder that SetList puts
                // first, so the list shows no complaint chosen.
                this.cbChiefComplaint.SelectedIndex = 0;
            }
        }

        private void MyExaminationMaintenanceControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Loads the record a second time, independently of SetScreen, and checks the radio button
        /// matching each stored id. Ids 1 to 3 map to the three options in screen order, ankle uses
        /// only 1 and 2, and any other value leaves that group as it was rather than unchecking it.
        /// </summary>
        private void SetData()
        {
            Examination exam = new Examination();
            exam.ScanId = this.ScanId;
            if (exam.Load())
            {
                #region Left
                // Checking one button of a group is enough; WPF unchecks the others that share its
                // group.
                if (exam.LeftArchHeightWBId == 1) { rbLeftHighArchWB.IsChecked = true; }
                else if (exam.LeftArchHeightWBId == 2) { rbLeftMediumArchWB.IsChecked = true; }
                else if (exam.LeftArchHeightWBId == 3) { rbLeftLowArchWB.IsChecked = true; }

                if (exam.LeftArchHeightNWBId == 1) { rbLeftHighArchNWB.IsChecked = true; }
                else if (exam.LeftArchHeightNWBId == 2) { rbLeftMediumArchNWB.IsChecked = true; }
                else if (exam.LeftArchHeightNWBId == 3) { rbLeftLowArchNWB.IsChecked = true; }

                if (exam.LeftAnkleId == 1) { rbLeftAdequate.IsChecked = true; }
                else if (exam.LeftAnkleId == 2) { rbLeftLimited.IsChecked = true; }

                if (exam.LeftGeneralFootMotionId == 1) { rbLeftNormal.IsChecked = true; }
                else if (exam.LeftGeneralFootMotionId == 2) { rbLeftRestricted.IsChecked = true; }
                else if (exam.LeftGeneralFootMotionId == 3) { rbLeftHypermobile.IsChecked = true; }

                if (exam.LeftSupinationId == 1) { rbLeftMildS.IsChecked = true; }
                else if (exam.LeftSupinationId == 2) { rbLeftModerateS.IsChecked = true; }
                else if (exam.LeftSupinationId == 3) { rbLeftSevereS.IsChecked = true; }

                if (exam.LeftPronationId == 1) { rbLeftMildP.IsChecked = true; }
                else if (exam.LeftPronationId == 2) { rbLeftModerateP.IsChecked = true; }
                else if (exam.LeftPronationId == 3) { rbLeftSevereP.IsChecked = true; }

                if (exam.LeftForeFootVarusId == 1) { rbLeftMildVar.IsChecked = true; }
                else if (exam.LeftForeFootVarusId == 2) { rbLeftModerateVar.IsChecked = true; }
                else if (exam.LeftForeFootVarusId == 3) { rbLeftSevereVar.IsChecked = true; }

                if (exam.LeftForeFootValgusId == 1) { rbLeftMildVal.IsChecked = true; }
                else if (exam.LeftForeFootValgusId == 2) { rbLeftModerateVal.IsChecked = true; }
                else if (exam.LeftForeFootValgusId == 3) { rbLeftSevereVal.IsChecked = true; }

                if (exam.LeftGaitId == 1) { rbLeftToeIn.IsChecked = true; }
                else if (exam.LeftGaitId == 2) { rbLeftStraight.IsChecked = true; }
                else if (exam.LeftGaitId == 3) { rbLeftToeOut.IsChecked = true; }
                #endregion

                #region Right
                // Same mapping for the right foot, so the numbering here must stay in step with
                // the right-foot block in Save.
                if (exam.RightArchHeightWBId == 1) { rbRightHighArchWB.IsChecked = true; }
                else if (exam.RightArchHeightWBId == 2) { rbRightMediumArchWB.IsChecked = true; }
                else if (exam.RightArchHeightWBId == 3) { rbRightLowArchWB.IsChecked = true; }

                if (exam.RightArchHeightNWBId == 1) { rbRightHighArchNWB.IsChecked = true; }
                else if (exam.RightArchHeightNWBId == 2) { rbRightMediumArchNWB.IsChecked = true; }
                else if (exam.RightArchHeightNWBId == 3) { rbRightLowArchNWB.IsChecked = true; }

                if (exam.RightAnkleId == 1) { rbRightAdequate.IsChecked = true; }
                else if (exam.RightAnkleId == 2) { rbRightLimited.IsChecked = true; }

                if (exam.RightGeneralFootMotionId == 1) { rbRightNormal.IsChecked = true; }
                else if (exam.RightGeneralFootMotionId == 2) { rbRightRestricted.IsChecked = true; }
                else if (exam.RightGeneralFootMotionId == 3) { rbRightHypermobile.IsChecked = true; }

                if (exam.RightSupinationId == 1) { rbRightMildS.IsChecked = true; }
                else if (exam.RightSupinationId == 2) { rbRightModerateS.IsChecked = true; }
                else if (exam.RightSupinationId == 3) { rbRightSevereS.IsChecked = true; }

                if (exam.RightPronationId == 1) { rbRightMildP.IsChecked = true; }
                else if (exam.RightPronationId == 2) { rbRightModerateP.IsChecked = true; }
                else if (exam.RightPronationId == 3) { rbRightSevereP.IsChecked = true; }

                if (exam.RightForeFootVarusId == 1) { rbRightMildVar.IsChecked = true; }
                else if (exam.RightForeFootVarusId == 2) { rbRightModerateVar.IsChecked = true; }
                else if (exam.RightForeFootVarusId == 3) { rbRightSevereVar.IsChecked = true; }

                if (exam.RightForeFootValgusId == 1) { rbRightMildVal.IsChecked = true; }
                else if (exam.RightForeFootValgusId == 2) { rbRightModerateVal.IsChecked = true; }
                else if (exam.RightForeFootValgusId == 3) { rbRightSevereVal.IsChecked = true; }

                if (exam.RightGaitId == 1) { rbRightToeIn.IsChecked = true; }
                else if (exam.RightGaitId == 2) { rbRightStraight.IsChecked = true; }
                else if (exam.RightGaitId == 3) { rbRightToeOut.IsChecked = true; }
                #endregion

                //Note
                this.cbChiefComplaint.SelectedIndex = exam.ChiefComplaintId;
                // The stored complaint id is used directly as the list index, which works because
                // Save stores the index and SetList keeps the placeholder at index 0.
                this.tbNote.Text = exam.Note;
            }            
        }

        private void SetLabelFontStyle(Label lbl
                                      , System.Windows.Media.Brush brush
                                      , System.Windows.FontWeight fontWeight)
        {
            lbl.Foreground = brush;
            lbl.FontWeight = fontWeight;
        }

        /// <summary>
        /// Rebuilds the complaint list each call, then loads the record for ScanId only to decide
        /// the mode and keep the two detail ids; the controls are filled separately by SetData.
        /// </summary>
        public void SetScreen()
        {   
            this.cbChiefComplaint.ItemsSource = SetList(GetChiefComplaintDT());

            #region Load
            Examination exam = new Examination();
            exam.ScanId = this.ScanId;
            if (exam.Load())
            {
                // A successful load means this scan already has an examination, so Save will
                // modify the existing details and header instead of adding new ones.
                this.IsUpdating = true;
                this.LeftId = exam.LeftId;
                this.RightId = exam.RightId;
            }
            else
            {
                this.IsUpdating = false;
            }
            #endregion
        }

        private void HideImages()
        {

        }

        /// <summary>
        /// Only a Cancel answer stops the delete; otherwise the result of removing by ScanId is
        /// returned. The form is not reset here, so the caller decides what to show next.
        /// </summary>
        public Boolean Delete()
        {
            //this displays the message box if needed
            MessageBoxResult sure = System.Windows.MessageBox.Show(TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_MessageBox_DeleteExam, TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_MessageBox_Title, MessageBoxButton.OKCancel, MessageBoxImage.Question);
            if (sure == MessageBoxResult.Cancel)
            {
                // don't delete...they clicked cancel
                return false;
            }
            else
            {
                Examination exam = new Examination();
                exam.ScanId = this.ScanId;
                if (exam.Remove())
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Returns false in three cases: an empty form, a missing note, or a rejected write.
        /// Only the missing-note case shows a message. On success the form is cleared, so callers
        /// should not read the controls afterwards.
        /// </summary>
        public Boolean Save()
        {
            #region DataVeriphication
            // The double negation reduces to this: reject only when no radio button on either foot
            // is checked, the complaint index is below 1, and the trimmed note is empty. For
            // example, a single checked button, or a note of "x" with the placeholder selected,
            // lets Save continue.
            if (!(this.rbLeftHighArchWB.IsChecked == true || this.rbLeftMediumArchWB.IsChecked == true || this.rbLeftLowArchWB.IsChecked == true
                || this.rbLeftHighArchNWB.IsChecked == true || this.rbLeftMediumArchNWB.IsChecked == true || this.rbLeftLowArchNWB.IsChecked == true
                || this.rbLeftMildS.IsChecked == true || this.rbLeftModerateS.IsChecked == true || this.rbLeftSevereS.IsChecked == true || this.rbLeftMildP.IsChecked == true
                || this.rbLeftModerateP.IsChecked == true || this.rbLeftSevereP.IsChecked == true || this.rbLeftMildVar.IsChecked == true || this.rbLeftModerateVar.IsChecked == true || this.rbLeftSevereVar.IsChecked == true
                || this.rbLeftMildVal.IsChecked == true || this.rbLeftModerateVal.IsChecked == true || this.rbLeftSevereVal.IsChecked == true || this.rbLeftToeIn.IsChecked == true || this.rbLeftStraight.IsChecked == true || this.rbLeftToeOut.IsChecked == true
                || this.rbLeftNormal.IsChecked == true || this.rbLeftRestricted.IsChecked == true || this.rbLeftHypermobile.IsChecked == true
                || this.rbLeftAdequate.IsChecked == true || this.rbLeftLimited.IsChecked == true

                || this.rbRightHighArchWB.IsChecked == true || this.rbRightMediumArchWB.IsChecked == true || this.rbRightLowArchWB.IsChecked == true
                || this.rbRightHighArchNWB.IsChecked == true || this.rbRightMediumArchNWB.IsChecked == true || this.rbRightLowArchNWB.IsChecked == true
                || this.rbRightMildS.IsChecked == true || this.rbRightModerateS.IsChecked == true || this.rbRightSevereS.IsChecked == true || this.rbRightMildP.IsChecked == true
                || this.rbRightModerateP.IsChecked == true || this.rbRightSevereP.IsChecked == true || this.rbRightMildVar.IsChecked == true || this.rbRightModerateVar.IsChecked == true || this.rbRightSevereVar.IsChecked == true
                || this.rbRightMildVal.IsChecked == true || this.rbRightModerateVal.IsChecked == true || this.rbRightSevereVal.IsChecked == true || this.rbRightToeIn.IsChecked == true || this.rbRightStraight.IsChecked == true || this.rbRightToeOut.IsChecked == true
                || this.rbRightNormal.IsChecked == true || this.rbRightRestricted.IsChecked == true || this.rbRightHypermobile.IsChecked == true
                || this.rbRightAdequate.IsChecked == true || this.rbRightLimited.IsChecked == true

                || !(this.cbChiefComplaint.SelectedIndex < 1 && this.tbNote.Text.Trim() == "")))
            {
                return false;
            }
            else if (this.cbChiefComplaint.SelectedIndex == 1 && this.tbNote.Text.Trim() == "")
            {
                // Only complaint index 1 requires a note; a blank note with any other selected
                // index passes.
                System.Windows.MessageBox.Show(TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_MessageBox_NoExamNotes, TeltaTec.Resources.Strings.TCS_ExaminationMaintenanceControl_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            #endregion

            #region SaveScan
            // These locals shadow the fields of the same name and only receive the new detail ids
            // from AddDetail in insert mode; in update mode the fields are used instead.
            string LeftId = "";
            string RightId = "";

            Facade.Examination scan = new Facade.Examination();

            #region Left
            // Each group writes 1, 2 or 3 for its first, second or third option, the same
            // numbering SetData reads back. A group with nothing checked is not assigned and keeps
            // whatever default a new Examination object has.
            if (rbLeftHighArchWB.IsChecked.Value)
            {
                scan.ArchHeightWBId = 1;
            }
            else if (rbLeftMediumArchWB.IsChecked.Value)
            {
                scan.ArchHeightWBId = 2;
            }
            else if (rbLeftLowArchWB.IsChecked.Value)
            {
                scan.ArchHeightWBId = 3;
            }

            if (rbLeftHighArchNWB.IsChecked.Value)
            {
                scan.ArchHeightNWBId = 1;
            }
            else if (rbLeftMediumArchNWB.IsChecked.Value)
            {
                scan.ArchHeightNWBId = 2;
            }
            else if (rbLeftLowArchNWB.IsChecked.Value)
            {
                scan.ArchHeightNWBId = 3;
            }

            if (rbLeftMildS.IsChecked.Value)
            {
                scan.SupinationId = 1;
            }
            else if (rbLeftModerateS.IsChecked.Value)
            {
                scan.SupinationId = 2;
            }
            else if (rbLeftSevereS.IsChecked.Value)
            {
                scan.SupinationId = 3;
            }

            if (rbLeftMildP.IsChecked.Value)
            {
                scan.PronationId = 1;
            }
            else if (rbLeftModerateP.IsChecked.Value)
            {
                scan.PronationId = 2;
            }
            else if (rbLeftSevereP.IsChecked.Value)
            {
                scan.PronationId = 3;
            }

            if (rbLeftMildVar.IsChecked.Value)
            {
                scan.ForeFootVarusId = 1;
            }
            else if (rbLeftModerateVar.IsChecked.Value)
            {
                scan.ForeFootVarusId = 2;
            }
            else if (rbLeftSevereVar.IsChecked.Value)
            {
                scan.ForeFootVarusId = 3;
            }

            if (rbLeftMildVal.IsChecked.Value)
            {
                scan.ForeFootValgusId = 1;
            }
            else if (rbLeftModerateVal.IsChecked.Value)
            {
                scan.ForeFootValgusId = 2;
            }
            else if (rbLeftSevereVal.IsChecked.Value)
            {
                scan.ForeFootValgusId = 3;
            }

            if (rbLeftToeIn.IsChecked.Value)
            {
                scan.GaitId = 1;
            }
            else if (rbLeftStraight.IsChecked.Value)
            {
                scan.GaitId = 2;
            }
            else if (rbLeftToeOut.IsChecked.Value)
            {
                scan.GaitId = 3;
            }

            if (rbLeftNormal.IsChecked.Value)
            {
                scan.GeneralFootMotionId = 1;
            }
            else if (rbLeftRestricted.IsChecked.Value)
            {
                scan.GeneralFootMotionId = 2;
            }
            else if (rbLeftHypermobile.IsChecked.Value)
            {
                scan.GeneralFootMotionId = 3;
            }

            if (rbLeftAdequate.IsChecked.Value)
            {
                scan.AnkleId = 1;
            }
            else if (rbLeftLimited.IsChecked.Value)
            {
                scan.AnkleId = 2;
            }

            // In update mode the stored left id selects which detail to modify, and a failure
            // returns before the right detail or the header is written.
            if (this.IsUpdating) { scan.Id = this.LeftId;
                if (!scan.ModifyDetail())
                {
                    return false;
                }
            }
            else LeftId = scan.AddDetail();
            #endregion

            #region Right
            // A fresh object keeps left-foot values from carrying into the right-foot detail for
            // any group left unchecked.
            scan = new Facade.Examination();

            if (rbRightHighArchWB.IsChecked.Value)
            {
                scan.ArchHeightWBId = 1;
            }
            else if (rbRightMediumArchWB.IsChecked.Value)
            {
                scan.ArchHeightWBId = 2;
            }
            else if (rbRightLowArchWB.IsChecked.Value)
            {
                scan.ArchHeightWBId = 3;
            }

            if (rbRightHighArchNWB.IsChecked.Value)
            {
                scan.ArchHeightNWBId = 1;
            }
            else if (rbRightMediumArchNWB.IsChecked.Value)
            {
                scan.ArchHeightNWBId = 2;
            }
            else if (rbRightLowArchNWB.IsChecked.Value)
            {
                scan.ArchHeightNWBId = 3;
            }

            if (rbRightMildS.IsChecked.Value)
            {
                scan.SupinationId = 1;
            }
            else if (rbRightModerateS.IsChecked.Value)
            {
                scan.SupinationId = 2;
            }
            else if (rbRightSevereS.IsChecked.Value)
            {
                scan.SupinationId = 3;
            }

            if (rbRightMildP.IsChecked.Value)
            {
                scan.PronationId = 1;
            }
            else if (rbRightModerateP.IsChecked.Value)
            {
                scan.PronationId = 2;
            }
            else if (rbRightSevereP.IsChecked.Value)
            {
                scan.PronationId = 3;
            }

            if (rbRightMildVar.IsChecked.Value)
            {
                scan.ForeFootVarusId = 1;
            }
            else if (rbRightModerateVar.IsChecked.Value)
            {
                scan.ForeFootVarusId = 2;
            }
            else if (rbRightSevereVar.IsChecked.Value)
            {
                scan.ForeFootVarusId = 3;
            }

            if (rbRightMildVal.IsChecked.Value)
            {
                scan.ForeFootValgusId = 1;
            }
            else if (rbRightModerateVal.IsChecked.Value)
            {
                scan.ForeFootValgusId = 2;
            }
            else if (rbRightSevereVal.IsChecked.Value)
            {
                scan.ForeFootValgusId = 3;
            }

            if (rbRightToeIn.IsChecked.Value)
            {
                scan.GaitId = 1;
            }
            else if (rbRightStraight.IsChecked.Value)
            {
                scan.GaitId = 2;
            }
            else if (rbRightToeOut.IsChecked.Value)
            {
                scan.GaitId = 3;
            }

            if (rbRightNormal.IsChecked.Value)
            {
                scan.GeneralFootMotionId = 1;
            }
            else if (rbRightRestricted.IsChecked.Value)
            {
                scan.GeneralFootMotionId = 2;
            }
            else if (rbRightHypermobile.IsChecked.Value)
            {
                scan.GeneralFootMotionId = 3;
            }

            if (rbRightAdequate.IsChecked.Value)
            {
                scan.AnkleId = 1;
            }
            else if (rbRightLimited.IsChecked.Value)
            {
                scan.AnkleId = 2;
            }

            // A failure here returns after the left detail has already been modified, so the two
            // feet can end up with changes from different saves.
            if (this.IsUpdating) { scan.Id = this.RightId;
                if (!scan.ModifyDetail())
                {
                    return false;
                }
            }
            else RightId = scan.AddDetail();
            #endregion

            #region Note
            // The header is written last, after both details, so that on insert it can carry the
            // ids AddDetail returned.
            scan = new Facade.Examination();
            scan.ScanId = this.ScanId;
            // The list index itself is stored, where index 0 is the placeholder and index n is row
            // n-1 of the complaint table; the mapping therefore depends on the order in which the
            // stored procedure returns rows.
            scan.ChiefComplaintId = this.cbChiefComplaint.SelectedIndex;
            scan.Note = this.tbNote.Text;
            if (this.IsUpdating)
            {
                // On a failed Modify control drops to the final return false with the form
                // untouched, so the user's input stays on screen.
                if (scan.Modify())
                {  
                    Reset();
                    return true;
                }
                
            }
            else
            {
                // The detail ids returned by AddDetail are passed on as they are, linking the new
                // header to the two detail records just added.
                scan.LeftId = LeftId;
                scan.RightId = RightId; 
                if (scan.Add()) 
                {
                    Reset();
                    return true;
                }
            }
            #endregion
            #endregion
            // Reached only when Modify or Add reports failure; validation failures and detail
            // failures return earlier.
            return false;
        }

        /// <summary>
        /// Unchecks every option on both feet and returns the list and note to their empty state.
        /// ScanId, IsUpdating and the detail ids are left unchanged.
        /// </summary>
        public void Reset()
        {
            this.rbLeftHighArchWB.IsChecked = false;
            this.rbLeftMediumArchWB.IsChecked = false;
            this.rbLeftLowArchWB.IsChecked = false;
            this.rbLeftHighArchNWB.IsChecked = false;
            this.rbLeftMediumArchNWB.IsChecked = false;
            this.rbLeftLowArchNWB.IsChecked = false;

            this.rbLeftAdequate.IsChecked = false;
            this.rbLeftLimited.IsChecked = false;

            this.rbLeftNormal.IsChecked = false;
            this.rbLeftRestricted.IsChecked = false;
            this.rbLeftHypermobile.IsChecked = false;

            this.rbLeftMildS.IsChecked = false;
            this.rbLeftModerateS.IsChecked = false;
            this.rbLeftSevereS.IsChecked = false;
            this.rbLeftMildP.IsChecked = false;
            this.rbLeftModerateP.IsChecked = false;
            this.rbLeftSevereP.IsChecked = false;

            this.rbLeftMildVar.IsChecked = false;
            this.rbLeftModerateVar.IsChecked = false;
            this.rbLeftSevereVar.IsChecked = false;

            this.rbLeftMildVal.IsChecked = false;
            this.rbLeftModerateVal.IsChecked = false;
            this.rbLeftSevereVal.IsChecked = false;

            this.rbLeftToeIn.IsChecked = false;
            this.rbLeftStraight.IsChecked = false;
            this.rbLeftToeOut.IsChecked = false;


            this.rbRightHighArchWB.IsChecked = false;
            this.rbRightMediumArchWB.IsChecked = false;
            this.rbRightLowArchWB.IsChecked = false;
            this.rbRightHighArchNWB.IsChecked = false;
            this.rbRightMediumArchNWB.IsChecked = false;
            this.rbRightLowArchNWB.IsChecked = false;

            this.rbRightAdequate.IsChecked = false;
            this.rbRightLimited.IsChecked = false;

            this.rbRightNormal.IsChecked = false;
            this.rbRightRestricted.IsChecked = false;
            this.rbRightHypermobile.IsChecked = false;

            this.rbRightMildS.IsChecked = false;
            this.rbRightModerateS.IsChecked = false;
            this.rbRightSevereS.IsChecked = false;
            this.rbRightMildP.IsChecked = false;
            this.rbRightModerateP.IsChecked = false;
            this.rbRightSevereP.IsChecked = false;

            this.rbRightMildVar.IsChecked = false;
            this.rbRightModerateVar.IsChecked = false;
            this.rbRightSevereVar.IsChecked = false;

            this.rbRightMildVal.IsChecked = false;
            this.rbRightModerateVal.IsChecked = false;
            this.rbRightSevereVal.IsChecked = false;

            this.rbRightToeIn.IsChecked = false;
            this.rbRightStraight.IsChecked = false;
            this.rbRightToeOut.IsChecked = false;

            // Index 0 is the placeholder, which also satisfies the empty-form check in Save.
            this.cbChiefComplaint.SelectedIndex = 0;

            this.tbNote.Text = "";            

        }

        public static DataTable GetChiefComplaintDT()
        {
            // Returns whatever table the helper builds from this stored procedure name; SetList
            // tolerates a null result.
            return Facade.Helper.GetTable("spChiefComplaintSelectAll");
        }
        /// <summary>
        /// The placeholder string always goes at index 0, followed by the trimmed Value column of
        /// each row in table order. A null table gives a one-item list holding only the
        /// placeholder, so list indexes are always row position plus one.
        /// </summary>
        public List<String> SetList(DataTable dt)
        {
            List<string> compound = new List<string>();
            compound.Add(TeltaTec.Resources.Strings.OBDAVIO_ExaminationMaintenanceControl_cbChiefComplaint_SelectOne);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    compound.Add(dr["Value"].ToString().Trim());
                }
            }
            return compound;
        }

        private void rbRightToeOut_Click(object sender, RoutedEventArgs e)
        {
        }

        private void rbRightToeOut_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Double-clicking a checked radio button clears it and marks the event handled so it is
        /// not routed further, which lets a user empty a group. The code acts on the sender, so it
        /// works for any RadioButton that raises it, not only the one in its name.
        /// </summary>
        private void rbRightToeOut_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is RadioButton && (sender as RadioButton).IsChecked == true)
            {
                //Uncheck the RadioButton
                (sender as RadioButton).IsChecked = false;
                e.Handled = true;
            }
        }
    }
}
