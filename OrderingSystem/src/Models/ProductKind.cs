namespace OrderingSystem.Models
{
    /// <summary>The product kind of a product list step; hosiery is the Torsalia range.</summary>
    public enum ProductKind
    {
        Ortho = 1,
        Footwear = 2,
        Torsalia = 3,
        Hosiery = Torsalia,
        OtherProduct = 4,
        Supply = 5
    }
}
