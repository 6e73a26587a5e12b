// The namespace tcs.enums that 026 uses and no part holds. 026 must not meet 016 in one build (both hold
// Data.PlateHandler), so its enums stand here; where 016 has a member of the same meaning (shown by 016's
// parallel code: PlateHandler.RetrieveDynamicParameters/RetrieveStaticParameters, DataHandler.GetGaitAnalysis,
// GaitImageFunctions) the member has that member's value, which is what the plate library receives.
namespace tcs.enums
{
    /// <summary>Calculation ids of the plate library (016 Data.Enum.DynamicCaculationType).</summary>
    public enum DynamicCaculationType
    {
        TBlockWindow = 0,          // FootLocation
        MaxBuffer = 1,             // MaxOfMax
        LeftOrRightFlag = 3,       // LeftOrRight
        COPBuffer = 4,             // CoP
        NormalPressureSum = 8,     // LocalPressureData
        Timing = 9,                // TimingVariables
        ImpulseTotal = 10,         // RelativeImpulse
        ZoneBuffer = 11,           // InterpolatedZone
        FootFlag = 13,             // FrameRate
        PressureSumMELROREL = 14,  // OldStyleLocalPressureData
        ImpulseMELROREL = 15,      // OldStyleRelativeImpulse
        PressureTimeIntegral = 17  // no counterpart in 016
    }

    /// <summary>Static calculation ids (016 Data.Enum.StaticCaculationType MeanPressure, CoPPath, QuadrantsLoad).</summary>
    public enum StaticCalculationType
    {
        MaxBuffer = 0,
        COPBuffer = 1,
        QuadrantsLoadDistribution = 2
    }

    /// <summary>Measurement protocols: 0 static, 1 and 3 at 300 Hz, 3 and 4 below 150 Hz (016 RetrieveDynamicParameters).</summary>
    public enum ProtocolType
    {
        Normal = 0,
        EarlyStrikeCalculationAvailable = 1,
        MelroRelAnalysis = 3,
        HighCadence = 4
    }

    /// <summary>016 Data.AcquisitionType, in its order.</summary>
    public enum AcquisitionType
    {
        MPMD = 0,         // USB20Converted
        Qinguis = 1,      // USB11Converted
        GroundForce = 2,  // USB20NotConverted
        OldMpmd = 3       // USB11NotConverted
    }

    /// <summary>016 Data.Enum.PaletteMode Modern and Old, and the colour palettes 026 adds.</summary>
    public enum PaletteMode
    {
        Normal = 0,  // Modern
        Pressure = 1,  // Old
        NormalPalette,
        NeonPalette,
        HighResPalette
    }

    /// <summary>Scan.ScanTypeId: 1 old GaitScan, 2 new (016 Data.ScanTypeId OldGaitScan, NewGaitScan).</summary>
    public enum ScanTypeId
    {
        Old = 1,
        Elite = 2
    }

    /// <summary>016 Data.LeftOrRight; the guide lines 016 anchors at the right edge for Left, 026 for RightLeft.</summary>
    public enum LeftOrRight
    {
        Left = 0,
        Right = 1,
        RightLeft = Left
    }

    /// <summary>Pressure/time charts: "Max" (016 MaxPressuresTime) or "MELROREL" (MELRORELPressuresTime).</summary>
    public enum ChartMode
    {
        Static = 2,
        MELROREL = 3
    }

    public enum DirectionMode
    {
        TopDown
    }

    public enum ScanType
    {
    }
}
