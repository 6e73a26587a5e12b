/*
 * Declares product catalogue queries across four entity types: orthotic, footwear, torsalia and
 * other. GetProducts takes one predicate per type, returns a single Product collection, and hands
 * back three filter collections through out parameters. Most single-product lookups return a
 * display item and pass its variants back through out parameters, either as collections or as
 * strings.
 */
using OrderingSystem.Globals;
using OrderingSystem.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace OrderingSystem.Services.Interfaces
{
    public interface IProductDataService
    {
        ObservableCollection<Product> GetProducts(Expression<Func<ORTHOTICPRODUCT, bool>> predicate1, Expression<Func<FOOTWEARPRODUCT, bool>> predicate2,
          Expression<Func<TORSALIAPRODUCT, bool>> predicate3, Expression<Func<OTHERPRODUCT, bool>> predicate4,
          out ObservableCollection<ProductFilter> filters, out ObservableCollection<ProductFilter> narrowFilters, out ObservableCollection<GenericFilter> displayFilters);

        IEnumerable<FOOTWEARPRODUCT> GetFootwearFilters(Expression<Func<FOOTWEARPRODUCT, bool>> predicate, out ObservableCollection<ProductFilter> filters);

        /// <summary>
        /// Second step after GetFootwearFilters, whose returned rows feed sourceProducts here. The
        /// predicate is a compiled Func, not an Expression, so it filters those rows in memory.
        /// </summary>
        ObservableCollection<Product> GetFootwearProducts(IEnumerable<FOOTWEARPRODUCT> sourceProducts, Func<FOOTWEARPRODUCT, bool> predicate,
            out ObservableCollection<ProductFilter> narrowFilters, out ObservableCollection<GenericFilter> displayFilters);

        OrthoticItem GetOrthotic(string webProductId, out ObservableCollection<OrthoticThickness> thicknesses, out ObservableCollection<OrthoticTopCoverLength> lengths);

        OrthoticItem GetOrthotic(string webProductId);

        OrthoticItem GetOrthotic(string productId, out OrthoticTopCoverLength topCoverLength);

        OrthoticItem GetOrthoticDescription(string webProductId, out string thicknesses, out string lengths);

        ORTHOTICPRODUCT GetOrthoticProduct(string productId);

        ObservableCollection<ORTHOTICTOPCOVER> GetOrthoticTopCovers();

        ORTHOTICTOPCOVER GetOrthoticTopCover(Guid topCoverId);

        /// <summary>
        /// Also returns foot areas as a SortedDictionary, so enumerating them runs in ascending int
        /// key order.
        /// </summary>
        ObservableCollection<AddModDTO> GetOrthoticAddMods(string productId, out SortedDictionary<int, string> footAreas);

        ObservableCollection<AddModDTO> GetOrthoticAddMods(string productId, int footarea);

        ObservableCollection<AddModDTO> GetOrthoticAddMods(OrthoticTopCoverLength TopCoverLength, int footarea);

        /// <summary>
        /// When the argument is omitted, IsLabDescretionDefault is false.
        /// </summary>
        ObservableCollection<AddModDTO> GetDefaultAddMods(Guid topCoverLengthId, bool IsLabDescretionDefault = false);
        
        ObservableCollection<ADDMOD> GetAlwaysOnAddMods(Guid topCoverLengthId);

        ADDMOD GetAddMod(Guid AddModId);

        /// <summary>
        /// AddModDetailId may be null while AddModId may not, and the parent ADDMOD is returned
        /// through addmod alongside the detail.
        /// </summary>
        ADDMODDETAIL GetAddModDetail(Guid? AddModDetailId, Guid AddModId, out ADDMOD addmod);

        ADDMODDETAIL GetAddModDetail(Guid addModDetailId);

        ADDMODCOMBINATION[] GetAddModCombinations();

        Footwear GetFootwear(string webProductId, out ObservableCollection<FOOTWEARPRODUCT> footwearProductsWithAll, out ObservableCollection<Footwear> footwearsWithColor, out string colors, out string widths);

        Footwear GetFootwearDescription(string webProductId, out string colors, out string widths);

        FOOTWEARPRODUCT GetFootwearProduct(string productId, out Footwear footwear);

        ObservableCollection<Footwear> GetRelatedFootwears(Footwear footwear, int numbers);

        Torsalia GetTorsalia(string webProductId, out ObservableCollection<TORSALIAPRODUCT> torsaliasWithAll, out ObservableCollection<Torsalia> torsaliasWithColor, out string colors, out string sizes, out string supports);

        Torsalia GetTorsaliaDescription(string webProductId, out string colors, out string sizes, out string supports);

        /// <summary>
        /// Mirrors GetFootwearProduct for the torsalia type: it returns the product row and passes
        /// the matching Torsalia item back through the out parameter.
        /// </summary>
        TORSALIAPRODUCT GetTherafrimProduct(string productId, out Torsalia torsalia);

        OtherProductItem GetOtherProduct(string productId);

        OtherProductItem GetOtherProduct(Product product);

        bool GetAvailableOrthoticProduct(string productID);
    }
}
