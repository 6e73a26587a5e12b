/*
 * Edits a left-and-right foot examination record for one scan id. It moves values between the
 * facade ExaminationEx object and the form: groups of option controls, shoe-type toggles, a
 * chief-complaint combo box and a note box. LoadExamination calls SetScreen first, which fills the
 * combo, checks whether a record exists for the scan and stores IsUpdating and the two detail ids;
 * only after that does SetData copy stored values into the controls. Save validates the form, then
 * writes the left detail row, the right detail row and finally the header row, choosing modify or
 * add from IsUpdating. Option groups travel as small integer codes, and shoe types travel as a
 * 1/2/4 bit mask that LeftTypeofshoeworn and RightTypeofshoeworn decode.
 */
using System;
using System.Data;
using System.Collections.Generic;
using TeltaTec.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OBDAVIO
{
    public partial class ExaminationMaintenanceExControl : UserControl
    {
        /// <summary>
        /// Id of the left-foot detail row, copied from the loaded record by SetScreen; Save passes
        /// it to ModifyDetail when IsUpdating is true. It stays null until a record has been found.
        /// </summary>
        private string LeftId;
        /// <summary>
        /// Id of the right-foot detail row, set by SetScreen and used by Save on the update path in
        /// the same way as LeftId.
        /// </summary>
        private string RightId;
        /// <summary>
        /// True when SetScreen found a stored record for ScanId. It decides whether LoadExamination
        /// fills the controls and whether Save modifies existing rows or adds new ones; being
        /// public, a caller can change it, and SetScreen overwrites it on every call.
        /// </summary>
        public bool IsUpdating = false;
        /// <summary>
        /// Key of the examination; LoadExamination sets it and SetScreen, SetData, Delete and Save
        /// read it. Save writes it only on the header row, not on the two detail rows.
        /// </summary>
        public string ScanId = string.Empty;

        public ExaminationMaintenanceExControl()
        {
            // InitializeComponent creates the controls declared in XAML, and every other member
            // reads or writes those controls, so none of them can be used before the constructor
            // has run.
            this.InitializeComponent();
        }

        /// <summary>
        /// Scales the content grid through a layout transform and grows the control's own size by
        /// the same factor. The transform is replaced on each call while Width and Height are
        /// multiplied again, so two calls with 1.5 leave the content scaled by 1.5 but the control
        /// at 2.25 times its starting size.
        /// </summary>
        public void ChangeWindowSize(double scale = 1.0)
        {
            this.ContentGrid.LayoutTransform = new ScaleTransform(scale, scale);

            // **** Update "Stretch Control" height/width ****
            this.Width *= scale;
            // In WPF an unset Width or Height is NaN, and NaN times any scale stays NaN, so only
            // an explicitly set size is enlarged here.
            this.Height *= scale;
        }

        /// <summary>
        /// SetScreen must run first because it binds the complaint list and sets IsUpdating, LeftId
        /// and RightId, which the branch below and any later Save depend on.
        /// </summary>
        public void LoadExamination(string scanId)
        {
            ScanId = scanId;

            this.SetScreen();

            // Controls are filled only when a record exists and the id is not empty; otherwise the
            // form stays blank with the placeholder complaint selected.
            if (IsUpdating  && !string.IsNullOrEmpty(ScanId))
            {                
                // SetData loads the record a second time instead of reusing the object SetScreen
                // loaded.
                this.SetData();

                // The delete button lives on the ribbon of the hosting window, reached by going
                // from this control's parent to its window; it is enabled only when that window is
                // an ExaminationMaintenance.
                var parent = Window.GetWindow(this.Parent);
                if (parent.GetType() == typeof(ExaminationMaintenance))
                    ((ExaminationMaintenance)parent).ribbon.btnDeleteExamination.IsEnabled = true;
            }
            else
            {
                // Index 0 is the placeholder entry SetList always puts first, so no real complaint
                // is selected for a new examination.
                cbChiefComplaint.SelectedIndex = 0;                
            }
        }

        private void MyExaminationMaintenanceExControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Decodes a shoe-type bit mask into the three left options: 1 is TrainerRunning, 2
        /// WalkingBoot and 4 DressCasual, the same weights Save adds up. For example 6 = 2 + 4
        /// checks WalkingBoot and DressCasual and unchecks TrainerRunning. Values outside 0 to 7
        /// match no branch and leave the three controls as they were.
        /// </summary>
        private void LeftTypeofshoeworn(int i)
        {
            // 7 = 1 + 2 + 4, every bit set, so all three options are checked.
            if (i == 7)
            {
                rbLeftTypeofshoewornTrainerRunning.IsChecked = true;
                rbLeftTypeofshoewornWalkingBoot.IsChecked = true;
                rbLeftTypeofshoewornDressCasual.IsChecked = true;
            }
            else if (i == 6)
            {
                rbLeftTypeofshoewornTrainerRunning.IsChecked = false;
                rbLeftTypeofshoewornWalkingBoot.IsChecked = true;
                rbLeftTypeofshoewornDressCasual.IsChecked = true;
            }
            else if (i == 5)
            {
                rbLeftTypeofshoewornTrainerRunning.IsChecked = true;
                rbLeftTypeofshoewornWalkingBoot.IsChecked = false;
                rbLeftTypeofshoewornDressCasual.IsChecked = true;
            }
            else if (i == 4)
            {
                rbLeftTypeofshoewornTrainerRunning.IsChecked = false;
                rbLeftTypeofshoewornWalkingBoot.IsChecked = false;
                rbLeftTypeofshoewornDressCasual.IsChecked = true;
            }
            else if (i == 3)
            {
                rbLeftTypeofshoewornTrainerRunning.IsChecked = true;
                rbLeftTypeofshoewornWalkingBoot.IsChecked = true;
                rbLeftTypeofshoewornDressCasual.IsChecked = false;
            }
            else if (i == 2)
            {
                rbLeftTypeofshoewornTrainerRunning.IsChecked = false;
                rbLeftTypeofshoewornWalkingBoot.IsChecked = true;
                rbLeftTypeofshoewornDressCasual.IsChecked = false;
            }
            else if (i == 1)
            {
                rbLeftTypeofshoewornTrainerRunning.IsChecked = true;
                rbLeftTypeofshoewornWalkingBoot.IsChecked = false;
                rbLeftTypeofshoewornDressCasual.IsChecked = false;
            }
            else if (i == 0)
            {
                // Zero clears all three, matching a saved record where no left shoe type was
                // chosen.
                rbLeftTypeofshoewornTrainerRunning.IsChecked = false;
                rbLeftTypeofshoewornWalkingBoot.IsChecked = false;
                rbLeftTypeofshoewornDressCasual.IsChecked = false;
            }
        }

        /// <summary>
        /// Same decoding as LeftTypeofshoeworn, applied to the right-foot controls; 3 = 1 + 2, for
        /// instance, checks TrainerRunning and WalkingBoot only.
        /// </summary>
        private void RightTypeofshoeworn(int i)
        {
            if (i == 7)
            {
                rbRightTypeofshoewornTrainerRunning.IsChecked = true;
                rbRightTypeofshoewornWalkingBoot.IsChecked = true;
                rbRightTypeofshoewornDressCasual.IsChecked = true;
            }
            else if (i == 6)
            {
                rbRightTypeofshoewornTrainerRunning.IsChecked = false;
                rbRightTypeofshoewornWalkingBoot.IsChecked = true;
                rbRightTypeofshoewornDressCasual.IsChecked = true;
            }
            else if (i == 5)
            {
                rbRightTypeofshoewornTrainerRunning.IsChecked = true;
                rbRightTypeofshoewornWalkingBoot.IsChecked = false;
                rbRightTypeofshoewornDressCasual.IsChecked = true;
            }
            else if (i == 4)
            {
                rbRightTypeofshoewornTrainerRunning.IsChecked = false;
                rbRightTypeofshoewornWalkingBoot.IsChecked = false;
                rbRightTypeofshoewornDressCasual.IsChecked = true;
            }
            else if (i == 3)
            {
                rbRightTypeofshoewornTrainerRunning.IsChecked = true;
                rbRightTypeofshoewornWalkingBoot.IsChecked = true;
                rbRightTypeofshoewornDressCasual.IsChecked = false;
            }
            else if (i == 2)
            {
                rbRightTypeofshoewornTrainerRunning.IsChecked = false;
                rbRightTypeofshoewornWalkingBoot.IsChecked = true;
                rbRightTypeofshoewornDressCasual.IsChecked = false;
            }
            else if (i == 1)
            {
                rbRightTypeofshoewornTrainerRunning.IsChecked = true;
                rbRightTypeofshoewornWalkingBoot.IsChecked = false;
                rbRightTypeofshoewornDressCasual.IsChecked = false;
            }
            else if (i == 0)
            {
                rbRightTypeofshoewornTrainerRunning.IsChecked = false;
                rbRightTypeofshoewornWalkingBoot.IsChecked = false;
                rbRightTypeofshoewornDressCasual.IsChecked = false;
            }
        }

        /// <summary>
        /// Copies a stored record into the controls. In each group the codes 1, 2 and 3 select the
        /// options in the order written here; any other value, including 0, selects nothing and
        /// leaves that group as it was. Left values come from the L-prefixed properties and right
        /// values from the R-prefixed ones, and if Load returns false no control changes.
        /// </summary>
        private void SetData()
        {
            Facade.ExaminationEx Exam = new Facade.ExaminationEx();
            Exam.ScanId = ScanId;
            // Load fills the object from the store using the ScanId assigned just above.
            if (Exam.Load())
            {
                if (Exam.LBigToeDorsiflexionID == 1)
                    rbLeftBigToeDorsiflexionRigid.IsChecked = true;
                else if (Exam.LBigToeDorsiflexionID == 2)
                    rbLeftBigToeDorsiflexionLimited.IsChecked = true;
                else if (Exam.LBigToeDorsiflexionID == 3)
                    rbLeftBigToeDorsiflexionNormal.IsChecked = true;

                if (Exam.LOnestRayPositionID == 1)
                    rbLeft1stRayPositionPlantarflexed.IsChecked = true;
                else if (Exam.LOnestRayPositionID == 2)
                    rbLeft1stRayPositionNormal.IsChecked = true;
                else if (Exam.LOnestRayPositionID == 3)
                    rbLeft1stRayPositionDorsiflexed.IsChecked = true;

                if (Exam.LOnestRayMovementID == 1)
                    rbLeft1stRayMovementMobile.IsChecked = true;
                else if (Exam.LOnestRayMovementID == 2)
                    rbLeft1stRayMovementRestricted.IsChecked = true;
                else if (Exam.LOnestRayMovementID == 3)
                    rbLeft1stRayMovementRigid.IsChecked = true;

                if (Exam.LForefootROMID == 1)
                    rbLeftForefootROMMobile.IsChecked = true;
                else if (Exam.LForefootROMID == 2)
                    rbLeftForefootROMRestricted.IsChecked = true;
                else if (Exam.LForefootROMID == 3)
                    rbLeftForefootROMPainful.IsChecked = true;

                if (Exam.LMidfootROMID == 1)
                    rbLeftMidfootROMMobile.IsChecked = true;
                else if (Exam.LMidfootROMID == 2)
                    rbLeftMidfootROMRestricted.IsChecked = true;
                else if (Exam.LMidfootROMID == 3)
                    rbLeftMidfootROMPainful.IsChecked = true;

                if (Exam.LArchHeightNonWeightbearingID == 1)
                    rbLeftArchHeightNonWeightbearingHighArch.IsChecked = true;
                else if (Exam.LArchHeightNonWeightbearingID == 2)
                    rbLeftArchHeightNonWeightbearingMediumArch.IsChecked = true;
                else if (Exam.LArchHeightNonWeightbearingID == 3)
                    rbLeftArchHeightNonWeightbearingLowArch.IsChecked = true;

                // Ankle dorsiflexion has only two options, so a code of 3 or more leaves this
                // group untouched, here and on the right side.
                if (Exam.LAnkleDorsiflexionID == 1)
                    rbLeftAnkleDorsiflexionLimited.IsChecked = true;
                else if (Exam.LAnkleDorsiflexionID == 2)
                    rbLeftAnkleDorsiflexionRestricted.IsChecked = true;

                if (Exam.LStaticPositionofKneeID == 1)
                    rbLeftStaticPositionofKneeInternal.IsChecked = true;
                else if (Exam.LStaticPositionofKneeID == 2)
                    rbLeftStaticPositionofKneeCentral.IsChecked = true;
                else if (Exam.LStaticPositionofKneeID == 3)
                    rbLeftStaticPositionofKneeExternal.IsChecked = true;

                // Shoe type is a bit mask that can hold several choices at once, so the helper
                // decodes it instead of an if chain.
                LeftTypeofshoeworn(Exam.LTypeofshoewornID);

                if (Exam.RBigToeDorsiflexionID == 1)
                    rbRightBigToeDorsiflexionRigid.IsChecked = true;
                else if (Exam.RBigToeDorsiflexionID == 2)
                    rbRightBigToeDorsiflexionLimited.IsChecked = true;
                else if (Exam.RBigToeDorsiflexionID == 3)
                    rbRightBigToeDorsiflexionNormal.IsChecked = true;

                if (Exam.ROnestRayPositionID == 1)
                    rbRight1stRayPositionPlantarflexed.IsChecked = true;
                else if (Exam.ROnestRayPositionID == 2)
                    rbRight1stRayPositionNormal.IsChecked = true;
                else if (Exam.ROnestRayPositionID == 3)
                    rbRight1stRayPositionDorsiflexed.IsChecked = true;

                if (Exam.ROnestRayMovementID == 1)
                    rbRight1stRayMovementMobile.IsChecked = true;
                else if (Exam.ROnestRayMovementID == 2)
                    rbRight1stRayMovementRestricted.IsChecked = true;
                else if (Exam.ROnestRayMovementID == 3)
                    rbRight1stRayMovementRigid.IsChecked = true;

                if (Exam.RForefootROMID == 1)
                    rbRightForefootROMMobile.IsChecked = true;
                else if (Exam.RForefootROMID == 2)
                    rbRightForefootROMRestricted.IsChecked = true;
                else if (Exam.RForefootROMID == 3)
                    rbRightForefootROMPainful.IsChecked = true;

                if (Exam.RMidfootROMID == 1)
                    rbRightMidfootROMMobile.IsChecked = true;
                else if (Exam.RMidfootROMID == 2)
                    rbRightMidfootROMRestricted.IsChecked = true;
                else if (Exam.RMidfootROMID == 3)
                    rbRightMidfootROMPainful.IsChecked = true;

                if (Exam.RArchHeightNonWeightbearingID == 1)
                    rbRightArchHeightNonWeightbearingHighArch.IsChecked = true;
                else if (Exam.RArchHeightNonWeightbearingID == 2)
                    rbRightArchHeightNonWeightbearingMediumArch.IsChecked = true;
                else if (Exam.RArchHeightNonWeightbearingID == 3)
                    rbRightArchHeightNonWeightbearingLowArch.IsChecked = true;

                if (Exam.RAnkleDorsiflexionID == 1)
                    rbRightAnkleDorsiflexionLimited.IsChecked = true;
                else if (Exam.RAnkleDorsiflexionID == 2)
                    rbRightAnkleDorsiflexionRestricted.IsChecked = true;

                if (Exam.RStaticPositionofKneeID == 1)
                    rbRightStaticPositionofKneeInternal.IsChecked = true;
                else if (Exam.RStaticPositionofKneeID == 2)
                    rbRightStaticPositionofKneeCentral.IsChecked = true;
                else if (Exam.RStaticPositionofKneeID == 3)
                    rbRightStaticPositionofKneeExternal.IsChecked = true;

                RightTypeofshoeworn(Exam.RTypeofshoewornID);                
                
                // The complaint id is used directly as the combo index. This works because SetList
                // puts the placeholder at 0 and the table rows from 1 onward in table order, and
                // Save stores the index the same way; a stored 0 reselects the placeholder.
                cbChiefComplaint.SelectedIndex = Exam.ChiefComplaintId;
                tbNote.Text = Exam.Note;                
            }
        }

        private void SetLabelFontStyle(Label lbl, Brush brush, FontWeight fontWeight)
        {
            lbl.Foreground = brush;
            lbl.FontWeight = fontWeight;
        }

        /// <summary>
        /// Binds the complaint list and checks the store for ScanId. A found record sets IsUpdating
        /// to true and stores the two detail ids; a missing one sets IsUpdating to false and leaves
        /// LeftId and RightId holding whatever they held before.
        /// </summary>
        public void SetScreen()
        {
            // The list is rebuilt on every call, so it follows the current contents of the
            // complaint table.
            cbChiefComplaint.ItemsSource = this.SetList(GetChiefComplaintExDT());

            Facade.ExaminationEx ExamEx = new Facade.ExaminationEx();
            ExamEx.ScanId = this.ScanId;

            // Only the ids of the loaded object are used here; its field values are read later, by
            // SetData, from a fresh load.
            if (ExamEx.Load())
            {
                IsUpdating = true;
                this.LeftId = ExamEx.LeftId;
                this.RightId = ExamEx.RightId;
            }
            else
                IsUpdating = false;
        }

        private void HideImages()
        {
        }

        /// <summary>
        /// Returns true only when the user confirms and Remove reports success; choosing Cancel
        /// returns false without touching the store.
        /// </summary>
        public bool Delete()
        {
            // ask for confirmation before deleting the examination
            var result = MessageBox.Show(Strings.OBDAVIO_ExaminationMaintenanceControl_MessageBox_DeleteExam, Strings.TCS_ExaminationMaintenanceControl_MessageBox_Title, MessageBoxButton.OKCancel, MessageBoxImage.Question);
            // Only Cancel stops the delete; closing an OKCancel message box also returns Cancel,
            // so the delete goes ahead only on OK.
            if (result == MessageBoxResult.Cancel)
                return false;
            Facade.ExaminationEx ExamEx = new Facade.ExaminationEx();
            ExamEx.ScanId = this.ScanId;
            // Remove is keyed by ScanId alone; the detail ids held in LeftId and RightId are not
            // passed to it.
            if (ExamEx.Remove())
                return true;
            else
                return false;
        }

        /// <summary>
        /// Validates the form, then writes three rows in order: left detail, right detail, header.
        /// The details go first because for a new record the ids AddDetail returns must be on the
        /// header before Add. Returns true only when the header write succeeds, after which the
        /// controls are cleared; any false return leaves the form as the user filled it.
        /// </summary>
        public bool Save()
        {
            // At least one big-toe option on either foot is required; a choice on one side alone
            // is enough.
            if (rbLeftBigToeDorsiflexionRigid.IsChecked == false && rbLeftBigToeDorsiflexionLimited.IsChecked == false && rbLeftBigToeDorsiflexionNormal.IsChecked == false
                && rbRightBigToeDorsiflexionRigid.IsChecked == false && rbRightBigToeDorsiflexionLimited.IsChecked == false && rbRightBigToeDorsiflexionNormal.IsChecked == false)
            {
                MessageBox.Show("Please select at least one option of 1st MTP Joint Dorsiflexion.", Strings.TCS_ExaminationMaintenanceControl_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            // Same rule for shoe type: any one of the six shoe options on either foot satisfies
            // it.
            if (rbLeftTypeofshoewornTrainerRunning.IsChecked == false && rbLeftTypeofshoewornWalkingBoot.IsChecked == false && rbLeftTypeofshoewornDressCasual.IsChecked == false
                && rbRightTypeofshoewornTrainerRunning.IsChecked == false && rbRightTypeofshoewornWalkingBoot.IsChecked == false && rbRightTypeofshoewornDressCasual.IsChecked == false)
            {
                MessageBox.Show("Please select at least one option of Type of shoe worn.", Strings.TCS_ExaminationMaintenanceControl_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // A form with no complaint, no note and no option chosen returns false without showing
            // a message.
            if (cbChiefComplaint.SelectedIndex < 1 && tbNote.Text.Trim() == "" && rbLeftBigToeDorsiflexionRigid.IsChecked == false && rbLeftBigToeDorsiflexionLimited.IsChecked == false
                && rbLeftBigToeDorsiflexionNormal.IsChecked == false && rbLeft1stRayPositionPlantarflexed.IsChecked == false && rbLeft1stRayPositionNormal.IsChecked == false
                && rbLeft1stRayPositionDorsiflexed.IsChecked == false && rbLeft1stRayMovementMobile.IsChecked == false && rbLeft1stRayMovementRestricted.IsChecked == false
                && rbLeft1stRayMovementRigid.IsChecked == false && rbLeftForefootROMMobile.IsChecked == false && rbLeftForefootROMRestricted.IsChecked == false
                && rbLeftForefootROMPainful.IsChecked == false && rbLeftMidfootROMMobile.IsChecked == false && rbLeftMidfootROMRestricted.IsChecked == false
                && rbLeftMidfootROMPainful.IsChecked == false && rbLeftArchHeightNonWeightbearingHighArch.IsChecked == false && rbLeftArchHeightNonWeightbearingMediumArch.IsChecked == false
                && rbLeftArchHeightNonWeightbearingLowArch.IsChecked == false && rbLeftAnkleDorsiflexionLimited.IsChecked == false && rbLeftAnkleDorsiflexionRestricted.IsChecked == false
                && rbLeftStaticPositionofKneeInternal.IsChecked == false && rbLeftStaticPositionofKneeCentral.IsChecked == false && rbLeftStaticPositionofKneeExternal.IsChecked == false
                && rbLeftTypeofshoewornTrainerRunning.IsChecked == false && rbLeftTypeofshoewornWalkingBoot.IsChecked == false && rbLeftTypeofshoewornDressCasual.IsChecked == false
                && rbRightBigToeDorsiflexionRigid.IsChecked == false && rbRightBigToeDorsiflexionLimited.IsChecked == false && rbRightBigToeDorsiflexionNormal.IsChecked == false
                && rbRight1stRayPositionPlantarflexed.IsChecked == false && rbRight1stRayPositionNormal.IsChecked == false && rbRight1stRayPositionDorsiflexed.IsChecked == false
                && rbRight1stRayMovementMobile.IsChecked == false && rbRight1stRayMovementRestricted.IsChecked == false && rbRight1stRayMovementRigid.IsChecked == false
                && rbRightForefootROMMobile.IsChecked == false && rbRightForefootROMRestricted.IsChecked == false && rbRightForefootROMPainful.IsChecked == false
                && rbRightMidfootROMMobile.IsChecked == false && rbRightMidfootROMRestricted.IsChecked == false && rbRightMidfootROMPainful.IsChecked == false
                && rbRightArchHeightNonWeightbearingHighArch.IsChecked == false && rbRightArchHeightNonWeightbearingMediumArch.IsChecked == false && rbRightArchHeightNonWeightbearingLowArch.IsChecked == false
                && rbRightAnkleDorsiflexionLimited.IsChecked == false && rbRightAnkleDorsiflexionRestricted.IsChecked == false
                && rbRightStaticPositionofKneeInternal.IsChecked == false && rbRightStaticPositionofKneeCentral.IsChecked == false && rbRightStaticPositionofKneeExternal.IsChecked == false
                && rbRightTypeofshoewornTrainerRunning.IsChecked == false && rbRightTypeofshoewornWalkingBoot.IsChecked == false && rbRightTypeofshoewornDressCasual.IsChecked == false)
                return false;

            // Index 1 is the first row of the complaint table; choosing it requires a note, and a
            // note of only spaces counts as empty because of Trim.
            if (cbChiefComplaint.SelectedIndex == 1 && tbNote.Text.Trim() == "")
            {
                MessageBox.Show(Strings.OBDAVIO_ExaminationMaintenanceControl_MessageBox_NoExamNotes, Strings.TCS_ExaminationMaintenanceControl_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // These stay empty on the update path; only AddDetail fills them on the insert path,
            // and they are then handed to the header's Add.
            var strLeftId = "";
            var strRightId = "";

            // One object carries the left row; new objects are made for the right row and again
            // for the header, so no property set for one row carries over into the next.
            var ExamEx = new Facade.ExaminationEx();

            // Left
            if (rbLeftBigToeDorsiflexionRigid.IsChecked.Value)
                ExamEx.BigToeDorsiflexionID = 1;
            else if (rbLeftBigToeDorsiflexionLimited.IsChecked.Value)
                ExamEx.BigToeDorsiflexionID = 2;
            else if (rbLeftBigToeDorsiflexionNormal.IsChecked.Value)
                ExamEx.BigToeDorsiflexionID = 3;

            // Each group is encoded back into the codes SetData reads: the first checked option in
            // written order gives 1, 2 or 3, and a group with nothing checked leaves the property
            // at whatever the new object starts with. IsChecked.Value needs each control to be
            // true or false; a null, indeterminate state would throw.
            if (rbLeft1stRayPositionPlantarflexed.IsChecked.Value)
                ExamEx.OnestRayPositionID = 1;
            else if (rbLeft1stRayPositionNormal.IsChecked.Value)
                ExamEx.OnestRayPositionID = 2;
            else if (rbLeft1stRayPositionDorsiflexed.IsChecked.Value)
                ExamEx.OnestRayPositionID = 3;

            if (rbLeft1stRayMovementMobile.IsChecked.Value)
                ExamEx.OnestRayMovementID = 1;
            else if (rbLeft1stRayMovementRestricted.IsChecked.Value)
                ExamEx.OnestRayMovementID = 2;
            else if (rbLeft1stRayMovementRigid.IsChecked.Value)
                ExamEx.OnestRayMovementID = 3;

            if (rbLeftForefootROMMobile.IsChecked.Value)
                ExamEx.ForefootROMID = 1;
            else if (rbLeftForefootROMRestricted.IsChecked.Value)
                ExamEx.ForefootROMID = 2;
            else if (rbLeftForefootROMPainful.IsChecked.Value)
                ExamEx.ForefootROMID = 3;

            if (rbLeftMidfootROMMobile.IsChecked.Value)
                ExamEx.MidfootROMID = 1;
            else if (rbLeftMidfootROMRestricted.IsChecked.Value)
                ExamEx.MidfootROMID = 2;
            else if (rbLeftMidfootROMPainful.IsChecked.Value)
                ExamEx.MidfootROMID = 3;

            if (rbLeftArchHeightNonWeightbearingHighArch.IsChecked.Value)
                ExamEx.ArchHeightNonWeightbearingID = 1;
            else if (rbLeftArchHeightNonWeightbearingMediumArch.IsChecked.Value)
                ExamEx.ArchHeightNonWeightbearingID = 2;
            else if (rbLeftArchHeightNonWeightbearingLowArch.IsChecked.Value)
                ExamEx.ArchHeightNonWeightbearingID = 3;

            // Two-option group, so only codes 1 and 2 can come from here.
            if (rbLeftAnkleDorsiflexionLimited.IsChecked.Value)
                ExamEx.AnkleDorsiflexionID = 1;
            else if (rbLeftAnkleDorsiflexionRestricted.IsChecked.Value)
                ExamEx.AnkleDorsiflexionID = 2;

            if (rbLeftStaticPositionofKneeInternal.IsChecked.Value)
                ExamEx.StaticPositionofKneeID = 1;
            else if (rbLeftStaticPositionofKneeCentral.IsChecked.Value)
                ExamEx.StaticPositionofKneeID = 2;
            else if (rbLeftStaticPositionofKneeExternal.IsChecked.Value)
                ExamEx.StaticPositionofKneeID = 3;

            // Shoe type is summed as a bit mask: TrainerRunning adds 1, WalkingBoot 2 and
            // DressCasual 4. TrainerRunning plus DressCasual gives 0 + 1 + 4 = 5, which
            // LeftTypeofshoeworn decodes back to the same two options.
            ExamEx.TypeofshoewornID = 0;

            if (rbLeftTypeofshoewornTrainerRunning.IsChecked.Value)
            {
                // Plain assignment gives the same result as += here because the value was just set
                // to 0.
                ExamEx.TypeofshoewornID = 1;
            }

            if (rbLeftTypeofshoewornWalkingBoot.IsChecked.Value)
            {
                ExamEx.TypeofshoewornID += 2;
            }

            if (rbLeftTypeofshoewornDressCasual.IsChecked.Value)
            {
                ExamEx.TypeofshoewornID += 4;
            }

            // On update the existing left row is targeted by the id SetScreen stored; a failed
            // modify stops the save before the right row and the header are written.
            if (this.IsUpdating)
            {
                ExamEx.Id = LeftId;
                if (!ExamEx.ModifyDetail())
                {
                    return false;
                }
            }
            else
                strLeftId = ExamEx.AddDetail(); //add left feet detail exam return a column Guid


            ExamEx = new Facade.ExaminationEx();

            // Right
            if (rbRightBigToeDorsiflexionRigid.IsChecked.Value)
                ExamEx.BigToeDorsiflexionID = 1;
            else if (rbRightBigToeDorsiflexionLimited.IsChecked.Value)
                ExamEx.BigToeDorsiflexionID = 2;
            else if (rbRightBigToeDorsiflexionNormal.IsChecked.Value)
                ExamEx.BigToeDorsiflexionID = 3;

            if (rbRight1stRayPositionPlantarflexed.IsChecked.Value)
                ExamEx.OnestRayPositionID = 1;
            else if (rbRight1stRayPositionNormal.IsChecked.Value)
                ExamEx.OnestRayPositionID = 2;
            else if (rbRight1stRayPositionDorsiflexed.IsChecked.Value)
                ExamEx.OnestRayPositionID = 3;

            if (rbRight1stRayMovementMobile.IsChecked.Value)
                ExamEx.OnestRayMovementID = 1;
            else if (rbRight1stRayMovementRestricted.IsChecked.Value)
                ExamEx.OnestRayMovementID = 2;
            else if (rbRight1stRayMovementRigid.IsChecked.Value)
                ExamEx.OnestRayMovementID = 3;

            if (rbRightForefootROMMobile.IsChecked.Value)
                ExamEx.ForefootROMID = 1;
            else if (rbRightForefootROMRestricted.IsChecked.Value)
                ExamEx.ForefootROMID = 2;
            else if (rbRightForefootROMPainful.IsChecked.Value)
                ExamEx.ForefootROMID = 3;

            if (rbRightMidfootROMMobile.IsChecked.Value)
                ExamEx.MidfootROMID = 1;
            else if (rbRightMidfootROMRestricted.IsChecked.Value)
                ExamEx.MidfootROMID = 2;
            else if (rbRightMidfootROMPainful.IsChecked.Value)
                ExamEx.MidfootROMID = 3;

            if (rbRightArchHeightNonWeightbearingHighArch.IsChecked.Value)
                ExamEx.ArchHeightNonWeightbearingID = 1;
            else if (rbRightArchHeightNonWeightbearingMediumArch.IsChecked.Value)
                ExamEx.ArchHeightNonWeightbearingID = 2;
            else if (rbRightArchHeightNonWeightbearingLowArch.IsChecked.Value)
                ExamEx.ArchHeightNonWeightbearingID = 3;

            if (rbRightAnkleDorsiflexionLimited.IsChecked.Value)
                ExamEx.AnkleDorsiflexionID = 1;
            else if (rbRightAnkleDorsiflexionRestricted.IsChecked.Value)
                ExamEx.AnkleDorsiflexionID = 2;

            if (rbRightStaticPositionofKneeInternal.IsChecked.Value)
                ExamEx.StaticPositionofKneeID = 1;
            else if (rbRightStaticPositionofKneeCentral.IsChecked.Value)
                ExamEx.StaticPositionofKneeID = 2;
            else if (rbRightStaticPositionofKneeExternal.IsChecked.Value)
                ExamEx.StaticPositionofKneeID = 3;

            // Same 1/2/4 mask for the right foot; all three checked gives 1 + 2 + 4 = 7.
            ExamEx.TypeofshoewornID = 0;

            if (rbRightTypeofshoewornTrainerRunning.IsChecked.Value)
            {
                ExamEx.TypeofshoewornID += 1;
            }

            if (rbRightTypeofshoewornWalkingBoot.IsChecked.Value)
            {
                ExamEx.TypeofshoewornID += 2;
            }

            if (rbRightTypeofshoewornDressCasual.IsChecked.Value)
            {
                ExamEx.TypeofshoewornID += 4;
            }

            // As on the left, a failed modify returns before the header is written, and the left
            // row already modified keeps its new values.
            if (this.IsUpdating)
            {
                ExamEx.Id = RightId;
                if (!ExamEx.ModifyDetail())
                {
                    return false;
                }
            }
            else
                strRightId = ExamEx.AddDetail(); // add right feet detail examEx return a column Guid


            // The header row ties the scan to its complaint index and note.
            ExamEx = new Facade.ExaminationEx();
            ExamEx.ScanId = ScanId;
            // Stored as the combo index, the same value SetData puts back into SelectedIndex.
            ExamEx.ChiefComplaintId = cbChiefComplaint.SelectedIndex;
            ExamEx.Note = tbNote.Text;

            // Only the insert path sets LeftId and RightId on the header; the update path sends
            // ScanId, complaint and note.
            if (this.IsUpdating) //Modify also.
            {
                if (ExamEx.Modify())
                {
                    // Reset clears the controls but not IsUpdating, LeftId or RightId, so after a
                    // successful add IsUpdating is still false and another Save without a new
                    // LoadExamination takes the insert path again.
                    this.Reset();
                    return true;
                }
            }
            else{
                ExamEx.LeftId = strLeftId;
                ExamEx.RightId = strRightId;
                if (ExamEx.Add())
                {
                    this.Reset();
                    return true;
                }
            }

            // Reached only when the header write fails; the detail rows written above are not
            // undone here.
            return false;
        }

        /// <summary>
        /// Unchecks every option on both feet, returns the combo to the placeholder and empties the
        /// note. ScanId, IsUpdating and the detail ids keep their values.
        /// </summary>
        public void Reset()
        {
            rbLeftBigToeDorsiflexionRigid.IsChecked = false;
            rbLeftBigToeDorsiflexionLimited.IsChecked = false;
            rbLeftBigToeDorsiflexionNormal.IsChecked = false;
            rbRightBigToeDorsiflexionRigid.IsChecked = false;
            rbRightBigToeDorsiflexionLimited.IsChecked = false;
            rbRightBigToeDorsiflexionNormal.IsChecked = false;

            rbLeft1stRayPositionPlantarflexed.IsChecked = false;
            rbLeft1stRayPositionNormal.IsChecked = false;
            rbLeft1stRayPositionDorsiflexed.IsChecked = false;
            rbRight1stRayPositionPlantarflexed.IsChecked = false;
            rbRight1stRayPositionNormal.IsChecked = false;
            rbRight1stRayPositionDorsiflexed.IsChecked = false;

            rbLeft1stRayMovementMobile.IsChecked = false;
            rbLeft1stRayMovementRestricted.IsChecked = false;
            rbLeft1stRayMovementRigid.IsChecked = false;
            rbRight1stRayMovementMobile.IsChecked = false;
            rbRight1stRayMovementRestricted.IsChecked = false;
            rbRight1stRayMovementRigid.IsChecked = false;

            rbLeftForefootROMMobile.IsChecked = false;
            rbLeftForefootROMRestricted.IsChecked = false;
            rbLeftForefootROMPainful.IsChecked = false;
            rbRightForefootROMMobile.IsChecked = false;
            rbRightForefootROMRestricted.IsChecked = false;
            rbRightForefootROMPainful.IsChecked = false;

            rbLeftMidfootROMMobile.IsChecked = false;
            rbLeftMidfootROMRestricted.IsChecked = false;
            rbLeftMidfootROMPainful.IsChecked = false;
            rbRightMidfootROMMobile.IsChecked = false;
            rbRightMidfootROMRestricted.IsChecked = false;
            rbRightMidfootROMPainful.IsChecked = false;

            rbLeftArchHeightNonWeightbearingHighArch.IsChecked = false;
            rbLeftArchHeightNonWeightbearingMediumArch.IsChecked = false;
            rbLeftArchHeightNonWeightbearingLowArch.IsChecked = false;
            rbRightArchHeightNonWeightbearingHighArch.IsChecked = false;
            rbRightArchHeightNonWeightbearingMediumArch.IsChecked = false;
            rbRightArchHeightNonWeightbearingLowArch.IsChecked = false;

            rbLeftAnkleDorsiflexionLimited.IsChecked = false;
            rbLeftAnkleDorsiflexionRestricted.IsChecked = false;
            rbRightAnkleDorsiflexionLimited.IsChecked = false;
            rbRightAnkleDorsiflexionRestricted.IsChecked = false;

            rbLeftStaticPositionofKneeInternal.IsChecked = false;
            rbLeftStaticPositionofKneeCentral.IsChecked = false;
            rbLeftStaticPositionofKneeExternal.IsChecked = false;
            rbRightStaticPositionofKneeInternal.IsChecked = false;
            rbRightStaticPositionofKneeCentral.IsChecked = false;
            rbRightStaticPositionofKneeExternal.IsChecked = false;

            rbLeftTypeofshoewornTrainerRunning.IsChecked = false;
            rbLeftTypeofshoewornWalkingBoot.IsChecked = false;
            rbLeftTypeofshoewornDressCasual.IsChecked = false;
            rbRightTypeofshoewornTrainerRunning.IsChecked = false;
            rbRightTypeofshoewornWalkingBoot.IsChecked = false;
            rbRightTypeofshoewornDressCasual.IsChecked = false;

            // Index 0 is the placeholder from SetList, which Save treats as no complaint chosen
            // because it tests SelectedIndex below 1.
            cbChiefComplaint.SelectedIndex = 0;
            tbNote.Text = "";
        }

        /// <summary>
        /// Asks Facade.Helper.GetTable for the complaint table by the name given; SetScreen passes
        /// the result to SetList.
        /// </summary>
        public static DataTable GetChiefComplaintExDT()
        {
            return Facade.Helper.GetTable("spChiefComplaintExSelectAll");
        }

        /// <summary>
        /// Builds the combo items: a resource-string placeholder at index 0, then each row's Value
        /// column, trimmed, in row order. A null table gives only the placeholder. With rows A and
        /// B the list is placeholder, A, B, so choosing B gives index 2, which Save stores as the
        /// complaint id.
        /// </summary>
        public List<String> SetList(DataTable dt)
        {
            List<String> strList = new List<String>();
            strList.Add(Strings.OBDAVIO_ExaminationMaintenanceControl_cbChiefComplaint_SelectOne);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The cell is turned into text and trimmed, so any padding around the stored
                    // value does not show in the combo.
                    strList.Add(dr["Value"].ToString().Trim());
                }
            }
            return strList;
        }

        /// <summary>
        /// Mirrors a shoe-type click to the other foot: clicking a left option checks the matching
        /// right one, and the reverse. Only the counterpart is set to checked; nothing is unchecked
        /// here.
        /// </summary>
        private void rbRightToeOut_Click(object sender, RoutedEventArgs e)
        {

            // e.Source is the element that raised the routed event, which can differ from sender
            // when the handler is attached to a container; a source that is not a RadioButton is
            // ignored.
            if(e.Source is RadioButton)
            {
                RadioButton rb = (RadioButton)e.Source;
                // Matching uses Contains on the control name; the left names are tested first, and
                // each test uses a full control name.
                if (rb.Name.Contains("rbLeftTypeofshoewornTrainerRunning"))
                {
                    rbRightTypeofshoewornTrainerRunning.IsChecked = true;
                }
                else if (rb.Name.Contains("rbLeftTypeofshoewornWalkingBoot"))
                {
                    rbRightTypeofshoewornWalkingBoot.IsChecked = true;

                }
                else if (rb.Name.Contains("rbLeftTypeofshoewornDressCasual"))
                {
                    rbRightTypeofshoewornDressCasual.IsChecked = true;

                }
                else if (rb.Name.Contains("rbRightTypeofshoewornTrainerRunning"))
                {
                    rbLeftTypeofshoewornTrainerRunning.IsChecked = true;

                }
                else if (rb.Name.Contains("rbRightTypeofshoewornWalkingBoot"))
                {
                    rbLeftTypeofshoewornWalkingBoot.IsChecked = true;

                }
                else if (rb.Name.Contains("rbRightTypeofshoewornDressCasual"))
                {
                    rbLeftTypeofshoewornDressCasual.IsChecked = true;

                }
            }
        }

        private void rbRightToeOut_Checked(object sender, RoutedEventArgs e)
        {


        }

        /// <summary>
        /// A single click cannot uncheck a radio button, so a double-click on a checked one clears
        /// it. This lets a group return to no choice, which SetData and Save treat as no code;
        /// marking the event handled stops it from going further.
        /// </summary>
        private void rbRightToeOut_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // For a sender that is not a RadioButton the null-conditional gives null, and null ==
            // true is false, so such senders are ignored.
            if ((sender as RadioButton)?.IsChecked == true)
            {
                (sender as RadioButton).IsChecked = false;
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Makes shoe type a single choice across both feet: all six options are cleared, then the
        /// CheckBox that raised the click is checked again. If the sender is not a CheckBox, all
        /// six stay cleared.
        /// </summary>
        private void RbLeftTypeofshoeworn_Click(object sender, RoutedEventArgs e)
        {
            rbLeftTypeofshoewornTrainerRunning.IsChecked = false;
            rbLeftTypeofshoewornWalkingBoot.IsChecked = false;
            rbLeftTypeofshoewornDressCasual.IsChecked = false;

            rbRightTypeofshoewornTrainerRunning.IsChecked = false;
            rbRightTypeofshoewornWalkingBoot.IsChecked = false;
            rbRightTypeofshoewornDressCasual.IsChecked = false;

            if (sender is CheckBox)
            {
                (sender as CheckBox).IsChecked = true;
                // Handled stops the Click event from routing further up the element tree.
                e.Handled = true;
            }
        }
    }
}
