/*
 * A display-only postural view that hands mouse handling and rulers to a
 * PosturalDisplayMouseHelper, which both constructors create. On load it points the helper at this
 * control, snapshots the LandMarks values into objLandMarks and refreshes the ruler. On unload it
 * disposes.
 */
using Data;
using System;
using System.Windows;
using OBDAVIO.Classes.GaitScan;

namespace OBDAVIO
{
    public class PosturalDisplay : PosturalDrawing
    {
        private PosturalDisplayMouseHelper objPosturalDisplayMouseHelper;

        public Point[] objLandMarks;

        public PosturalDisplay()
        {
            objPosturalDisplayMouseHelper = new PosturalDisplayMouseHelper(this);
            Loaded += PosturalDisplay_Loaded;
            Unloaded += PosturalDisplay_Unloaded;
        }

        /// <summary>
        /// Postural display
        /// </summary>
        /// <param name="objGaitScanData"></param>
        public PosturalDisplay(GaitScanPosturalData objGaitScanData)
            : base(objGaitScanData)
        {
            objPosturalDisplayMouseHelper = new PosturalDisplayMouseHelper(this);
            Loaded += PosturalDisplay_Loaded;
            Unloaded += PosturalDisplay_Unloaded;
        }

        /// <summary>
        /// Display page loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PosturalDisplay_Loaded(object sender, RoutedEventArgs e)
        {
            objPosturalDisplayMouseHelper.EventSource = this;
            // objLandMarks is a copy taken at each load, so later changes to LandMarks are not
            // seen until the control loads again.
            objLandMarks = new Point[LandMarks.Count];
            LandMarks.Values.CopyTo(objLandMarks, 0);
            SetRuler();
        }

        /// <summary>
        /// AssignRulers and SetRuler only forward to the helper; SetRuler also runs on every load.
        /// </summary>
        public void AssignRulers(Ruler hRuler, Ruler vRuler)
        {
            objPosturalDisplayMouseHelper.AssignRulers(hRuler, vRuler);
        }

        public void SetRuler()
        {
            objPosturalDisplayMouseHelper.SetRuler();
        }

        /// <summary>
        /// Display page unloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PosturalDisplay_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

    }
}
