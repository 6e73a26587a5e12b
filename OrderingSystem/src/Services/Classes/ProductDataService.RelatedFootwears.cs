/*
 * Picks up to a given number of other footwear products that share the given item's gender and
 * footwear category. A query keeps visible products and left-joins the active-language text rows.
 * It then reduces them to distinct product and color keys sorted by product name, and left-joins
 * those keys to image rows for thumbnails. A single pass keeps one entry per product, preferring
 * the row whose default color number is 1.
 */
using System.Collections.ObjectModel;
using System.Linq;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        public ObservableCollection<Footwear> GetRelatedFootwears(Footwear footwear, int numbers)
        {
            // A null item yields null, not an empty collection.
            if(footwear == null)
            {
                return null;
            }

            // The given product itself is excluded by WebProductId. Products without a row in the
            // active language still appear, because the language join is a left join. The later
            // GroupBy keeps only id, name, default color and color id, so several rows of one
            // color collapse into one key.
            var AllProducts = EntityContext.ProductServiceSystem.FOOTWEARPRODUCTs.AsNoTracking()
                     .Where(f => f.PRODUCTGENDER == footwear.GenderId
                     && f.FOOTWEARCATEGORY == footwear.FootwearCategoryId
                     && f.TCSVISIBLE == "Yes"
                     && f.WEBPRODUCTID != footwear.WebProductId)
                     .GroupJoin(
                      EntityContext.ProductServiceSystem.FOOTWEARPRODUCTLANGUAGEs.Where(l => l.LANG == Model.AppSettings.ActiveLanguage),
                      fp => fp.PRODUCTID,
                      fpl => fpl.FOOTWEARPRODUCTID,
                      (fp, fpl) => new { FootwearProd = fp, fpLang = fpl })
                      .SelectMany(
                      fpl => fpl.fpLang.DefaultIfEmpty(),
                      (fp, fpl) => new { FootwearProd = fp.FootwearProd, fpLang = fpl })
                      .AsEnumerable()
                     .Select(fp =>
                     {
                         // A localized value replaces the base value only when it is non-empty;
                         // when there is no language row (null fpLang), the base value stays.
                         fp.FootwearProd.PRODUCTMODELIDNAME = !string.IsNullOrEmpty(fp.fpLang?.PRODUCTMODELIDNAME) ? fp.fpLang.PRODUCTMODELIDNAME : fp.FootwearProd.PRODUCTMODELIDNAME;
                         fp.FootwearProd.WEBPRODUCTBRANDIDNAME = !string.IsNullOrEmpty(fp.fpLang?.WEBPRODUCTBRANDIDNAME) ? fp.fpLang.WEBPRODUCTBRANDIDNAME : fp.FootwearProd.WEBPRODUCTBRANDIDNAME;
                         fp.FootwearProd.COLORNAMEDESC = !string.IsNullOrEmpty(fp.fpLang?.COLORNAMEDESC) ? fp.fpLang.COLORNAMEDESC : fp.FootwearProd.COLORNAMEDESC;
                         fp.FootwearProd.PRODUCTGENDERDESC = !string.IsNullOrEmpty(fp.fpLang?.PRODUCTGENDERDESC) ? fp.fpLang.PRODUCTGENDERDESC : fp.FootwearProd.PRODUCTGENDERDESC;
                         fp.FootwearProd.SIZEDESC = !string.IsNullOrEmpty(fp.fpLang?.SIZEDESC) ? fp.fpLang.SIZEDESC : fp.FootwearProd.SIZEDESC;
                         fp.FootwearProd.WIDTHNAMEDESC = !string.IsNullOrEmpty(fp.fpLang?.WIDTHNAMEDESC) ? fp.fpLang.WIDTHNAMEDESC : fp.FootwearProd.WIDTHNAMEDESC;
                         fp.FootwearProd.FOOTWEARCATEGORYDESC = !string.IsNullOrEmpty(fp.fpLang?.FOOTWEARCATEGORYDESC) ? fp.fpLang.FOOTWEARCATEGORYDESC : fp.FootwearProd.FOOTWEARCATEGORYDESC;
                         fp.FootwearProd.CRSCOLORDESC = !string.IsNullOrEmpty(fp.fpLang?.CRSCOLORDESC) ? fp.fpLang.CRSCOLORDESC : fp.FootwearProd.CRSCOLORDESC;
                         fp.FootwearProd.FEATURES = !string.IsNullOrEmpty(fp.fpLang?.FEATURES) ? fp.fpLang.FEATURES : fp.FootwearProd.FEATURES;
                         return fp.FootwearProd;
                     })
                     .AsQueryable()
                     .GroupBy(f => new { f.WEBPRODUCTID, f.WEBPRODUCTNAME, f.DEFAULTCOLOR, f.WEBPRODUCTCOLORID })
                      .Select(f => f.Key)
                      .OrderBy(f => f.WEBPRODUCTNAME);



            // A color with no image rows still yields one Footwear with a null thumbnail. A color
            // with several image rows yields one per image.
            var Footwears = AllProducts
                            .GroupJoin(
                            EntityContext.ProductServiceSystem.FOOTWEARPRODUCTIMAGEs.AsNoTracking(),
                            p => p.WEBPRODUCTCOLORID,
                            q => q.WEBPRODUCTCOLORID,
                            (p, g) => new { p, g })
                            .SelectMany(
                            h => h.g.DefaultIfEmpty(),
                            (h, j) => new Footwear
                            {
                                WebProductId = h.p.WEBPRODUCTID,
                                WebProductName = h.p.WEBPRODUCTNAME,
                                DefaultColorNo = (int)h.p.DEFAULTCOLOR,
                                ThumbnailImage = j == null ? null : j.THUMBNAILIMAGE1
                            });

            var footwearsList = new ObservableCollection<Footwear>();
            // preItem holds the last row seen. continueFlag records whether the current product
            // was already added.
            Footwear preItem = null;
            var continueFlag = false;
            int count = 0;
            foreach (var item in Footwears.ToArray())
            {
                // When the product changes and it had no default-color row, its last row is added.
                // The flag is then cleared for the new product.
                if (preItem != null && preItem.WebProductId != item.WebProductId)
                {
                    if (!continueFlag)
                    {
                        footwearsList.Add(preItem);
                        count++;
                        // The loop only stops on equality, so a numbers value of zero or less
                        // never stops it and every product is returned.
                        if (count == numbers)
                        {
                            continueFlag = true;
                            break;
                        }
                    }

                    continueFlag = false;
                }
                // The first row with default color 1 represents its product. The set flag skips
                // the later rows of that product. Example: rows A(2), A(3), B(1) with numbers 5
                // give A(3), then B(1).
                if (!continueFlag && item.DefaultColorNo == 1)
                {
                    footwearsList.Add(item);
                    count++;
                    continueFlag = true;
                    if (count == numbers)
                    {
                        break;
                    }
                }
                preItem = item;
            }
            // Adds the final product if it had no default-color row. After either break the flag
            // is true, so nothing is added past the limit.
            if (!continueFlag && preItem != null)
            {
                footwearsList.Add(preItem);
                count++;
            }

            return footwearsList;
        }
    }
}
