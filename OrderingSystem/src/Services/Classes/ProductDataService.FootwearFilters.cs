/*
 * Builds the footwear product list and a brand filter tree from one query. Products that match the
 * caller's predicate and whose QTYSTATUS is not "Red" are left-joined to their rows in the active
 * language. In memory, any non-empty localized text replaces the product's own text. The merged
 * sequence is then read three ways: distinct rows drive the brand filters, a distinct web-product
 * count becomes the filters' quantity, and the visible products sorted by brand are returned. The
 * filter tree goes back through the out parameter, so callers get both from one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Data.Entity;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using TeltaTec.Resources;
using Model;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        public IEnumerable<FOOTWEARPRODUCT> GetFootwearFilters(
            System.Linq.Expressions.Expression<Func<FOOTWEARPRODUCT, bool>> predicate,
            out ObservableCollection<ProductFilter> filters)
        {
            // Assigned first, so the out collection is never null; it stays empty when no visible
            // product exists, because the tree is built only when rows remain.
            filters = new ObservableCollection<ProductFilter>();

            // The query is no-tracking and runs only when enumerated.
            IQueryable<FOOTWEARPRODUCT> queryableProducts = EntityContext
                .ProductServiceSystem.FOOTWEARPRODUCTs
                .Where(predicate)
                .AsNoTracking()
                .Where(predicate)
                .Where(d => d.QTYSTATUS != "Red");

            IQueryable<FOOTWEARPRODUCTLANGUAGE> products =
                EntityContext.ProductServiceSystem.FOOTWEARPRODUCTLANGUAGEs
                .Where(l => l.LANG == AppSettings.ActiveLanguage);

            // GroupJoin followed by SelectMany over DefaultIfEmpty is a left outer join, so a
            // product with no row in the active language still comes through with fpLang null.
            // AsEnumerable ends the database part, so the merge runs in memory. AsQueryable only
            // wraps that in-memory sequence, so each later enumeration runs the database query and
            // the merge again.
            var queryableProductsResult = queryableProducts
                .GroupJoin(
                products,
                fp => fp.PRODUCTID,
                fpl => fpl.FOOTWEARPRODUCTID,
                (fp, fpl) => new { FootwearProd = fp, fpLang = fpl })
                .SelectMany(
                x => x.fpLang.DefaultIfEmpty(),
                (fp, fpl) => new { FootwearProd = fp.FootwearProd, fpLang = fpl }
                )
                .AsEnumerable()
                .Select(fp =>

                {
                    // A product with no translation is returned unchanged.
                    if (fp.FootwearProd == null || fp.fpLang == null)
                    {
                        return fp.FootwearProd;
                    }
                    // Each field takes the localized value only when it is non-empty. For example,
                    // a translation with COLORNAMEDESC "" keeps the product's own colour
                    // description. The entity itself is changed, so the returned products carry
                    // the merged text.
                    fp.FootwearProd.PRODUCTMODELIDNAME = !string.IsNullOrEmpty(fp.fpLang.PRODUCTMODELIDNAME) ? fp.fpLang.PRODUCTMODELIDNAME : fp.FootwearProd.PRODUCTMODELIDNAME;
                    fp.FootwearProd.WEBPRODUCTBRANDIDNAME = !string.IsNullOrEmpty(fp.fpLang.WEBPRODUCTBRANDIDNAME) ? fp.fpLang.WEBPRODUCTBRANDIDNAME : fp.FootwearProd.WEBPRODUCTBRANDIDNAME;
                    fp.FootwearProd.COLORNAMEDESC = !string.IsNullOrEmpty(fp.fpLang.COLORNAMEDESC) ? fp.fpLang.COLORNAMEDESC : fp.FootwearProd.COLORNAMEDESC;
                    fp.FootwearProd.PRODUCTGENDERDESC = !string.IsNullOrEmpty(fp.fpLang.PRODUCTGENDERDESC) ? fp.fpLang.PRODUCTGENDERDESC : fp.FootwearProd.PRODUCTGENDERDESC;
                    fp.FootwearProd.SIZEDESC = !string.IsNullOrEmpty(fp.fpLang.SIZEDESC) ? fp.fpLang.SIZEDESC : fp.FootwearProd.SIZEDESC;
                    fp.FootwearProd.WIDTHNAMEDESC = !string.IsNullOrEmpty(fp.fpLang.WIDTHNAMEDESC) ? fp.fpLang.WIDTHNAMEDESC : fp.FootwearProd.WIDTHNAMEDESC;
                    fp.FootwearProd.FOOTWEARCATEGORYDESC = !string.IsNullOrEmpty(fp.fpLang.FOOTWEARCATEGORYDESC) ? fp.fpLang.FOOTWEARCATEGORYDESC : fp.FootwearProd.FOOTWEARCATEGORYDESC;
                    fp.FootwearProd.CRSCOLORDESC = !string.IsNullOrEmpty(fp.fpLang.CRSCOLORDESC) ? fp.fpLang.CRSCOLORDESC : fp.FootwearProd.CRSCOLORDESC;
                    fp.FootwearProd.FEATURES = !string.IsNullOrEmpty(fp.fpLang.FEATURES) ? fp.fpLang.FEATURES : fp.FootwearProd.FEATURES;
                    return fp.FootwearProd;
                })
                .AsQueryable();

            // Yields one row per distinct combination of these fields, so different sizes or
            // widths of one product give separate rows, while exact duplicates collapse. The rows
            // are sorted by brand name and then model name and materialized. Rows with TCSVISIBLE
            // "No" are then dropped; any other value, null included, is kept.
            var queryableProductsGroupTable = queryableProductsResult
                .GroupBy(p => new
                {
                    p.WEBPRODUCTID,
                    p.PRODUCTMODELIDNAME,
                    p.WEBPRODUCTBRANDIDNAME,
                    p.WEBPRODUCTBRANDID,
                    p.COLORNAME,
                    p.DEFAULTCOLOR,
                    p.WEBPRODUCTCOLORID,
                    p.PRODUCTGENDER,
                    p.PRODUCTGENDERDESC,
                    p.SHOESIZEID,
                    p.USSIZE,
                    p.EURSIZE,
                    p.SIZEDESC,
                    p.WIDTHNAME,
                    p.WIDTHNAMEDESC,
                    p.FOOTWEARCATEGORY,
                    p.FOOTWEARCATEGORYDESC,
                    p.COLORNAMEDESC,
                    p.TCSVISIBLE
                })
                .Select(
                g => g.Key
                )
                .OrderBy(p => p.WEBPRODUCTBRANDIDNAME)
                .ThenBy(p => p.PRODUCTMODELIDNAME)
                .ToArray()
                .Where(p => p.TCSVISIBLE != "No")
                .ToList();

            // Counts distinct visible web products, not rows. For example, two products with three
            // sizes each give 2.
            int productQuantity = queryableProductsResult
                .GroupBy(p => new
                {
                    p.WEBPRODUCTID,
                    p.WEBPRODUCTBRANDIDNAME,
                    p.TCSVISIBLE
                })
                .Select(g => g.Key)
                .OrderBy(p => p.WEBPRODUCTBRANDIDNAME)
                .ToArray()
                .Where(p => p.TCSVISIBLE != "No")
                .ToList()
                .Count();

            // Returned lazily, so the caller's enumeration runs the query and the merge once more.
            var result = queryableProductsResult.Where(p => p.TCSVISIBLE != "No").OrderBy(p => p.WEBPRODUCTBRANDIDNAME);

            // With no visible rows, no filter is added.
            if (queryableProductsGroupTable.Any())
            {
                int indexFootwear = 0;
                Footwear previousFootwear = null;
                bool writedDefault = false;

                // Root footwear filter with Id "2". Brand filters sit under its child "20", and
                // their Ids are built from that child's Id.
                ProductFilter retailFootwearFilter = new ProductFilter(2, "2", Strings.OBDAVIO_ProductDataService_Footwear);
                filters.Add(retailFootwearFilter);
                retailFootwearFilter.Children = new ObservableCollection<ProductFilter>();


                var brandsFilter =
                    new ProductFilter(2, "20", Strings.OBDAVIO_ProductDataService_Brands, parent: retailFootwearFilter);
                retailFootwearFilter.Children.Add(brandsFilter);
                brandsFilter.Children = new ObservableCollection<ProductFilter>();

                // Rows arrive in brand-then-model order. previousFootwear holds only the web
                // product id of the row before, so brand handling runs once per run of consecutive
                // rows with the same id.
                foreach (var p in queryableProductsGroupTable)
                {
                    var currentFootwear = new Footwear
                    {
                        WebProductId = p.WEBPRODUCTID,
                    };

                    if (previousFootwear != null && previousFootwear.WebProductId != p.WEBPRODUCTID)
                    {
                        if (!writedDefault)
                        {
                            indexFootwear++;
                        }

                        writedDefault = false;
                    }


                    if (!writedDefault && p.DEFAULTCOLOR == 1)
                    {
                        indexFootwear++;
                        writedDefault = true;
                    }


                    // WEBPRODUCTID is compared as a string against the previous row's id.
                    if (previousFootwear == null || p.WEBPRODUCTID != previousFootwear.WebProductId.ToString())
                    {


                        // The "20" child found here is brandsFilter itself. The brand is matched
                        // by its Value against the row's brand id.
                        var brand = retailFootwearFilter.Children.First(f => f.Id == "20").Children
                            .FirstOrDefault(f => f.Value == p.WEBPRODUCTBRANDID);


                        if (brand == null)
                        {
                            // A new brand gets Id "20_" plus the brand id and binds to the
                            // WebProductBrandId property. Its type comes from GetType on the brand
                            // id, so a null brand id throws here.
                            var brandF = new ProductFilter(2, brandsFilter.Id + "_" + p.WEBPRODUCTBRANDID,
                                p.WEBPRODUCTBRANDIDNAME, p.WEBPRODUCTBRANDID.GetType(), "WebProductBrandId",
                                brandsFilter, p.WEBPRODUCTBRANDID);
                            brandsFilter.Children.Add(brandF);

                            // Guid.Parse throws FormatException if WEBPRODUCTID is not a GUID
                            // string.
                            brandF.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                        }
                        else
                        {
                            brand.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                        }
                    }

                    previousFootwear = currentFootwear;
                }

                if (!writedDefault)
                {
                    indexFootwear++;
                }

                // Both the root and the brands node show the distinct web-product count.
                retailFootwearFilter.ProductQuantity = productQuantity;
                brandsFilter.ProductQuantity = productQuantity;
            }

            // Contains only visible products, ordered by brand name.
            return result;
        }
    }
}
