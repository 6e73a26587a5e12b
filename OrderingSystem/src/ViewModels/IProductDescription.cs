namespace OrderingSystem.ViewModels
{
    /// <summary>The description panel shown beside a product list (footwear, orthotic, hosiery, other).</summary>
    public interface IProductDescription
    {
    }
}
