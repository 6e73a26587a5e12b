/*
 * Declares the mode and type enumerations of the Data.Enum namespace. These cover actions, charts,
 * compare, direction, calculations, display, palette, reports, scale and update state. A member
 * with no explicit value takes the previous member's value plus one. The members added below an
 * explicit run therefore continue its numbering, and their values would shift if a member were
 * inserted or moved above them.
 */
using System;
using System.Resources;

namespace Data.Enum
{
    /// <summary>
    /// Explicit values run from 0 to 19. CALCULATE_CPEI then takes 20, and each later member adds
    /// one, up to StayMaximized at 30.
    /// </summary>
    public enum ActionMode
    {
        Default = 0,
        RealTime = 1,
        MaxOfMax = 2,
        ZoneSyle1 = 3,
        ZoneSyle2 = 4,
        Frames = 5,
        Extreme = 6,
        Zone1 = 7,
        Zone2 = 8,
        Zone3 = 9,
        Zone4 = 10,
        Zone5 = 11,
        Zone6 = 12,
        Zone7 = 13,
        Zone8 = 14,
        Zone9 = 15,
        Zone10 = 16,
        Zone1_3 = 17,

        RealSize = 18,
        Overlay = 19,
        // Members TCS uses.
        CALCULATE_CPEI,
        HeatMapOverlay,
        HeatMapS1,
        HeatMapS2,
        Left,
        Preview,
        SHOW_CPEI,
        ShowFrame,
        ShowMaxFrame,
        StaticAreaThreshold,
        StayMaximized,
    }

    /// <summary>
    /// Pressure, RTTable and LineGraph take 4, 5 and 6, continuing after MELRORELPressuresTime = 3.
    /// </summary>
    public enum ChartMode
    {
        MeshSurface = 0,
        PlaybackMeshSurface = 1,
        MaxPressuresTime = 2,
        MELRORELPressuresTime = 3,
        // Members TCS uses.
        Pressure,
        RTTable,
        LineGraph,
    }

    /// <summary>
    /// OneScan, TwoScans and AllScans continue from Compare = 1 as 2, 3 and 4.
    /// </summary>
    public enum CompareMode
    {
        Undefined = 0,
        Compare = 1,
        // Members TCS uses.
        OneScan,
        TwoScans,
        AllScans,
    }

    /// <summary>
    /// Y_UP and Y_DOWN follow Static = 2 as 3 and 4.
    /// </summary>
    public enum DirectionMode
    {
        Left = 0,
        Right = 1,
        Static = 2,
        // Members TCS uses.
        Y_UP,
        Y_DOWN,
    }

    /// <summary>
    /// No member has an explicit value, so FootLocation is 0 and each later member adds one, up to
    /// PlateSerialNumber at 16.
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
        PlateSerialNumber,
    }

    /// <summary>
    /// None is 0 and is therefore the value of an unset field; the list ends with NoName at 10.
    /// </summary>
    public enum DynamicDisplayMode
    {
        None,
        RealTime,
        MaxOfMax,
        ZoneStyle1,
        ZoneStyle2,
        Overlay,
        Compare,
        // Members TCS uses.
        Frame,
        HeatMapS1,
        HeatMapS2,
        NoName,
    }

    /// <summary>
    /// Optimal, Pronator and Supinator take 1, 2 and 3 after Undefined = 0.
    /// </summary>
    public enum GaitScanCompareSource
    {
        Undefined = 0,
        Optimal,
        Pronator,
        Supinator
    }

    public enum PaletteMode
    {
        Modern = 0,
        Old = 1,
        OldUSB11 = 2,
    }

    public enum ProductUpdateState
    {
        Unknown = 0,
        Running = 1,
        Completed = 2
    }

    public enum ReportMode
    {
        GaitScanDetails,
        FlatbedDetails,
        ShoeSizeConversion,
    }

    public enum ScaleMode
    {
        Linear = 0,
        Logarithm = 1
    }

    public enum StaticCaculationType
    {
        MeanPressure,
        CoPPath,
        QuadrantsLoad
    }
}
