/*
 * Loads every visible row of one web product together with its text in the active language, and
 * turns the rows into the caller's views: all rows, one Footwear per color number, a
 * comma-separated list of color names and one of widths. The returned Footwear is the
 * default-color row, or else the first row. The data flows from the database join to a
 * materialized array, then through a grouping loop, and finally to an enrichment pass that adds
 * images, the brand logo and the orthotic.
 */
#pragma warning disable
namespace OrderingSystem.Services.Classes
{
    using OrderingSystem.Models;
    using OrderingSystem.Services.Interfaces;
    using System.Collections.ObjectModel;
    using System.Data.Entity;
    using System.Linq;
    public partial class ProductDataService : IProductDataService
    {
        public Footwear GetFootwear(
    string webProductID,
    out ObservableCollection<FOOTWEARPRODUCT> footwearProductsWithAll,
    out ObservableCollection<Footwear> footwearsWithColor,
    out string colors,
    out string widths)
        {
            // A null webProductID throws here, before any query runs.
            var webProductId = webProductID.ToString();
            

            // Rows whose TCSVISIBLE is null, empty or "Yes" are kept. The descending sort on
            // COLORNAME puts rows of the same color next to each other, and the grouping loop
            // below depends on that.
            var q = EntityContext.ProductServiceSystem.FOOTWEARPRODUCTs.AsNoTracking()
                .Where(f => f.WEBPRODUCTID == webProductId.ToString() && (string.IsNullOrEmpty(f.TCSVISIBLE) || f.TCSVISIBLE == "Yes"))
                .OrderByDescending(f => f.COLORNAME);

            var langs = EntityContext.ProductServiceSystem.FOOTWEARPRODUCTLANGUAGEs.Where(l => l.LANG == Model.AppSettings.ActiveLanguage);

            // GroupJoin with SelectMany and DefaultIfEmpty is a left outer join, so a product with
            // no row in the active language is still returned with fpLang null. AsEnumerable runs
            // the rest in memory, because the statement lambda cannot be translated to SQL.
            var joined = q.GroupJoin(
                        langs,
                        fp => fp.PRODUCTID,
                        fpl => fpl.FOOTWEARPRODUCTID,
                        (fp, fpl) => new
                        {
                            FootwearProd = fp,
                            fpLang = fpl
                        }).SelectMany(x => x.fpLang.DefaultIfEmpty(),
                                    (fp, fpl) => new
                                    {
                                        FootwearProd = fp.FootwearProd,
                                        fpLang = fpl
                                    })
                    .AsEnumerable()
                    .Select
                    (fp =>
                        {
                            if (fp.FootwearProd == null || fp.fpLang == null)
                            {
                                return fp.FootwearProd;
                            }

                            // For each text field, a non-empty localized value replaces the base
                            // value on the product entity itself, and an empty one keeps the base
                            // text.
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
                         }).AsQueryable();

                    

            // Materializing once stops the query from running again, and gives both output
            // collections the same entity instances.
            var temp = joined.ToArray();
            footwearProductsWithAll = new ObservableCollection<FOOTWEARPRODUCT>(temp);


            footwearsWithColor = new ObservableCollection<Footwear>();

            var footwearHasDefaultColor = false;
            Footwear currentFootwear = null;
            var lastColorNo = -1;
            foreach (var product in temp)
            {
                // Each Value access requires the nullable column to be set, and a null throws
                // InvalidOperationException.
                var footwear = new Footwear
                {
                    WebProductId = product.WEBPRODUCTID,
                    WebProductName = product.WEBPRODUCTNAME,
                    BrandName = product.WEBPRODUCTBRANDIDNAME,
                    BrandId = product.WEBPRODUCTBRANDID,
                    ColorId = product.WEBPRODUCTCOLORID,
                    ColorNo = product.COLORNAME.Value,
                    ColorName = product.COLORNAMEDESC,
                    FootwearCategoryId = product.FOOTWEARCATEGORY.Value,
                    FootwearCategory = product.FOOTWEARCATEGORYDESC,
                    Gender = product.PRODUCTGENDERDESC,
                    GenderId = product.PRODUCTGENDER.Value,
                    SizeId = product.SIZE.Value,
                    Size = product.SIZEDESC,
                    SizeTypeId = product.SIZETYPE.Value,
                    SizeType = product.SIZETYPEDESC,
                    WidthName = product.WIDTHNAMEDESC,
                    WidthId = product.WIDTHNAME.Value,
                    Features = product.FEATURES,
                    DefaultOrthoticId = string.IsNullOrEmpty(product.ORTHOTICID) ? string.Empty : product.ORTHOTICID
                };

                if (product.ORTHOTICID != null)
                {
                    // An empty but non-null ORTHOTICID still triggers a lookup.
                    footwear.DefaultOrthotic = GetOrthotic(product.ORTHOTICID);
                }

                // Resets the check and select flags on the shared instances held in
                // footwearProductsWithAll.
                product.SetCheckValue(false);
                product.SetSelectValue(false);

                // Only the first row with DEFAULTCOLOR 1 wins. Without such a row, the first row
                // is used, so at least one row is needed because currentFootwear is dereferenced
                // below.
                if (!footwearHasDefaultColor && product.DEFAULTCOLOR == 1)
                {
                    currentFootwear = footwear;
                    footwearHasDefaultColor = true;
                }

                if (currentFootwear == null)
                {
                    currentFootwear = footwear;
                }

                // A Footwear is added only when the color number changes. For example, rows with
                // colors 5, 5, 3 add the first 5 and the 3.
                if ((lastColorNo == -1) || (lastColorNo != product.COLORNAME))
                {
                    footwearsWithColor.Add(footwear);
                }

                lastColorNo = product.COLORNAME.Value;
            }

            colors = string.Empty;
            widths = string.Empty;

            // Holds the same Footwear references as footwearsWithColor, so the updates in the loop
            // below show in that collection.
            var footwearArray = footwearsWithColor.OrderBy(c => c.ColorName).ToArray();
            var widthArray = footwearProductsWithAll.OrderBy(c => c.WIDTHNAMEDESC)
                .Select(f => f.WIDTHNAMEDESC)
                .Distinct()
                .ToArray();

            // The logo comes from the brand of currentFootwear and is shared by every color entry.
            var logoQuery = EntityContext.ProductServiceSystem.FOOTWEARBRANDLOGOIMAGEs.AsNoTracking()
                .Where(logo => logo.FOOTWEARBRANDID == currentFootwear.BrandId)
                .Select(l => l.BRANDLOGOCOLORIMAGE);

            var logo = logoQuery.FirstOrDefault();

            // Replaces any per-row orthotic set earlier with the default footwear's orthotic on
            // every color entry.
            var orthotic = GetOrthotic(currentFootwear.DefaultOrthoticId);

            foreach (var footwear in footwearArray)
            {
                string ColorId = footwear.ColorId.ToString();

                // Runs one query per color and takes the first image row found for that color id.
                var image = EntityContext.ProductServiceSystem.FOOTWEARPRODUCTIMAGEs.AsNoTracking()
                                    .FirstOrDefault(o => o.WEBPRODUCTCOLORID == ColorId);

                footwear.ThumbnailImage = image?.THUMBNAILIMAGE1;
                footwear.DetailImage = image?.DETAILIMAGE;
                footwear.DefaultOrthotic = orthotic;
                footwear.LogoColorImage = logo;

                colors += footwear.ColorName + ", ";
            }

            // Trims the trailing ", ", so "Red, Blue, " becomes "Red, Blue", and an empty string
            // is left as it is.
            if (colors.Length > 1)
            {
                colors = colors.Remove(colors.Length - 2);
            }

            // Widths are distinct localized names taken from all rows, sorted ascending.
            widths = string.Join(", ", widthArray);

            return currentFootwear;
        }

}
}
#pragma warning restore
