/*
 * Builds one product list and its filter trees for four kinds: orthotic, footwear, Torsalia and
 * other. Each section runs only when its predicate's body is not the constant False. A section
 * reads product rows, overlays non-empty texts from the active language, and reduces the rows to
 * distinct key combinations; for the first three kinds it also pairs them with image rows. It then
 * adds items to the shared list, adds a root with a Filter child to filters, and adds one
 * GenericFilter to displayFilters for each new type, gender or category description. Footwear also
 * fills narrowFilters with five facet groups.
 */
using Facade;
using Model;
using OrderingSystem.Globals;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using TeltaTec.Extensions;
using System.Collections.ObjectModel;
using TeltaTec.Resources;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        /// <summary>
        /// A predicate written as x =&gt; false has a body whose ToString() is "False", so that
        /// kind is skipped without any query. Any other predicate, even one that matches no rows,
        /// runs its section.
        /// </summary>
        public ObservableCollection<Product> GetProducts(Expression<Func<ORTHOTICPRODUCT, bool>> predicate1, Expression<Func<FOOTWEARPRODUCT, bool>> predicate2, Expression<Func<TORSALIAPRODUCT, bool>> predicate3, Expression<Func<OTHERPRODUCT, bool>> predicate4, out ObservableCollection<ProductFilter> filters, out ObservableCollection<ProductFilter> narrowFilters, out ObservableCollection<GenericFilter> displayFilters)
        {
            // Runs before any query, since every section below reads its tables through
            // EntityContext.ProductServiceSystem.
            EntityContext.CreateProductServiceSystemContext();
            var products = new List<Product>();
            // The out collections are created up front, so a caller gets empty collections, not
            // null, for any kind that is skipped or has no rows.
            filters = new ObservableCollection<ProductFilter>();
            narrowFilters = new ObservableCollection<ProductFilter>();
            displayFilters = new ObservableCollection<GenericFilter>();

            //Orthotic
            //Filter is already empty if the grid itself has an empty query
            if (predicate1.Body.ToString() != "False")
            {
                // Left-joins each orthotic row to its active-language row on the pair of product
                // id and thickness type; DefaultIfEmpty keeps products with no translation, with
                // opLang null. After AsEnumerable, the overlay and both Where calls run in memory.
                // The visibility test and predicate1 are therefore checked after the localized
                // names are written in, so predicate1 sees the translated WEBPRODUCTNAME and
                // ORTHOTICTYPEDESC.
                var selectedOrthoticProducts =
                    EntityContext.ProductServiceSystem.ORTHOTICPRODUCTs
                        .AsNoTracking()
                        .GroupJoin(
                            EntityContext.ProductServiceSystem.ORTHOTICPRODUCTLANGUAGEs
                                .Where(l => l.LANG == AppSettings.ActiveLanguage),
                            op => new { ProductId = op.PRODUCTID, ThicknessType = op.THICKNESSTYPE.Value },
                            opl => new { ProductId = opl.PRODUCTID, ThicknessType = opl.THICKNESSTYPE.Value },
                            (op, opl) => new { OrthoticProd = op, opLang = opl })
                        .SelectMany(l => l.opLang.DefaultIfEmpty(), (op, opl) => new { OrthoticProd = op.OrthoticProd, opLang = opl })
                        .AsEnumerable()
                        .Select(op =>
                        {
                            // Rows without a translation are returned unchanged. A translated
                            // value replaces the stored one only when it is non-empty, so a blank
                            // translation keeps the base text. Because the query uses
                            // AsNoTracking, these writes change only the loaded objects and are
                            // not tracked by the context.
                            if (op.OrthoticProd != null && op.opLang != null)
                            {
                                op.OrthoticProd.WEBPRODUCTNAME = !string.IsNullOrEmpty(op.opLang?.WEBPRODUCTNAME) ? op.opLang.WEBPRODUCTNAME : op.OrthoticProd.WEBPRODUCTNAME;
                                op.OrthoticProd.ORTHOTICTYPEDESC = !string.IsNullOrEmpty(op.opLang?.ORTHOTICTYPEDESC) ? op.opLang.ORTHOTICTYPEDESC : op.OrthoticProd.ORTHOTICTYPEDESC;

                                op.OrthoticProd.ORTHOTICTYPEDESC = op.OrthoticProd.ORTHOTICTYPEDESC;
                            }
                            return op.OrthoticProd;
                        }).AsQueryable().Where(o => o.TCSVISIBLE == "Yes").Where(predicate1);

                // Reduces the rows to distinct combinations of web product id, name, type, type
                // description and display order, so rows that differ only in other columns
                // collapse into one. The join with ORTHOTICPRODUCTIMAGEs is an inner join of web
                // product id against image id: a group with no image row is dropped, and a group
                // with two image rows yields two entries. The final order is by type, then display
                // order, then name.
                var ProductList = (from p in selectedOrthoticProducts
                                   group p by new { p.WEBPRODUCTID, p.WEBPRODUCTNAME, p.ORTHOTICTYPE, p.ORTHOTICTYPEDESC, p.DISPLAYORDER } into g
                                   select g.Key)
                                   .OrderBy(p => p.DISPLAYORDER)
                                   .ToList()
                                   .GroupJoin(EntityContext.ProductServiceSystem.ORTHOTICPRODUCTIMAGEs,
                                   p => p.WEBPRODUCTID, q => q.ORTHOTICIMAGEID,
                                   (p, g) => new { p, g })
                                   .SelectMany(a => a.g, (a, j) => new { a, j })
                                   .OrderBy(a => a.a.p.ORTHOTICTYPE)
                                    .ThenBy(a => a.a.p.DISPLAYORDER)
                                   .ThenBy(a => a.a.p.WEBPRODUCTNAME)
                                   .Select(a => new
                                   {
                                       a.a.p.WEBPRODUCTID,
                                       a.a.p.WEBPRODUCTNAME,
                                       a.a.p.ORTHOTICTYPEDESC,
                                       a.a.p.ORTHOTICTYPE,
                                       a.a.p.DISPLAYORDER,
                                       a.j.THUMBNAILIMAGE
                                   }).ToList();

                // An empty result adds no orthotic items and no orthotic filters.
                var productGroups = ProductList.ToList();
                if (productGroups.Count() > 0)
                {
                    // Filter ids nest by prefix: the kind's root is "1", its Filter node is "10",
                    // and each type node is "10_" plus the type id, for example "10_3" for type 3.
                    var rootFilter = new ProductFilter(ProductTypeFunction.Orthotic, "1", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Orthotic);
                    filters.Add(rootFilter);

                    var filter = new ProductFilter(ProductTypeFunction.Orthotic, "10", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Filter, parent: rootFilter);
                    rootFilter.Children = new ObservableCollection<ProductFilter>();
                    rootFilter.Children.Add(filter);
                    filter.Children = new ObservableCollection<ProductFilter>();

                    // total counts every item added, so the root and Filter nodes end with the
                    // orthotic item count.
                    int total = 0;

                    foreach (var p in productGroups)
                    {
                        // ORTHOTICTYPE and DISPLAYORDER are read with .Value, so a row where
                        // either is null throws InvalidOperationException out of the call.
                        // FilterId reuses the type id, which matches the GenericFilter built for
                        // that type.
                        OrthoticItem product = new OrthoticItem
                        {
                            WebProductId = p.WEBPRODUCTID,
                            WebProductName = p.WEBPRODUCTNAME,
                            OrthoticTypeId = p.ORTHOTICTYPE.Value,
                            DisplayOrder = p.DISPLAYORDER.Value,
                            ThumbnailImage = p.THUMBNAILIMAGE,
                            ProductNameForSearch = p.WEBPRODUCTNAME.ToLower(),
                            FilterId = p.ORTHOTICTYPE.Value
                        };
                        products.Add(product);
                        total++;

                        // Type nodes are found by description text, not by id. Two type ids
                        // sharing one description share one node, which keeps the id and value of
                        // the first type met.
                        var typeFilter = filter.Children.FirstOrDefault(f => f.Name == p.ORTHOTICTYPEDESC);

                        if (typeFilter is null)
                        {
                            // A new type node starts at quantity 1 for the current item, and its
                            // description is added once to displayFilters; later items with the
                            // same description only raise the count. For example, three items of
                            // one type give one node with quantity 3 and one display filter.
                            var newTypeFilter = new ProductFilter(ProductTypeFunction.Orthotic, $"{filter.Id}_{product.OrthoticTypeId}", p.ORTHOTICTYPEDESC, p.ORTHOTICTYPE.GetType(), "OrthoticType", filter, p.ORTHOTICTYPE);
                            filter.Children.Add(newTypeFilter);
                            newTypeFilter.ProductQuantity = 1;
                            var genericFilter = new GenericFilter(product.FilterId, p.ORTHOTICTYPEDESC);
                            displayFilters.Add(genericFilter);
                        }
                        else
                        {
                            typeFilter.ProductQuantity += 1;
                        }
                    }

                    // Both levels show the same count because every orthotic item sits under the
                    // one Filter node.
                    rootFilter.ProductQuantity = total;
                    filter.ProductQuantity = total;
                }
            }

            //Footwear
            if (predicate2.Body.ToString() != "False")
            {
                // Here predicate2 is applied in the database before the language join, so it sees
                // the stored, untranslated names. The join matches product id against
                // FOOTWEARPRODUCTLANGUAGEID, and DefaultIfEmpty keeps rows with no match. For
                // those rows fpLang is null, so every overlay below keeps the base value.
                var selectedFootwearProducts =
                    EntityContext.ProductServiceSystem.FOOTWEARPRODUCTs.AsNoTracking()
                        .Where(predicate2)
                        .GroupJoin(
                            EntityContext.ProductServiceSystem.FOOTWEARPRODUCTLANGUAGEs
                                .Where(l => l.LANG == AppSettings.ActiveLanguage),
                             fp => fp.PRODUCTID, fpl => fpl.FOOTWEARPRODUCTLANGUAGEID,
                            (fp, fpl) => new { FootwearProd = fp, fpLang = fpl }
                        )
                        .SelectMany(l => l.fpLang.DefaultIfEmpty(), (fp, fpl) => new { FootwearProd = fp.FootwearProd, fpLang = fpl })
                        .AsEnumerable()
                        .Select(fp =>
                        {
                            // Each field takes the translation only when it is non-empty.
                            // FootwearProd always comes from the outer side of the join, so it is
                            // set for every row.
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
                        .AsQueryable();

                // Produces one row per distinct combination of product, colour, gender, size,
                // width and category, so a web product arrives as many rows. The in-memory join to
                // FOOTWEARPRODUCTIMAGEs on colour id drops rows whose colour id has no image row.
                // Sorting by brand name, model name and then the parsed Guid makes rows of one web
                // product id with equal brand and model names adjacent, which the run logic below
                // relies on. WEBPRODUCTID must parse as a Guid, or FormatException ends the call.
                var ProductList = selectedFootwearProducts
                                .GroupBy(p => new { p.WEBPRODUCTID, p.PRODUCTMODELIDNAME, p.WEBPRODUCTBRANDIDNAME, p.WEBPRODUCTBRANDID, p.COLORNAME, p.DEFAULTCOLOR, p.WEBPRODUCTCOLORID, p.PRODUCTGENDER, p.PRODUCTGENDERDESC, p.SHOESIZEID, p.USSIZE, p.EURSIZE, p.SIZEDESC, p.WIDTHNAME, p.WIDTHNAMEDESC, p.FOOTWEARCATEGORY, p.FOOTWEARCATEGORYDESC, p.COLORNAMEDESC })
                                .Select(g => g.Key)
                                .OrderBy(p => p.PRODUCTMODELIDNAME)
                                .ToList()
                                 .GroupJoin(EntityContext.ProductServiceSystem.FOOTWEARPRODUCTIMAGEs,
                                 p => p.WEBPRODUCTCOLORID, q => q.WEBPRODUCTCOLORID,
                                 (p, g) => new { p, g })
                                .SelectMany(a => a.g, (a, j) => new { a, j })
                                .OrderBy(a => a.a.p.WEBPRODUCTBRANDIDNAME)
                                .ThenBy(a => a.a.p.PRODUCTMODELIDNAME)
                                .ThenBy(a => Guid.Parse(a.a.p.WEBPRODUCTID))
                                .ThenBy(a => a.a.p.COLORNAME)
                                .Select(a => new
                                {
                                    a.a.p.WEBPRODUCTID,
                                    a.a.p.PRODUCTMODELIDNAME,
                                    a.a.p.WEBPRODUCTBRANDIDNAME,
                                    a.a.p.WEBPRODUCTBRANDID,
                                    a.a.p.COLORNAME,
                                    a.a.p.DEFAULTCOLOR,
                                    a.a.p.PRODUCTGENDER,
                                    a.a.p.PRODUCTGENDERDESC,
                                    a.a.p.SHOESIZEID,
                                    a.a.p.USSIZE,
                                    a.a.p.EURSIZE,
                                    a.a.p.SIZEDESC,
                                    a.a.p.WIDTHNAME,
                                    a.a.p.WIDTHNAMEDESC,
                                    a.a.p.FOOTWEARCATEGORY,
                                    a.a.p.FOOTWEARCATEGORYDESC,
                                    a.a.p.COLORNAMEDESC,
                                    a.j.THUMBNAILIMAGE1
                                }).ToList();

                // Run state: lastFootwear is the item built from the previous row, and
                // footwearInAdded records whether the current run of one web product id already
                // has an item in the list. Each run yields one item: its first row with
                // DEFAULTCOLOR 1, or its last row if none has it.
                Footwear lastFootwear = null;
                bool footwearInAdded = false;

                // total counts items added, one per run, not rows.
                int total = 0;

                var productGroups = ProductList.ToList();
                if (productGroups.Count() > 0)
                {
                    // Two roots share id "2". rootFilter, in filters, holds only the brand list
                    // under "20". rootFilter2, in narrowFilters, holds the facet groups "21"
                    // gender, "22" type, "23" width, "24" size and "25" colour. The row loop finds
                    // each group again by these ids with First, so they must exist before it
                    // starts.
                    var rootFilter = new ProductFilter(ProductTypeFunction.Footwear, "2", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Footwear);
                    var rootFilter2 = new ProductFilter(ProductTypeFunction.Footwear, "2", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Footwear);
                    filters.Add(rootFilter);

                    rootFilter.Children = new ObservableCollection<ProductFilter>();

                    narrowFilters.Add(rootFilter2);
                    rootFilter2.Children = new ObservableCollection<ProductFilter>();


                    var filter = new ProductFilter(ProductTypeFunction.Footwear, "20", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Filter, parent: rootFilter);
                    rootFilter.Children.Add(filter);
                    filter.Children = new ObservableCollection<ProductFilter>();

                    // facetGender is reused for all five groups; after this block each group is
                    // reachable only through rootFilter2.Children.
                    var facetGender = new ProductFilter(ProductTypeFunction.Footwear, "21", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Genders, parent: rootFilter2);
                    rootFilter2.Children.Add(facetGender);
                    facetGender.Children = new ObservableCollection<ProductFilter>();

                    facetGender = new ProductFilter(ProductTypeFunction.Footwear, "22", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Types, parent: rootFilter2);
                    rootFilter2.Children.Add(facetGender);
                    facetGender.Children = new ObservableCollection<ProductFilter>();

                    facetGender = new ProductFilter(ProductTypeFunction.Footwear, "23", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Widths, parent: rootFilter2);
                    rootFilter2.Children.Add(facetGender);
                    facetGender.Children = new ObservableCollection<ProductFilter>();

                    facetGender = new ProductFilter(ProductTypeFunction.Footwear, "24", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_SizesUsEuro, parent: rootFilter2);
                    rootFilter2.Children.Add(facetGender);
                    facetGender.Children = new ObservableCollection<ProductFilter>();

                    facetGender = new ProductFilter(ProductTypeFunction.Footwear, "25", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Colors, parent: rootFilter2);
                    rootFilter2.Children.Add(facetGender);
                    facetGender.Children = new ObservableCollection<ProductFilter>();

                    foreach (var p in productGroups)
                    {
                        // Every row builds an item, but only the ones chosen by the run logic
                        // below reach the list.
                        Footwear product = new Footwear()
                        {
                            WebProductId = p.WEBPRODUCTID,
                            WebProductName = p.PRODUCTMODELIDNAME,
                            BrandId = p.WEBPRODUCTBRANDID,
                            BrandName = p.WEBPRODUCTBRANDIDNAME,
                            ThumbnailImage = p.THUMBNAILIMAGE1
                        };

                        product.ProductNameForSearch = product.WebProductName.ToLower();
                        // FOOTWEARCATEGORY is read with .Value, so a null category throws. The
                        // category id matches the GenericFilter added for that category.
                        product.FilterId = p.FOOTWEARCATEGORY.Value;

                        // Trace for rows A red (DEFAULTCOLOR 0), A blue (1) and B black (0). A red
                        // adds nothing. A blue is added and sets the flag. At B black the id
                        // changes; the flag is set, so nothing more is added for A, and the flag
                        // resets. B black is not default, so after the loop the flag is clear and
                        // B black is added. The list gets A blue and B black, total 2.
                        if (lastFootwear != null && lastFootwear.WebProductId != product.WebProductId)
                        {
                            if (!footwearInAdded)
                            {
                                products.Add(lastFootwear);
                                total++;
                            }

                            footwearInAdded = false;
                        }

                        // Only the first default-colour row of a run is kept; later default rows
                        // of the same product are skipped by the flag.
                        if (!footwearInAdded)
                        {
                            if (p.DEFAULTCOLOR == 1)
                            {
                                products.Add(product);
                                total++;
                                footwearInAdded = true;
                            }
                        }

                        // Facet Brand

                        if (lastFootwear is null || p.WEBPRODUCTID != lastFootwear.WebProductId)
                        {
                            // Brand, gender and type are recorded only on the first row of each
                            // run, using that row's values. Each node marks the product's parsed
                            // Guid in WebProductIds, so repeat marks for one product set the same
                            // key. rootFilter.Children.First(...) returns the same node held in
                            // filter.
                            ProductFilter myfilter = rootFilter.Children.First(f => f.Id == "20").Children.FirstOrDefault(f => f.Name == product.BrandName);
                            if (myfilter is null)
                            {
                                // A new brand node's id is "20_" plus the brand id; its name and
                                // value come from this row's brand columns.
                                var newFilter = new ProductFilter(productKind: ProductTypeFunction.Footwear, id: $"{filter.Id}_{product.BrandId}", name: p.WEBPRODUCTBRANDIDNAME, fieldType: p.WEBPRODUCTBRANDID.GetType(), fieldName: "WebProductBrandId", parent: filter, value: p.WEBPRODUCTBRANDID);
                                filter.Children.Add(newFilter);
                                newFilter.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                            }
                            else
                            {
                                myfilter.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                            }

                            //Facet Gender

                            ProductFilter facetFilter = rootFilter2.Children.First(f => f.Id == "21");
                            // Gender nodes match on the gender description. A new node's id is
                            // "21_G" followed by the gender value, for example "21_G1" for gender
                            // 1.
                            myfilter = facetFilter.Children.FirstOrDefault(f => f.Name == p.PRODUCTGENDERDESC);
                            if (myfilter is null)
                            {
                                ProductFilter newFilter = new ProductFilter(2, $"{facetFilter.Id}_G{ p.PRODUCTGENDER}", p.PRODUCTGENDERDESC, p.PRODUCTGENDER.GetType(), "ProductGender", facetFilter, p.PRODUCTGENDER);
                                facetFilter.Children.Add(newFilter);
                                newFilter.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                            }
                            else
                            {
                                myfilter.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                            }

                            //Facet Type

                            facetFilter = rootFilter2.Children.First(f => f.Id == "22");
                            // Type nodes match on the category description. A GenericFilter for
                            // the category is added to displayFilters only when a new node is
                            // created, so each distinct description appears there once.
                            myfilter = facetFilter.Children.FirstOrDefault(f => f.Name == p.FOOTWEARCATEGORYDESC);
                            if (myfilter is null)
                            {
                                var newFilter = new ProductFilter(2, $"{facetFilter.Id}_F{p.FOOTWEARCATEGORY}", p.FOOTWEARCATEGORYDESC, p.FOOTWEARCATEGORY.GetType(), "FootwearCategory", facetFilter, p.FOOTWEARCATEGORY);
                                facetFilter.Children.Add(newFilter);
                                newFilter.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                                var genericFilter = new GenericFilter(product.FilterId, p.FOOTWEARCATEGORYDESC);
                                displayFilters.Add(genericFilter);
                            }
                            else
                            {
                                myfilter.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                            }
                        }

                        //Facet Width

                        ProductFilter facetFilter1 = rootFilter2.Children.First(f => f.Id == "23");
                        // Width, size and colour are recorded for every row, outside the first-row
                        // test, because one web product has many of each. A product sold in widths
                        // N and W is marked in both width nodes.
                        ProductFilter myfilter1 = facetFilter1.Children.FirstOrDefault(f => f.Name == p.WIDTHNAMEDESC);
                        if (myfilter1 is null)
                        {
                            ProductFilter newFilter1 = new ProductFilter(2, $"{facetFilter1.Id}_W{p.WIDTHNAME}", p.WIDTHNAMEDESC, p.WIDTHNAME.GetType(), "WidthName", facetFilter1, p.WIDTHNAME);
                            facetFilter1.Children.Add(newFilter1);
                            newFilter1.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                        }
                        else
                        {
                            myfilter1.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                        }

                        //Facet Size

                        facetFilter1 = rootFilter2.Children.First(f => f.Id == "24");
                        // The lookup uses the filter's title, "US/EUR", for example "9/42", so
                        // rows of one size share one filter.
                        myfilter1 = facetFilter1.Children.FirstOrDefault(f => f.Name == $"{p.USSIZE}/{p.EURSIZE}");
                        if (myfilter1 is null)
                        {
                            // The first row with a given title supplies the node's id and
                            // ShoeSizeId value. Later rows with the same US/EUR pair but another
                            // SHOESIZEID only mark their product there.
                            ProductFilter newFilter1 = new ProductFilter(2, $"{facetFilter1.Id}_S{p.SHOESIZEID}", $"{p.USSIZE}/{p.EURSIZE}", p.SHOESIZEID.GetType(), "ShoeSizeId", facetFilter1, p.SHOESIZEID);
                            facetFilter1.Children.Add(newFilter1);
                            newFilter1.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                        }
                        else
                        {
                            myfilter1.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                        }

                        //Facet Color

                        facetFilter1 = rootFilter2.Children.First(f => f.Id == "25");
                        // Colour nodes match on the colour description, translated where a
                        // translation exists, and take their id, "25_C" plus COLORNAME, from the
                        // first row seen.
                        myfilter1 = facetFilter1.Children.FirstOrDefault(f => f.Name == p.COLORNAMEDESC);
                        if (myfilter1 is null)
                        {
                            ProductFilter newFilter1 = new ProductFilter(2, $"{facetFilter1.Id}_C{p.COLORNAME}", p.COLORNAMEDESC, p.COLORNAME.GetType(), "ColorName", facetFilter1, p.COLORNAME);
                            facetFilter1.Children.Add(newFilter1);
                            newFilter1.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                        }
                        else
                        {
                            myfilter1.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                        }

                        // Set on every row, so when the id changes, lastFootwear holds the
                        // previous run's final row, the one added when that run had no default
                        // colour.
                        lastFootwear = product;
                    }

                    // Closes the final run: the loop never sees a following id change for it, so
                    // its fallback item is added here.
                    if (!footwearInAdded)
                    {
                        products.Add(lastFootwear);
                        total++;
                    }

                    // The root and Filter nodes count items, one per web product run. The brand
                    // and facet nodes carry their products in WebProductIds instead.
                    rootFilter.ProductQuantity = total;
                    filter.ProductQuantity = total;
                }
            }

            //TORSALIA
            if (predicate3.Body.ToString() != "False")
            {
                // Visibility and predicate3 run in the database on the stored columns; only the
                // name and gender overlay runs in memory after the left join to the
                // active-language rows.
                var selectedTorsaliaProducts =
                    EntityContext.ProductServiceSystem.TORSALIAPRODUCTs.AsNoTracking()
                        .Where(o => o.TCSVISIBLE == "Yes")
                        .Where(predicate3)
                        .GroupJoin(
                            EntityContext.ProductServiceSystem.TORSALIAPRODUCTLANGUAGEs
                                .Where(l => l.LANG == AppSettings.ActiveLanguage),
                            tf => tf.PRODUCTID, tfl => tfl.PRODUCTID,
                            (tf, tfl) => new { TorsaliaProd = tf, tfLang = tfl }
                        )
                        .SelectMany(l => l.tfLang.DefaultIfEmpty(), (x, y) => new { TorsaliaProd = x.TorsaliaProd, tfLang = y })
                        .AsEnumerable()
                        .Select(tf =>
                        {
                            // A non-empty translation replaces the stored name or gender
                            // description. With no translation row, tfLang is null and both keep
                            // their base values.
                            tf.TorsaliaProd.WEBPRODUCT = !string.IsNullOrEmpty(tf.tfLang?.WEBPRODUCT) ? tf.tfLang.WEBPRODUCT : tf.TorsaliaProd.WEBPRODUCT;
                            tf.TorsaliaProd.PRODUCTGENDERDESC = !string.IsNullOrEmpty(tf.tfLang?.PRODUCTGENDERDESC) ? tf.tfLang.PRODUCTGENDERDESC : tf.TorsaliaProd.PRODUCTGENDERDESC;

                            return tf.TorsaliaProd;
                        })
                        .AsQueryable();

                // Rows are reduced to one per web product and colour, then joined in memory to
                // TORSALIAPRODUCTIMAGEs on colour id. This drops colours with no image row and
                // repeats those with several. The final order is gender, then product name, so
                // rows of one web product sit together when their gender and name match.
                var ProductList = selectedTorsaliaProducts
                                .GroupBy(p => new { p.WEBPRODUCTID, p.WEBPRODUCT, p.DEFAULTCOLOR, p.PRODUCTGENDER, p.PRODUCTGENDERDESC, p.WEBPRODUCTCOLORID })
                                .Select(g => g.Key)
                                .OrderBy(p => p.WEBPRODUCT)
                                .ToList()
                                .GroupJoin(EntityContext.ProductServiceSystem.TORSALIAPRODUCTIMAGEs,
                                p => p.WEBPRODUCTCOLORID, q => q.TORSALIACOLORID,
                                (p, g) => new { p, g })
                                .SelectMany(a => a.g, (a, j) => new { a, j })
                                .OrderBy(a => a.a.p.PRODUCTGENDER)

                                .ThenBy(a => a.a.p.WEBPRODUCT)
                                .Select(a => new
                                {
                                    a.a.p.WEBPRODUCTID,
                                    a.a.p.WEBPRODUCT,
                                    a.a.p.DEFAULTCOLOR,
                                    a.a.p.PRODUCTGENDER,
                                    a.a.p.PRODUCTGENDERDESC,
                                    a.j.THUMBNAILIMAGE
                                }).ToList();

                // Same run state as in the footwear section: one item per run of rows with one web
                // product id, preferring its first DEFAULTCOLOR 1 row and otherwise its last row.
                Torsalia lastTorsalia = null;
                bool torsaliaInAdded = false;

                int total = 0;

                var productGroups = ProductList.ToList();
                // Root "3" holds one Filter node "30", whose children are gender nodes.
                if (productGroups != null && productGroups.Count() > 0)
                {
                    ProductFilter rootFilter = new ProductFilter(ProductTypeFunction.Torsalia, "3", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Hosiery);
                    filters.Add(rootFilter);

                    ProductFilter filter = new ProductFilter(ProductTypeFunction.Torsalia, "30", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Filter, parent: rootFilter);
                    rootFilter.Children = new ObservableCollection<ProductFilter>();
                    rootFilter.Children.Add(filter);

                    filter.Children = new ObservableCollection<ProductFilter>();

                    foreach (var p in productGroups)
                    {
                        // PRODUCTGENDER is read with .Value, so a null gender throws. The gender
                        // id also serves as FilterId.
                        Torsalia product = new Torsalia()
                        {
                            WebProductId = p.WEBPRODUCTID,
                            WebProductName = p.WEBPRODUCT,
                            ThumbnailImage = p.THUMBNAILIMAGE,
                            GenderId = p.PRODUCTGENDER.Value,
                            Gender = p.PRODUCTGENDERDESC,
                            ProductNameForSearch = p.WEBPRODUCT.ToLower(),
                            FilterId = p.PRODUCTGENDER.Value
                        };

                        // When the id changes, the previous run is added now if none of its rows
                        // was default-coloured. A product with only non-default colours is
                        // therefore represented by its last colour row.
                        if (lastTorsalia != null && lastTorsalia.WebProductId != product.WebProductId)
                        {
                            if (!torsaliaInAdded)
                            {
                                products.Add(lastTorsalia);
                                total++;
                            }

                            torsaliaInAdded = false;
                        }

                        if (!torsaliaInAdded)
                        {
                            if (p.DEFAULTCOLOR == 1)
                            {
                                products.Add(product);
                                total++;
                                torsaliaInAdded = true;
                            }
                        }

                        // Gender is counted once per web product, on its first row. Two products
                        // of gender 1 with three colours each give that gender node a quantity of
                        // 2, not 6.
                        if (lastTorsalia is null || lastTorsalia.WebProductId != product.WebProductId)
                        {
                            var typeFilter = filter.Children.FirstOrDefault(f => f.Name == product.Gender);

                            if (typeFilter is null)
                            {
                                // The node id uses the gender description text rather than the
                                // gender value, so a description "Women" gives id "30_Women". A
                                // display filter is added once per description.
                                var newTypeFilter = new ProductFilter(ProductTypeFunction.Torsalia, $"{filter.Id}_{product.Gender}", p.PRODUCTGENDERDESC, p.PRODUCTGENDER.GetType(), "ProductGender", filter, p.PRODUCTGENDER);
                                filter.Children.Add(newTypeFilter);
                                newTypeFilter.ProductQuantity = 1;
                                var genericFilter = new GenericFilter(product.FilterId, p.PRODUCTGENDERDESC);
                                displayFilters.Add(genericFilter);
                            }
                            else
                            {
                                typeFilter.ProductQuantity += 1;
                            }
                        }

                        // Holds this row's item so the next row can detect a change of product.
                        lastTorsalia = product;
                    }

                    // This adds the final run when it had no default-colour row; lastTorsalia is
                    // set because the list is non-empty.
                    if (!torsaliaInAdded)
                    {
                        products.Add(lastTorsalia);
                        total++;
                    }

                    // total equals the number of Torsalia items added.
                    rootFilter.ProductQuantity = total;
                    filter.ProductQuantity = total;
                }
            }

            //OTHER
            if (predicate4.Body.ToString() != "False")
            {
                // Visible rows with a non-null WEBPRODUCT are filtered in the database together
                // with predicate4. The left join to active-language rows then runs in memory to
                // overlay the product and category descriptions. There is no image join: the
                // thumbnail comes from the row's own THUMBNAILIMAGE1 column.
                var selectedOtherProducts =
                    EntityContext.ProductServiceSystem.OTHERPRODUCTs.AsNoTracking()
                        .Where(o => o.TCSVISIBLE == "Yes" && o.WEBPRODUCT != null)
                        .Where(predicate4)
                        .GroupJoin(
                            EntityContext.ProductServiceSystem.OTHERPRODUCTLANGUAGEs
                                .Where(l => l.LANG == AppSettings.ActiveLanguage),
                            op => op.PRODUCTID, opl => opl.PRODUCTID,
                            (op, opl) => new { OtherProd = op, opLang = opl }
                        )
                        .SelectMany(l => l.opLang.DefaultIfEmpty(), (x, y) => new { OtherProd = x.OtherProd, opLang = y })
                        .AsEnumerable()
                        .Select(op =>
                        {
                            // Non-empty translations win; without a translation row, both
                            // descriptions keep their stored text.
                            op.OtherProd.PRODUCTDESC = !string.IsNullOrEmpty(op.opLang?.PRODUCTDESC) ? op.opLang.PRODUCTDESC : op.OtherProd.PRODUCTDESC;
                            op.OtherProd.CATEGORYDESC = !string.IsNullOrEmpty(op.opLang?.CATEGORYDESC) ? op.opLang.CATEGORYDESC : op.OtherProd.CATEGORYDESC;

                            return op.OtherProd;
                        })
                        .AsQueryable();

                // PRODUCTID is part of the group key, so each product id gives its own row. Rows
                // are ordered by translated category description, then product name, working over
                // the in-memory rows from the overlay above.
                var ProductList = selectedOtherProducts
                                .GroupBy(p => new { p.WEBPRODUCTID, p.WEBPRODUCT, p.CATEGORY, p.PRODUCTID, p.PRODUCTDESC, p.PRODUCTNUMBER, p.CATEGORYDESC, p.THUMBNAILIMAGE1 })
                                .Select(g => g.Key)
                                .OrderBy(p => p.CATEGORYDESC)
                                .ThenBy(p => p.WEBPRODUCT);

                int total = 0;

                // When no row remains, the method returns the items of the earlier kinds at once
                // and adds no filters for this kind. The result matches what the final return
                // would give.
                var productGroups = ProductList.AsNoTracking().ToList();
                if (productGroups is null || productGroups.Count() <= 0)
                {
                    return new ObservableCollection<Product>(products);
                }

                // Root "4" holds Filter node "40", whose children are category nodes with ids such
                // as "40_7" for category 7.
                ProductFilter rootFilter = new ProductFilter(ProductTypeFunction.Other, "4", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_OtherProduct);
                filters.Add(rootFilter);

                ProductFilter filter = new ProductFilter(ProductTypeFunction.Other, "40", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Filter, parent: rootFilter);
                rootFilter.Children = new ObservableCollection<ProductFilter>();
                rootFilter.Children.Add(filter);
                filter.Children = new ObservableCollection<ProductFilter>();

                foreach (var p in productGroups)
                {
                    OtherProductItem product = new OtherProductItem();
                    // All assignments run before the item is added. A row that throws, for
                    // instance with a null CATEGORY read through .Value, is neither listed nor
                    // counted, and continue also skips its category node.
                    try
                    {
                        product.WebProductId = p.WEBPRODUCTID;
                        product.WebProductName = p.WEBPRODUCT;
                        product.PRODUCTID = p.PRODUCTID.ToString();
                        product.PRODUCTNUMBER = p.PRODUCTNUMBER;
                        product.ProductName = p.PRODUCTDESC;
                        product.CategoryId = p.CATEGORY.Value;
                        product.Category = p.CATEGORYDESC;
                        // Rows without a thumbnail fall back to what GetLocalizedValue returns for
                        // the key "TCS_supplies_default".
                        product.ThumbnailImage = p.THUMBNAILIMAGE1 ?? "TCS_supplies_default".GetLocalizedValue();
                        product.ProductNameForSearch = product.WebProductName.ToLower();
                        product.FilterId = product.CategoryId;

                        products.Add(product);
                        total++;

                    }
                    catch (Exception)
                    {

                        continue;
                    }

                    // Category nodes match on the translated description. The first product of
                    // each description creates the node with quantity 1 and one display filter;
                    // each later one adds 1.
                    var typeFilter = filter.Children.FirstOrDefault(f => f.Name == product.Category);

                    if (typeFilter is null)
                    {
                        var newTypeFilter = new ProductFilter(ProductTypeFunction.Other, $"{filter.Id}_{product.CategoryId}", p.CATEGORYDESC, p.CATEGORY.GetType(), "Category", filter, p.CATEGORY);
                        filter.Children.Add(newTypeFilter);
                        newTypeFilter.ProductQuantity = 1;
                        var genericFilter = new GenericFilter(product.FilterId, p.CATEGORYDESC);
                        displayFilters.Add(genericFilter);
                    }
                    else
                    {
                        typeFilter.ProductQuantity += 1;
                    }
                }

                // Both nodes get the count of items that were built without an exception.
                rootFilter.ProductQuantity = total;
                filter.ProductQuantity = total;
            }

            // The same list backs every section, so items appear grouped by kind in the order the
            // sections ran.
            return new ObservableCollection<Product>(products);
        }
    }
}
