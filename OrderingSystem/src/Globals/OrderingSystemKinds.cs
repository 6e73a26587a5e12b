namespace OrderingSystem
{
    /// <summary>Product kinds as the product filters take them (ProductFilter.ProductKind).</summary>
    public static class ProductTypeFunction
    {
        public const int Orthotic = 1;
        public const int Footwear = 2;
        public const int Torsalia = 3;
        public const int Other = 4;
    }

    /// <summary>Kinds of an order line (ORDERDETAIL.PRODUCTKIND), the numbers of ProductCategorys.</summary>
    public enum ProductType
    {
        OrthoticProduct = 1,
        Orthotics = OrthoticProduct,
        Footwear = 2,
        Torsalia = 3,
        Other = 4
    }

    /// <summary>Scan types (SCAN.SCANTYPEID) by the module that made the scan.</summary>
    public enum SCModules
    {
        Gait = 1,
        GaitC = 2,
        Podia = 3
    }

    /// <summary>Scan types (SCAN.SCANTYPEID) by the images they hold.</summary>
    public enum ScanType
    {
        Flat = 1,
        Dynamic = 2,
        Flatbed = 3
    }

    public enum DeletionCode
    {
        NotDeleted = 0,
        Deleted = 2
    }

    public enum SexType
    {
        Male = 1,
        Female = 2,
        Youth = 3
    }

    /// <summary>Side flags of an add-on detail: left and right together make both.</summary>
    public enum LeftorRight
    {
        LeftFoot = 1,
        RightFoot = 2,
        BothFoot = 3
    }

    /// <summary>Grouping of the order list (FilterDisplay ids).</summary>
    public enum DisplayByMask
    {
        Date = 1,
        Status = 2,
        Product = 4
    }

    /// <summary>Wizard step ids of the order wizard.</summary>
    public enum WizardId
    {
        ProductListingPageId = 0
    }

    public enum GeneralWizardId
    {
        ScanSelectionPageId = -1,
        CommonProductPage = 0
    }

    /// <summary>OrderSummaryViewModel.IsShowQuantity: 0 shows quantity and delete, as Visibility.Visible.</summary>
    public enum IsShowQuantity
    {
        Both = 0,
        NoDeletingAndQuantity = 1
    }

    /// <summary>OT = 1, RTS = 2, MAT = 3.</summary>
    public enum ServicePartType
    {
        Ortho = 1,
        RTS = 2,
        MAT = 3
    }

    /// <summary>AddModDTO.AddModStatus: 1 is a bilateral add-on.</summary>
    public enum AddModUseStatus
    {
        Bilateral = 1
    }

    public static class AddModLogic
    {
        /// <summary>ADDMOD.BILATDEFAULTON.</summary>
        public enum BilatDefaultOn
        {
            Bilateral = 1
        }
    }
}
