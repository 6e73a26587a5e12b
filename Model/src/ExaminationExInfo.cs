using System;

namespace Model
{
    /// <summary>
    /// An extended examination: a header per scan (complaint, note) with one detail row per foot.
    /// Each of the nine findings has an id for the detail being edited and, per foot, its id and text.
    /// </summary>
    [Serializable()]
    public class ExaminationExInfo
    {
        public ExaminationExInfo() { }

        public ExaminationExInfo(ExaminationExInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Copies every public property by reflection, shallowly. info must be of this object's
        /// runtime type or derive from it, and a null info throws.
        /// </summary>
        public void Clone(ExaminationExInfo info)
        {
            foreach (System.Reflection.PropertyInfo pi in GetType().GetProperties())
            {
                pi.SetValue(this, pi.GetValue(info, null), null);
            }
        }

        public string Id { get; set; }
        public string ScanId { get; set; }
        public string LeftId { get; set; }
        public string RightId { get; set; }
        public int ChiefComplaintId { get; set; }
        public string ChiefComplaint { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Unset values keep their defaults: DateTime.MinValue here and 0 for the int ids.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// The same nine findings occur as an id here and as an L and an R text/id pair below. A
        /// new finding needs all three, and Clone picks them up without change.
        /// </summary>
        public int BigToeDorsiflexionID { get; set; }
        public int OnestRayPositionID { get; set; }
        public int OnestRayMovementID { get; set; }
        public int ForefootROMID { get; set; }
        public int MidfootROMID { get; set; }
        public int ArchHeightNonWeightbearingID { get; set; }
        public int AnkleDorsiflexionID { get; set; }
        public int StaticPositionofKneeID { get; set; }
        public int TypeofshoewornID { get; set; }

        /// <summary>
        /// Left foot values; the R group below holds the same findings for the right foot.
        /// </summary>
        public string LBigToeDorsiflexion { get; set; }
        public string LOnestRayPosition { get; set; }
        public string LOnestRayMovement { get; set; }
        public string LForefootROM { get; set; }
        public string LMidfootROM { get; set; }
        public string LArchHeightNonWeightbearing { get; set; }
        public string LAnkleDorsiflexion { get; set; }
        public string LStaticPositionofKnee { get; set; }
        public string LTypeofshoeworn { get; set; }
        public int LBigToeDorsiflexionID { get; set; }
        public int LOnestRayPositionID { get; set; }
        public int LOnestRayMovementID { get; set; }
        public int LForefootROMID { get; set; }
        public int LMidfootROMID { get; set; }
        public int LArchHeightNonWeightbearingID { get; set; }
        public int LAnkleDorsiflexionID { get; set; }
        public int LStaticPositionofKneeID { get; set; }
        public int LTypeofshoewornID { get; set; }

        public string RBigToeDorsiflexion { get; set; }
        public string ROnestRayPosition { get; set; }
        public string ROnestRayMovement { get; set; }
        public string RForefootROM { get; set; }
        public string RMidfootROM { get; set; }
        public string RArchHeightNonWeightbearing { get; set; }
        public string RAnkleDorsiflexion { get; set; }
        public string RStaticPositionofKnee { get; set; }
        public string RTypeofshoeworn { get; set; }
        public int RBigToeDorsiflexionID { get; set; }
        public int ROnestRayPositionID { get; set; }
        public int ROnestRayMovementID { get; set; }
        public int RForefootROMID { get; set; }
        public int RMidfootROMID { get; set; }
        public int RArchHeightNonWeightbearingID { get; set; }
        public int RAnkleDorsiflexionID { get; set; }
        public int RStaticPositionofKneeID { get; set; }
        public int RTypeofshoewornID { get; set; }
    }
}
