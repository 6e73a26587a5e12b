/*
 * Loads one footwear product by id, overlays its description text with the active-language
 * translation where one exists, and returns both the entity and a Footwear display object built
 * from it. The queries share EntityContext.ProductServiceSystem, which is set up first. The
 * product query left-joins the language rows and runs in the database; the text overlay then runs
 * in memory. After that, the thumbnail image and the brand logo are fetched in two separate
 * lookups keyed by values from the chosen product.
 */
using System.Linq;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using System;
using Model;
using Facade;
using System.Data.Entity;
using Data;
using System.Data;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        /// <summary>
        /// Returns the matched entity with its description fields overwritten by the
        /// active-language text, and fills footwear with display values; returns null, with footwear
        /// null, when no product has productId.
        /// </summary>
        public FOOTWEARPRODUCT GetFootwearProduct(string productId, out Footwear footwear)
        {
            // This must run before any query below reads EntityContext.ProductServiceSystem.
            EntityContext.CreateProductServiceSystemContext();
            // GroupJoin followed by SelectMany with DefaultIfEmpty forms a left outer join. The
            // product row is kept even when no row exists for the active language, and fpLang is
            // then null. If several language rows match, there is one pair per row.
            var product = EntityContext.ProductServiceSystem.FOOTWEARPRODUCTs.Where(p => p.PRODUCTID == productId)
                .GroupJoin(EntityContext.ProductServiceSystem.FOOTWEARPRODUCTLANGUAGEs.Where(l => l.LANG == AppSettings.ActiveLanguage && l.FOOTWEARPRODUCTID == productId),
                    fp => fp.PRODUCTID,
                    fpl => fpl.FOOTWEARPRODUCTID,
                    (fp, fpl) => new { FootwearProd = fp, fpLang = fpl })
                .SelectMany(x => x.fpLang.DefaultIfEmpty(),
                    (fp, fpl) => new { FootwearProd = fp.FootwearProd, fpLang = fpl });

            // AsEnumerable moves the overlay into memory, where the assignments can run. Each
            // field takes the localized text only when it is non-empty. For example, a
            // COLORNAMEDESC of "" or null keeps the entity's own value. FirstOrDefault keeps the
            // first joined pair, so with several language rows the first one wins.
            var product2 = product.AsEnumerable().Select(fp =>
            {
                fp.FootwearProd.WEBPRODUCTNAME = !String.IsNullOrEmpty(fp.fpLang?.WEBPRODUCTNAME) ? fp.fpLang.WEBPRODUCTNAME : fp.FootwearProd.WEBPRODUCTNAME;
                fp.FootwearProd.PRODUCTMODELIDNAME = !String.IsNullOrEmpty(fp.fpLang?.PRODUCTMODELIDNAME) ? fp.fpLang.PRODUCTMODELIDNAME : fp.FootwearProd.PRODUCTMODELIDNAME;
                fp.FootwearProd.WEBPRODUCTBRANDIDNAME = !String.IsNullOrEmpty(fp.fpLang?.WEBPRODUCTBRANDIDNAME) ? fp.fpLang.WEBPRODUCTBRANDIDNAME : fp.FootwearProd.WEBPRODUCTBRANDIDNAME;
                fp.FootwearProd.COLORNAMEDESC = !String.IsNullOrEmpty(fp.fpLang?.COLORNAMEDESC) ? fp.fpLang.COLORNAMEDESC : fp.FootwearProd.COLORNAMEDESC;
                fp.FootwearProd.PRODUCTGENDERDESC = !String.IsNullOrEmpty(fp.fpLang?.PRODUCTGENDERDESC) ? fp.fpLang.PRODUCTGENDERDESC : fp.FootwearProd.PRODUCTGENDERDESC;
                fp.FootwearProd.SIZEDESC = !String.IsNullOrEmpty(fp.fpLang?.SIZEDESC) ? fp.fpLang.SIZEDESC : fp.FootwearProd.SIZEDESC;
                fp.FootwearProd.SIZETYPEDESC = !String.IsNullOrEmpty(fp.fpLang?.SIZETYPEDESC) ? fp.fpLang.SIZETYPEDESC : fp.FootwearProd.SIZETYPEDESC;
                fp.FootwearProd.WIDTHNAMEDESC = !String.IsNullOrEmpty(fp.fpLang?.WIDTHNAMEDESC) ? fp.fpLang.WIDTHNAMEDESC : fp.FootwearProd.WIDTHNAMEDESC;
                fp.FootwearProd.FOOTWEARCATEGORYDESC = !String.IsNullOrEmpty(fp.fpLang?.FOOTWEARCATEGORYDESC) ? fp.fpLang.FOOTWEARCATEGORYDESC : fp.FootwearProd.FOOTWEARCATEGORYDESC;
                fp.FootwearProd.PRODUCTGENDERDESC = !String.IsNullOrEmpty(fp.fpLang?.PRODUCTGENDERDESC) ? fp.fpLang.PRODUCTGENDERDESC : fp.FootwearProd.PRODUCTGENDERDESC;
                fp.FootwearProd.CRSCOLORDESC = !String.IsNullOrEmpty(fp.fpLang?.CRSCOLORDESC) ? fp.fpLang.CRSCOLORDESC : fp.FootwearProd.CRSCOLORDESC;
                fp.FootwearProd.FEATURES = !String.IsNullOrEmpty(fp.fpLang?.FEATURES) ? fp.fpLang.FEATURES : fp.FootwearProd.FEATURES;
                return fp.FootwearProd;
            }).FirstOrDefault(f => f.PRODUCTID == productId);

            // An unknown productId yields null for both the return value and the out parameter.
            if (product2 == null)
            {
                footwear = null;
                return null;
            }

            footwear = new Footwear();
            footwear.WebProductId = product2.WEBPRODUCTID;
            footwear.WebProductName = product2.WEBPRODUCTNAME;
            footwear.BrandName = product2.WEBPRODUCTBRANDIDNAME;
            footwear.BrandId = product2.WEBPRODUCTBRANDID;
            footwear.ColorId = product2.WEBPRODUCTCOLORID;
            // These .Value reads require COLORNAME, SIZE, SIZETYPE, FOOTWEARCATEGORY,
            // PRODUCTGENDER and WIDTHNAME to hold values. A null one throws
            // InvalidOperationException after footwear has already been assigned.
            footwear.ColorNo = product2.COLORNAME.Value;
            footwear.ColorName = product2.COLORNAMEDESC;
            footwear.SizeId = product2.SIZE.Value;
            footwear.Size = product2.SIZEDESC;
            footwear.SizeTypeId = product2.SIZETYPE.Value;
            footwear.SizeType = product2.SIZETYPEDESC;
            footwear.FootwearCategoryId = product2.FOOTWEARCATEGORY.Value;
            footwear.FootwearCategory = product2.FOOTWEARCATEGORYDESC;
            footwear.Gender = product2.PRODUCTGENDERDESC;
            footwear.GenderId = product2.PRODUCTGENDER.Value;
            footwear.WidthId = product2.WIDTHNAME.Value;
            footwear.WidthName = product2.WIDTHNAMEDESC;
            product2.SetCheckValue(false);
            product2.SetSelectValue(false);

            // The image is matched by color id, not by product id, so products that share a color
            // id get the same first matching image.
            FOOTWEARPRODUCTIMAGE image = EntityContext.ProductServiceSystem.FOOTWEARPRODUCTIMAGEs.AsNoTracking()
                .FirstOrDefault(o => o.WEBPRODUCTCOLORID == product2.WEBPRODUCTCOLORID);

            // When no image row exists, image is null and ThumbnailImage stays null.
            footwear.ThumbnailImage = image?.THUMBNAILIMAGE1;

            // The first logo for the brand is selected. When the brand has no logo row, this gets
            // the type's default value.
            footwear.LogoColorImage = EntityContext.ProductServiceSystem.FOOTWEARBRANDLOGOIMAGEs.AsNoTracking()
                .Where(logo => logo.FOOTWEARBRANDID == product2.WEBPRODUCTBRANDID)
                .Select(l => l.BRANDLOGOCOLORIMAGE).FirstOrDefault();

            // FEATURES is read after the overlay, so it holds the localized text whenever that
            // text was non-empty.
            footwear.Features = product2.FEATURES;

            // The returned entity carries the overlaid localized fields rather than the stored
            // base values.
            return product2;
        }

    }
}
