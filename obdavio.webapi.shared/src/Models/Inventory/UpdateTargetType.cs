/*
 * Names each kind of inventory data an update can cover; UpdateDirector tags each target it builds
 * with one member beside the matching CacheManager getter.
 */
namespace obdavio.webapi.shared.Models.Inventory
{
    public enum UpdateTargetType
    {
        /// <summary>
        /// Values are implicit and counted from 0 in declaration order, so inserting a member
        /// shifts every later value.
        /// </summary>
        AddMods,
        /// <summary>
        /// UpdateDirector passes its lang argument with each Languages target it builds.
        /// </summary>
        AddModLanguages,
        AddModCombinations,

        FootwearProducts,
        FootwearProductLanguages,
        FootwearProductImages,
        FootwearBrandLogoImages,

        OrthoticAddMods,
        OrthoticAddModLanguages,
        OrthoticControlOptionImages,

        OrthoticProducts,
        OrthoticProductLanguages,
        OrthoticProductImages,
        OrthoticTopCovers,
        OrthoticTopCoverLanguages,
        OrthoticTopcoverLengthImages,

        OtherProducts,
        OtherProductLanguages,

        TorsaliaProducts,
        TorsaliaProductLanguages,
        TorsaliaProductImages,

        OrthoticProducts20,

        /// <summary>
        /// Product lines that obdavio.webapi.client names in its delete-confirmation and delay branches; no
        /// UpdateDirector list builds them.
        /// </summary>
        Orthotic,
        Teclasions,
        BestNonStock,
        Cossie,
        Cresco,
        PPEWorkspace,
        TobiiDynavox,
        TecnosoftProduct,
        TecnosoftPrices
    }
}
