/*
 * Declares the enumerations of the Model namespace. All but one are single-choice sets numbered
 * from zero in declaration order, so a default or unassigned value is the first member.
 * ScanBundleEnum is a bit-flag set whose members combine, using the Flags attribute from System.
 */
using System;

namespace GSImportController.Model
{
    /// <summary>
    /// Members are numbered 0 through 16 by position, ending with PlateSerialNumber at 16, so
    /// inserting or reordering members changes the integer behind every later name.
    /// </summary>
    public enum DynamicCaculationType
    {
        FootLocation,
        MaxOfMax,
        Zones,
        LeftOrRight,
        CoP,
        CoPToAbductionAxis,
        M2Position,
        H4Position,
        LocalPressureData,
        TimingVariables,
        RelativeImpulse,
        InterpolatedZone,
        WalkingDirection,
        FrameRate,
        OldStyleLocalPressureData,
        OldStyleRelativeImpulse,
        PlateSerialNumber
    }
    public enum DynamicDisplayMode
    {
        None,
        RealTime,
        MaxOfMax,
        ZoneStyle1,
        ZoneStyle2,
        Overlay,
        Compare
    }

    /// <summary>
    /// Undefined is 0, so a field of this type that is never assigned reads as Undefined.
    /// </summary>
    public enum EndAcquisitionReasonEnum
    {
        Undefined,
        Completed,
        Cancelled
    }

    public enum FeatureModeEnum
    {
        Undefined,
        On,
        Off
    }
    public enum GaitScanAdvancedDisplayMode
    {
        /// <summary>
        /// Undefinaed is 0 and is therefore the default value of this type.
        /// </summary>
        Undefinaed,
        LocalPressure,
        LocalPressure2,
        Style1,
        CPEI,
        ZoneGroup13,
        Overlay
    }

    public enum GaitScanCompareSource
    {
        Undefined,
        Optimal,
        Pronator,
        Supinator
    }

    public enum GaitScanDisplayMode
    {
        Undefinaed,
        MaxOfMax,
        RealTime,
        RealTimeGraph,
        ThreeDMesh
    }
    public enum GaitScanType
    {
        Undefined,
        Dynamic,
        Static,
        Postural
    }
    /// <summary>
    /// Values run Undefined 0, Left 1, Right 2, Both 3. There is no Flags attribute, so Both is a
    /// member in its own right, although Left | Right also evaluates to 3.
    /// </summary>
    public enum LeftOrRight
    {
	
        Undefined,
        Left,
        Right,
	    Both
    }

    public enum LengthUnit
    {
        Cm,
        Inch
    }
    public enum MarksLocation
    {
        Up,
        Down
    }
    public enum PaletteMode
    {
        Modern,
        Old,
        OldUSB11
    }
    public enum PatientInfoOption
    {
        LastNameInitials,
        LastNameFistName,
        LastNameDot,
        FirstNameLastName
    }
    public enum PatientSortMode
    {
        LastName,
        FirstName,
        CreatedDate
    }
    public enum PosturalConditionTypeEnum
    {
        Undefined,
        EyesOpenned,
        EyesClosed,
        EyesClosedAtFoam
    }
    public enum ProductUpdateState
    {
        Unknown,
        Running,
        Completed
    }
    public enum ReportMode
    {
        GaitScanDetails,
        FlatbedDetails,
        ShoeSizeConversion
    }
    public enum RibbonTabEnum
    {
        Scan,
        Review,
        Help,
        Advanced,
        System,
        Resources,
        Order,
        Report,
        Compare
    }
    public enum SaveResultEnum
    {
        Undefined,
        Success,
        Cancelled,
        ValidationError,
        ProcessError
    }
    public enum ScaleMode
    {
        Linear,
        Logarithm
    }
    public enum ScanActionMode
    {
        None,
        New,
        Open
    }
    /// <summary>
    /// Each member holds a distinct bit, so bundles combine with bitwise OR. For example, Dynamic |
    /// Postural is 5, and HasFlag(Static) on it is false.
    /// </summary>
    [Flags]
    public enum ScanBundleEnum
    {
        /// <summary>
        /// Zero is the empty bundle and the default value, and HasFlag(None) is true for any value.
        /// </summary>
        None=0,
        Dynamic=1,
        Static=2,
        Postural=4,
        Architech=8
    }
    public enum ScanCommandTypeEnum
    {
        Unknown,
        Left,
        Right,
        ReScanLeft,
        ReScanRight,
        Static,
        ReScanStatic,
        Postural,
        Compare
    }
    public enum ScanDialogResultEnum
    {
        Undefined,
        Scanned,
        NotSaved,
        Saved,
        Cancelled
    }
    /// <summary>
    /// The underlying values are 0, 1 and 2, not the counts named, so casting to int gives a
    /// position rather than a number of scans.
    /// </summary>
    public enum ScanMode
    {
        One,
        Three,
        Five
    }
    public enum ScanTypeId
    {
        Unknown,
        OldGaitScan,
        NewGaitScan,
        Architech
    }
    /// <summary>
    /// Disconnected is 0, so a fresh field of this type starts as Disconnected.
    /// </summary>
    public enum ScannerState
    {
        Disconnected,
        Connecting,
        Initializing,
        Scanning,
        Ready,
        PingRequired,
        JustPinged
    }
    public enum ShoeSizeUnit
    {
        Aus,
        Euro,
        UK,
        US
    }
    public enum StaticCaculationType
    {
        MeanPressure,
        CoPPath,
        QuadrantsLoad
    }
    /// <summary>
    /// The underlying value is the index, not degrees: Rotate180 is 2, and 2 × 90 gives the angle.
    /// </summary>
    public enum StaticRotation
    {
        Rotate0,
        Rotate90,
        Rotate180
    }
    public enum StyleMode
    {
        Style1,
        Style2
    }
    public enum ViewItemType
    {
        Order,
        Review
    }
    /// <summary>
    /// Kg is 0 and is the default unit.
    /// </summary>
    public enum WeightUnit
    {
        Kg,
        Lbs
    }
}
