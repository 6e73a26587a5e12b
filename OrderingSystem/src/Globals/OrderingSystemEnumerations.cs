namespace OrderingSystem.Globals
{
    /// <summary>
    /// Add/Mod status
    /// </summary>
    public enum AddModStatuss
    {
        /// <summary>
        /// Otthotic add/mod interface; Bilateral addmods selected; Left right addmods selector disabled; no options
        /// </summary>
        BilateralLeftRightWithoutOptions = 1,
        /// <summary>
        /// Otthotic add/mod interface; Left right independent; Less right addmods selector enabled; with options
        /// </summary>
        LeftRightIndependentWithOptions = 2,
        /// <summary>
        /// Otthotic add/mod interface; All bilateral; Left right addmods selector disabled; with options
        /// </summary>
        BilateralWithOptions = 3,
        /// <summary>
        /// Otthotic add/mod interface; All bilateral; Left right addmods selector disabled; no options
        /// </summary>
        BilateralWithoutOptions = 4,
        // Names the order wizard uses for these values.
        East_West_Edge = BilateralLeftRightWithoutOptions,
        Subtraction = LeftRightIndependentWithOptions,
        Modification = BilateralWithoutOptions
    }

    /// <summary>
    /// Foot areas
    /// </summary>
    public enum FootAreas
    {
        /// <summary>
        /// Numbering starts at 1, so an unset value of 0 matches no member.
        /// </summary>
        Forefoot = 1,
        Midfoot = 2,
        Rearfoot = 3,
        Wholefoot = 4,
        ExtrinsicPosting = 5,
    }

    /// <summary>
    /// Values are powers of two, so each option keeps its own bit if values are OR-ed together.
    /// Display text comes from the resource key in each attribute.
    /// </summary>
    public enum OrderInfos
    {
        /// <summary>
        /// TCS_Globals_Rush
        /// </summary>
        [TeltaTec.Attributes.LocalizableDescription("TCS_Globals_Rush")]
        Rush = 1,
        /// <summary>
        /// TCS_Globals_FoamPlaster
        /// </summary>
        [TeltaTec.Attributes.LocalizableDescription("TCS_Globals_FoamPlaster")]
        FoamBox = 2,
        /// <summary>
        /// TCS_Globals_Shoes
        /// </summary>
        [TeltaTec.Attributes.LocalizableDescription("TCS_Globals_Shoes")]
        Shoes = 4
    }

    /// <summary>
    /// Values match OrderInfos one for one, so a value cast between the two enums picks the
    /// matching description text.
    /// </summary>
    public enum OrderInfoDescriptions
    {
        /// <summary>
        /// TCS_Globals_RushDesc
        /// </summary>
        [TeltaTec.Attributes.LocalizableDescription("TCS_Globals_RushDesc")]
        Rush = 1,
        /// <summary>
        /// TCS_Globals_FoamPlasterDesc
        /// </summary>
        [TeltaTec.Attributes.LocalizableDescription("TCS_Globals_FoamPlasterDesc")]
        FoamBox = 2,
        /// <summary>
        /// TCS_Globals_ShoesDesc
        /// </summary>
        [TeltaTec.Attributes.LocalizableDescription("TCS_Globals_ShoesDesc")]
        Shoes = 4
    }

    /// <summary>
    /// Order status types
    /// </summary>
    public enum OrderStatuss
    {
        /// <summary>
        /// Pending is 0, so it is the default for an unset status.
        /// </summary>
        Pending = 0,
        Queued = 1,
        Sent = 2,
        /// <summary>
        /// History and Canceled sit far outside the 0 to 2 range, so a range check over the active
        /// states leaves them out.
        /// </summary>
        History = 100,

        Canceled = -100
    }

    /// <summary>
    /// Valid types of orders
    /// </summary>
    public enum OrderTypes
    {
        /// <summary>
        /// The first three values are the same numbers as ProductCategorys. Supply 4 has no
        /// counterpart here, and Other 99 has none there.
        /// </summary>
        Orthotic = 1,
        Footwear = 2,
        Torsalia = 3,
        Other = 99,
        // Names the order services use.
        FootwearProduct = Footwear,
        TorsaliaProduct = Torsalia,
        Supply = 4,
        LabInstruction = Other,
        NewPatient = Other
    }

    /// <summary>
    /// Enumeration of parameters for the Ordering System
    /// </summary>
    public enum OrderingSystemParameters
    {
        /// <summary>
        /// Date the Stock Orders were Updated for the Partner
        /// </summary>
        StockUpdateDate = 0
    }

    /// <summary>
    /// Orthotic product add/mod default types and selecting status
    /// </summary>
    public enum OrthoticAddModDefaultTypes
    {
        /// <summary>
        /// Numbering starts at 1, so 0 matches no member.
        /// </summary>
        Disabled = 1,
        OptionAvailable = 2,
        AlwaysOn = 3,
        OptionWithWarning = 4,
        AlwaysOnWithWarning = 5,
        // The default-on types under the names the add-on step uses.
        MiddleCut = AlwaysOn,
        Bilateral = AlwaysOnWithWarning
    }

    /// <summary>
    /// Product Categories
    /// </summary>
    public enum ProductCategorys
    {
        /// <summary>
        /// TCS_Order_Partial_Orthotic
        /// </summary>
        [TeltaTec.Attributes.LocalizableDescription("TCS_Order_Partial_Orthotic")]
        Orthotic = 1,
        /// <summary>
        /// TCS_Order_Partial_Footwear
        /// </summary>
        [TeltaTec.Attributes.LocalizableDescription("TCS_Order_Partial_Footwear")]
        Footwear = 2,
        /// <summary>
        /// TCS_Order_Partial_Torsalia
        /// </summary>
        [TeltaTec.Attributes.LocalizableDescription("TCS_Order_Partial_Torsalia")]
        Torsalia = 3,
        /// <summary>
        /// TCS_Order_Partial_Supply
        /// </summary>
        [TeltaTec.Attributes.LocalizableDescription("TCS_Order_Partial_Supply")]
        Supply = 4,
        // The ids CommonServices.GetSpecialWizardId maps to the add-on and instruction steps.
        FrameRequest = 1,
        GlassRequest = 2
    }

    /// <summary>
    /// Order Summary sort
    /// </summary>
    public enum SummaryIndex
    {
        /// <summary>
        /// The numeric order sets the section order. Gaps of ten let a section slot in between, as
        /// ControlOption 25 does between 20 and 30.
        /// </summary>
        Patient = 0,
        Product = 10,
        FootwearOrthotic = 20,
        ControlOption = 25,
        OrthoticTopCoverLength = 30,
        AddMods = 40,
        OrthoticInstructions = 50,
        OrderAdditionalInfo = 60,
    }
}
