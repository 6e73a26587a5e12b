/*
 * Builds one footwear description for a web product id, plus comma-joined lists of its colours and
 * widths. It loads the product's footwear rows and left-joins the active language's rows, then
 * overwrites each text field that has a non-empty translation. The first merged row is mapped to a
 * Footwear and given its brand's logo image. The same merged rows supply the colour and width
 * lists returned through the out parameters.
 */
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        public Footwear GetFootwearDescription(string webProductID, out string colors, out string widths)
        {
            // Throws NullReferenceException when the id is null, before any query runs.
            string webProductId = webProductID.ToString();
            var fps = from f in EntityContext.ProductServiceSystem.FOOTWEARPRODUCTs.AsNoTracking()
                      where f.WEBPRODUCTID == webProductId
                      orderby f.COLORNAME descending
                      select f;

            // Not filtered by product here; the join below restricts it to the rows that match a
            // footwear product.
            var fpl = from l in EntityContext.ProductServiceSystem.FOOTWEARPRODUCTLANGUAGEs
                      where l.LANG == Model.AppSettings.ActiveLanguage
                      select l;

            // A group join, so each product row keeps all its language rows, including none.
            var finalProd = from fp in fps
                            join l in fpl on fp.PRODUCTID equals l.FOOTWEARPRODUCTID into fpLang
                            select new { FootwearProd = fp, fpLang };

            // DefaultIfEmpty makes this a left outer join: a product with no translation still
            // appears, with a null language row, and keeps its base text. From AsEnumerable on,
            // the merge runs in memory, and the product rows were loaded with AsNoTracking, so the
            // overwritten fields are not tracked by the context.
            var l2 = finalProd.SelectMany(l => l.fpLang.DefaultIfEmpty(), (fp, lang) => new { FootwearProd = fp.FootwearProd, fpLang = lang }).AsEnumerable()
                        .Select(item => { if (item.FootwearProd != null && item.fpLang != null) { item.FootwearProd.PRODUCTMODELIDNAME = !string.IsNullOrEmpty(item.fpLang?.PRODUCTMODELIDNAME) ? item.fpLang.PRODUCTMODELIDNAME : item.FootwearProd.PRODUCTMODELIDNAME; item.FootwearProd.WEBPRODUCTBRANDIDNAME = !string.IsNullOrEmpty(item.fpLang?.WEBPRODUCTBRANDIDNAME) ? item.fpLang.WEBPRODUCTBRANDIDNAME : item.FootwearProd.WEBPRODUCTBRANDIDNAME; item.FootwearProd.COLORNAMEDESC = !string.IsNullOrEmpty(item.fpLang?.COLORNAMEDESC) ? item.fpLang.COLORNAMEDESC : item.FootwearProd.COLORNAMEDESC; item.FootwearProd.PRODUCTGENDERDESC = !string.IsNullOrEmpty(item.fpLang?.PRODUCTGENDERDESC) ? item.fpLang.PRODUCTGENDERDESC : item.FootwearProd.PRODUCTGENDERDESC; item.FootwearProd.SIZEDESC = !string.IsNullOrEmpty(item.fpLang?.SIZEDESC) ? item.fpLang.SIZEDESC : item.FootwearProd.SIZEDESC; item.FootwearProd.WIDTHNAMEDESC = !string.IsNullOrEmpty(item.fpLang?.WIDTHNAMEDESC) ? item.fpLang.WIDTHNAMEDESC : item.FootwearProd.WIDTHNAMEDESC; item.FootwearProd.FOOTWEARCATEGORYDESC = !string.IsNullOrEmpty(item.fpLang?.FOOTWEARCATEGORYDESC) ? item.fpLang.FOOTWEARCATEGORYDESC : item.FootwearProd.FOOTWEARCATEGORYDESC; item.FootwearProd.CRSCOLORDESC = !string.IsNullOrEmpty(item.fpLang?.CRSCOLORDESC) ? item.fpLang.CRSCOLORDESC : item.FootwearProd.CRSCOLORDESC; item.FootwearProd.FEATURES = !string.IsNullOrEmpty(item.fpLang?.FEATURES) ? item.fpLang.FEATURES : item.FootwearProd.FEATURES; }
                            return item.FootwearProd;
                        }).ToArray();


            // Only the first row becomes the result, and because rows are ordered by COLORNAME
            // descending, that is the highest colour number. With no rows for the id, footwear is
            // null and the logo lookup below is skipped.
            Footwear footwear = l2.Select(p => new Footwear()
            {
                WebProductId = p.WEBPRODUCTID,
                WebProductName = p.WEBPRODUCTNAME,
                BrandName = p.WEBPRODUCTBRANDIDNAME,
                BrandId = p.WEBPRODUCTBRANDID,
                ColorId = p.WEBPRODUCTCOLORID,
                ColorNo = p.COLORNAME.Value,
                ColorName = p.COLORNAMEDESC,
                FootwearCategoryId = p.FOOTWEARCATEGORY.Value,
                FootwearCategory = p.FOOTWEARCATEGORYDESC,
                Gender = p.PRODUCTGENDERDESC,
                GenderId = p.PRODUCTGENDER.Value,
                SizeId = p.SIZE.Value,
                Size = p.SIZEDESC,
                SizeTypeId = p.SIZETYPE.Value,
                SizeType = p.SIZETYPEDESC,
                WidthId = p.WIDTHNAME.Value,
                WidthName = p.WIDTHNAMEDESC,
                Features = p.FEATURES,
                DefaultOrthoticId = string.IsNullOrEmpty(p.ORTHOTICID) ? string.Empty : p.ORTHOTICID
            }).FirstOrDefault();

            // Takes the first logo row for the brand, or null if the brand has none.
            if (footwear != null)
                footwear.LogoColorImage = EntityContext.ProductServiceSystem.FOOTWEARBRANDLOGOIMAGEs.AsNoTracking().Where(logo => logo.FOOTWEARBRANDID == footwear.BrandId).Select(l => l.BRANDLOGOCOLORIMAGE).FirstOrDefault();
            // Both out parameters must be assigned on every path, so they start empty even when no
            // product was found.
            colors = string.Empty;
            widths = string.Empty;
            // Ordered by colour number, then duplicate translated names are removed, keeping the
            // first one. For example, names Black, Red, Black become Black, Red.
            string[] colorArray = (l2.OrderBy(c => c.COLORNAME).Select(f => f.COLORNAMEDESC).Distinct()).ToArray();
            // Widths are sorted by their translated name, not by width id.
            var widthArray = l2.OrderBy(c => c.WIDTHNAMEDESC).Select(f => f.WIDTHNAMEDESC).Distinct().ToArray();

            foreach (var item in colorArray)
            {
                colors += item + ", ";
            }
            // Cuts the trailing ", ". For example, "Black, Red, " becomes "Black, Red", and an
            // empty string stays empty.
            if (colors.Length > 1)
                colors = colors.Remove(colors.Length - 2);

            foreach (var item in widthArray)
            {
                widths += item + ", ";
            }
            if (widths.Length > 1)
                widths = widths.Remove(widths.Length - 2);

            // Null when the id has no footwear rows. The out lists are then empty.
            return footwear;
        }
    }
}
