/*
 * Turns a caller-filtered sequence of footwear rows into one display product per web product
 * model, and builds filter trees for narrowing the browser at the same time. Rows are joined to
 * their thumbnail images, sorted, and walked once in order. The previous row, held in footwear1,
 * decides when a new model starts and which row stands for it. Brand, gender and type nodes are
 * updated once per model, while width, size and color nodes are updated on every row. Each node
 * records the web product ids it matches, and the narrowing filters and type display filters are
 * handed back through out parameters.
 */
#nullable disable

using FirebirdSql.Data.FirebirdClient;

using OrderingSystem.Globals;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using OrderingSystem.Views;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;


namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        /// <summary>
        /// Both out collections are assigned before any query runs, so callers receive empty
        /// collections, not null, when nothing matches.
        /// </summary>
        public ObservableCollection<Product> GetFootwearProducts(IEnumerable<FOOTWEARPRODUCT> sourceProducts, System.Func<FOOTWEARPRODUCT, bool> predicate,
            out ObservableCollection<ProductFilter> narrowFilters, out ObservableCollection<GenericFilter> displayFilters)
        {
            var list = new List<Product>();
            var filters = new ObservableCollection<ProductFilter>();
            narrowFilters = new ObservableCollection<ProductFilter>();
            displayFilters = new ObservableCollection<GenericFilter>();

            // sourceProducts is an IEnumerable, so Where, GroupJoin and the rest run as LINQ to
            // Objects in memory. GroupJoin followed by SelectMany over the group acts as an inner
            // join: a product color with no image row is dropped, and one with several images
            // yields one row per image. The loop below expects rows of the same WEBPRODUCTID to
            // arrive one after another, and this sort is the only ordering applied.
            var query = sourceProducts.Where(predicate).GroupJoin(EntityContext.ProductServiceSystem.FOOTWEARPRODUCTIMAGEs,
               p => p.WEBPRODUCTCOLORID, q => q.WEBPRODUCTCOLORID, (p, g) => new { p, g }).SelectMany(a => a.g, (a, j) => new { a, j })
               .OrderBy(a => a.a.p.WEBPRODUCTBRANDIDNAME).ThenBy(a => a.a.p.PRODUCTMODELIDNAME).ThenBy(a => a.a.p.WEBPRODUCTNAME).ThenBy(a => a.a.p.COLORNAME).Select(a => new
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
                   a.a.p.TCSVISIBLE,
                   a.j.THUMBNAILIMAGE1
               });

            // Counts the models added to list; it becomes the product quantity of the root and
            // brand nodes.
            int n = 0;
            // Footwear built from the previous row, compared with the current one to detect a
            // change of model.
            Footwear footwear1 = null;
            // True once the current model already has its representative in list, so no later row
            // of that model is added.
            bool _skipFirst = false;
            // ToList materializes the sorted query once; only rows whose TCSVISIBLE is exactly
            // "No" are excluded, and null or other values pass.
            var queryResult = query.Where(p => p.TCSVISIBLE != "No").ToList();
            // With no visible rows nothing is built, and an empty collection is returned along
            // with empty filter outputs.
            if (queryResult.Count > 0)
            {
                // Two separate roots share Id "2": the brand branch hangs under rootFilter, while
                // genders, types, widths, sizes and colors hang under narrowRootFilter, which is
                // the one passed out.
                ProductFilter rootFilter = new(2, "2", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Footwear);
                ProductFilter narrowRootFilter = new(2, "2", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Footwear);
                filters.Add(rootFilter);
                rootFilter.Children = [];
                narrowFilters.Add(narrowRootFilter);
                narrowRootFilter.Children = [];

                ProductFilter lvl1filter = new(2, "20", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Brands, null, null, rootFilter);
                rootFilter.Children.Add(lvl1filter);
                lvl1filter.Children = [];
                lvl1filter = new ProductFilter(2, "21", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Genders, null, null, narrowRootFilter);
                narrowRootFilter.Children.Add(lvl1filter);
                lvl1filter.Children = [];
                lvl1filter = new ProductFilter(2, "22", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Types, null, null, narrowRootFilter);
                narrowRootFilter.Children.Add(lvl1filter);
                lvl1filter.Children = [];
                lvl1filter = new ProductFilter(2, "23", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Widths, null, null, narrowRootFilter);
                narrowRootFilter.Children.Add(lvl1filter);
                lvl1filter.Children = [];
                lvl1filter = new ProductFilter(2, "24", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Sizes, null, null, narrowRootFilter);
                narrowRootFilter.Children.Add(lvl1filter);
                lvl1filter.Children = [];
                lvl1filter = new ProductFilter(2, "25", TeltaTec.Resources.Strings.OBDAVIO_ProductDataService_Colors, null, null, narrowRootFilter);
                narrowRootFilter.Children.Add(lvl1filter);
                lvl1filter.Children = [];

                // Fetches the level-one nodes again by the Ids just assigned, 20 to 25; First
                // throws if one of these Ids stops matching a node above.
                ProductFilter lvl1Brandfilter = rootFilter.Children.First(f => f.Id == "20");
                ProductFilter lvl1Genderfilter = narrowRootFilter.Children.First(f => f.Id == "21");
                ProductFilter lvl1Footwearfilter = narrowRootFilter.Children.First(f => f.Id == "22");
                ProductFilter lvl1Widthfilter = narrowRootFilter.Children.First(f => f.Id == "23");
                ProductFilter lvl1Sizefilter = narrowRootFilter.Children.First(f => f.Id == "24");
                ProductFilter lvl1Colorfilter = narrowRootFilter.Children.First(f => f.Id == "25");

                foreach (var p in queryResult)
                {
                    // One Footwear is built per row. FilterId falls back to 0 when
                    // FOOTWEARCATEGORY is null, and ToLower throws if PRODUCTMODELIDNAME is null.
                    Footwear footwear2 = new()
                    {
                        WebProductId = p.WEBPRODUCTID,
                        WebProductName = p.PRODUCTMODELIDNAME,
                        ProductNameForSearch = p.PRODUCTMODELIDNAME.ToLower(),
                        BrandId = p.WEBPRODUCTBRANDID,
                        BrandName = p.WEBPRODUCTBRANDIDNAME,
                        ThumbnailImage = p.THUMBNAILIMAGE1,
                        FilterId = p.FOOTWEARCATEGORY ?? 0,
                        IsSelected = false
                    };

                    // New Model for grouping and sorting products by model
                    if (footwear1 != null && footwear1.WebProductId != footwear2.WebProductId)
                    {
                        // Closes the previous model: if none of its rows had DEFAULTCOLOR 1, its
                        // last row stands for it. Example: model A has rows red (0) and blue (1),
                        // model B has black (0) and white (0). Blue is added when reached and sets
                        // _skipFirst, so A is not added again at the change to B. B never sets the
                        // flag, so white is added after the loop, giving two products and n of 2.
                        if (!_skipFirst)
                        {
                            list.Add(footwear1);
                            n++;
                        }
                        // Resets the flag for the new model so its own default-color row can be
                        // picked.
                        _skipFirst = false;
                    }
                    // Default Color used to display the model in the browser
                    if (!_skipFirst && p.DEFAULTCOLOR == 1)
                    {
                        // The first DEFAULTCOLOR 1 row of a model becomes its representative;
                        // later default rows of the same model are held back by _skipFirst.
                        list.Add(footwear2);
                        n++;
                        _skipFirst = true;
                    }
                    // Build the brand, gender and type filters only for the first color of the Web Product Model
                    if (footwear1 == null || p.WEBPRODUCTID != footwear1.WebProductId.ToString())
                    {
                        // Brand, Gender and Type
                        ProductFilter lvl2filter = lvl1Brandfilter.Children.FirstOrDefault(f => f.Name == p.WEBPRODUCTBRANDIDNAME);
                        // Nodes are matched by display name, not by id, so two brands with the
                        // same name share one node. WebProductIds is written by index, so a
                        // repeated product id just sets true again.
                        if (lvl2filter == null)
                        {
                            // A node's Id joins the parent Id and a key, for example "20_" plus
                            // the brand id. Guid.Parse throws a FormatException if WEBPRODUCTID is
                            // not a GUID string.
                            ProductFilter filterItem = new(2, lvl1Brandfilter.Id + "_" + footwear2.BrandId, p.WEBPRODUCTBRANDIDNAME, p.WEBPRODUCTBRANDID.GetType(), "WebProductBrandId", lvl1Brandfilter, p.WEBPRODUCTBRANDID);
                            lvl1Brandfilter.Children.Add(filterItem);
                            filterItem.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                        }
                        else
                        {
                            lvl2filter.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                        }
                        ProductFilter lvl3gender = lvl1Genderfilter.Children.FirstOrDefault(f => f.Name == p.PRODUCTGENDERDESC);
                        if (lvl3gender == null)
                        {
                            ProductFilter filterItem = new(2, lvl1Genderfilter.Id + "_G" + p.PRODUCTGENDER, p.PRODUCTGENDERDESC, p.PRODUCTGENDER.GetType(), "ProductGender", lvl1Genderfilter, p.PRODUCTGENDER);
                            lvl1Genderfilter.Children.Add(filterItem);
                            filterItem.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                        }
                        else
                        {
                            lvl3gender.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                        }
                        ProductFilter lvl4footwearcategory = lvl1Footwearfilter.Children.FirstOrDefault(f => f.Name == p.FOOTWEARCATEGORYDESC);
                        if (lvl4footwearcategory == null)
                        {
                            // A new category node also adds one GenericFilter to displayFilters,
                            // so displayFilters gets one entry per distinct category description,
                            // keyed by FilterId (0 for a null category).
                            ProductFilter filterItem = new(2, lvl1Footwearfilter.Id + "_F" + p.FOOTWEARCATEGORY, p.FOOTWEARCATEGORYDESC, typeof(int), "FootwearCategory", lvl1Footwearfilter, p.FOOTWEARCATEGORY);
                            lvl1Footwearfilter.Children.Add(filterItem);
                            filterItem.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                            GenericFilter genericFilterItem = new(footwear2.FilterId, p.FOOTWEARCATEGORYDESC);
                            displayFilters.Add(genericFilterItem);
                        }
                        else
                        {
                            lvl4footwearcategory.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                        }
                    }
                    // Width, Size and Color
                    ProductFilter lvl5widthname = lvl1Widthfilter.Children.FirstOrDefault(f => f.Name == p.WIDTHNAMEDESC);
                    // Runs for every row, so all widths, sizes and colors of a model are recorded,
                    // not only those of its first row.
                    if (lvl5widthname == null)
                    {
                        ProductFilter filterItem = new(2, lvl1Widthfilter.Id + "_W" + p.WIDTHNAME, p.WIDTHNAMEDESC, p.WIDTHNAME.GetType(), "WidthName", lvl1Widthfilter, p.WIDTHNAME);
                        lvl1Widthfilter.Children.Add(filterItem);
                        filterItem.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                    }
                    else
                    {
                        lvl5widthname.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                    }
                    // Size nodes are matched on the US size, a slash, then the EUR size; US 9 and
                    // EUR 42 give "9/42".
                    ProductFilter lvl6sizename = lvl1Sizefilter.Children.FirstOrDefault(f => f.Name == p.USSIZE + "/" + p.EURSIZE);
                    if (lvl6sizename == null)
                    {
                        // A row with no SHOESIZEID creates no size node, and its product id is
                        // recorded only if a node with the same size text already exists.
                        if (p.SHOESIZEID != null)
                        {
                            ProductFilter filterItem = new(2, lvl1Sizefilter.Id + "_S" + p.SHOESIZEID, p.USSIZE + "/" + p.EURSIZE, p.SHOESIZEID.GetType(), "ShoeSizeId", lvl1Sizefilter, p.SHOESIZEID);
                            lvl1Sizefilter.Children.Add(filterItem);
                            filterItem.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                        }
                    }
                    else
                    {
                        lvl6sizename.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                    }
                    ProductFilter lvl7colorname = lvl1Colorfilter.Children.FirstOrDefault(f => f.Name == p.COLORNAMEDESC);
                    if (lvl7colorname == null)
                    {
                        ProductFilter filterItem = new(2, lvl1Colorfilter.Id + "_C" + p.COLORNAME, p.COLORNAMEDESC, p.COLORNAME.GetType(), "ColorName", lvl1Colorfilter, p.COLORNAME);
                        lvl1Colorfilter.Children.Add(filterItem);
                        filterItem.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                    }
                    else
                    {
                        lvl7colorname.WebProductIds[Guid.Parse(p.WEBPRODUCTID)] = true;
                    }

                    // The current row becomes the previous one for the next model-change check.
                    footwear1 = footwear2;
                }

                // Closes the final model, whose change the loop never sees; footwear1 is set here
                // because there was at least one row.
                if (!_skipFirst)
                {
                    list.Add(footwear1);
                    n++;
                }

                // n counts the models added, so both nodes show the number of products in the
                // returned list.
                rootFilter.ProductQuantity = n;
                lvl1Brandfilter.ProductQuantity = n;
            }

            // Products keep the order in which their representative rows were added.
            return new ObservableCollection<Product>(list);
        }

    }
}
