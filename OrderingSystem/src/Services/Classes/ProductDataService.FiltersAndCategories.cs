/*
 * Builds the filter and category trees that product browsing screens show, from product rows
 * fetched through the master data singleton, and passes image requests straight through to that
 * singleton. GetFilter reduces the rows to distinct brand, gender, category, width, size and color
 * values, each under a fixed heading. GetCategory builds Group, Gender and Category headers, with
 * a brand node holding the product groups beneath it, and reads a preview view path from each
 * group or category record it loads. Both methods return AsyncData wrappers whose ErrorMessage is
 * copied from the data call. Later steps find each heading by its position in the returned list,
 * so the order in which headings are added matters.
 */
#region

using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OrderingSystem.Globals;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using MD = OrderingSystem.Services.DataService.MasterDataService;

#endregion

namespace OrderingSystem.Services.Classes
{
    public class ProductDataService : IProductDataService
    {
        /// <summary>
        /// Collects the distinct attribute values of the products matching filter and brand into
        /// one ProductFilter per attribute, each keeping values in the order they are first seen.
        /// For example, rows with brands X, X, Y give the Brand heading the values X and Y. Each
        /// check for an existing value scans that heading's whole list, so the cost grows with rows
        /// times distinct values.
        /// </summary>
        public AsyncData<IList<ProductFilter>> GetFilter(string filter,
            IEnumerable<string> genderList,
            string brand,
            IEnumerable<r_ProductsCustom.MasterFilterList> masterList)
        {
            var lstReturned = new AsyncData<IList<ProductFilter>>();

            // Rows come from the master data singleton. Their error text is copied onto the result
            // at the end, so a failed fetch still returns the seven headings.
            var data = MD.GetInstance().GetProd(
                filter,
                brand);

            // The first heading has no values added anywhere in this method.
            var lstFilter = new ProductFilter {Title = "Filter By:"};
            var lstBrand = new ProductFilter {Title = "Brand"};
            var lstGender = new ProductFilter {Title = "Gender"};
            var lstCategory = new ProductFilter {Title = "Category"};
            var lstWidth = new ProductFilter {Title = "Width"};
            var lstSize = new ProductFilter {Title = "Size"};
            var lstColor = new ProductFilter {Title = "Color"};

            // The add order fixes the indexes used below: 0 Filter By, 1 Brand, 2 Gender, 3
            // Category, 4 Width, 5 Size, 6 Color. Reordering these lines would put values under
            // the wrong titles.
            lstReturned.ReturnValue.Add(lstFilter);
            lstReturned.ReturnValue.Add(lstBrand);
            lstReturned.ReturnValue.Add(lstGender);
            lstReturned.ReturnValue.Add(lstCategory);
            lstReturned.ReturnValue.Add(lstWidth);
            lstReturned.ReturnValue.Add(lstSize);
            lstReturned.ReturnValue.Add(lstColor);

            foreach (var row in data.ReturnValue)
            {
                #region Brand Filter

                // A brand is added only if no existing value renders to the same string, which
                // keeps the brand list free of duplicates.
                if (!lstReturned.ReturnValue[1].FilterValue.Any(o => o.Value.ToString().Equals(row.WEBPRODUCTBRANDID)))
                    lstReturned.ReturnValue[1].FilterValue.Add(
                        new ProductFilter {Id = 1, Name = row.WEBPRODUCTBRANDID, Value = row.WEBPRODUCTBRANDID});

                #endregion

                #region Gender Filter

                // PRODUCTGENDER 0 maps to Female and any other number to Male, so the heading
                // holds at most these two values. For example, genders 0, 1 and 2 give Female,
                // Male.
                if (!lstReturned.ReturnValue[2].FilterValue.Any(
                    o => o.Value.ToString().Equals(row.PRODUCTGENDER == 0 ? "Female" : "Male")))
                    lstReturned.ReturnValue[2].FilterValue.Add(new ProductFilter
                    {
                        Id = 2,
                        Name = row.PRODUCTGENDER == 0 ? "Female" : "Male",
                        Value = row.PRODUCTGENDER == 0 ? "Female" : "Male"
                    });

                #endregion

                #region Footwear Category

                // Category values are compared as strings while Id keeps the raw category value.
                if (!lstReturned.ReturnValue[3].FilterValue.Any(
                    o => o.Value.ToString().Equals(row.FOOTWEARCATEGORY.ToString())))
                    lstReturned.ReturnValue[3].FilterValue.Add(new ProductFilter
                    {
                        Id = row.FOOTWEARCATEGORY,
                        Name = row.FOOTWEARCATEGORY.ToString(),
                        Value = row.FOOTWEARCATEGORY.ToString()
                    });

                #endregion

                #region Width Filter

                // Width, size and color use the same first-seen de-duplication, each keyed on the
                // string form of its own column.
                if (!lstReturned.ReturnValue[4].FilterValue.Any(o => o.Value.ToString().Equals(row.WIDTHNAME.ToString())))
                    lstReturned.ReturnValue[4].FilterValue.Add(new ProductFilter
                    {
                        Id = row.FOOTWEARCATEGORY,
                        Name = row.WIDTHNAME,
                        Value = row.WIDTHNAME
                    });

                #endregion

                #region Shoe Size Filter

                if (!lstReturned.ReturnValue[5].FilterValue.Any(o => o.Value.ToString().Equals(row.SHOESIZEID.ToString())))
                    lstReturned.ReturnValue[5].FilterValue.Add(new ProductFilter
                    {
                        Id = row.SHOESIZEID,
                        Name = row.SHOESIZEID,
                        Value = row.SHOESIZEID
                    });

                #endregion

                #region Color Filter

                if (!lstReturned.ReturnValue[6].FilterValue.Any(o => o.Value.ToString().Equals(row.COLORNAME.ToString())))
                    lstReturned.ReturnValue[6].FilterValue.Add(new ProductFilter
                    {
                        Id = 2,
                        Name = row.COLORNAME,
                        Value = row.COLORNAME
                    });

                #endregion
            }

            var masterBrand = masterList.Where(o => o.Title.Equals("Brand"));
            var masterGender = masterList.Where(o => o.Title.Equals("Gender"));
            var masterCategory = masterList.Where(o => o.Title.Equals("Category"));
            var masterWidth = masterList.Where(o => o.Title.Equals("Width"));
            var masterSize = masterList.Where(o => o.Title.Equals("Size"));
            var masterColor = masterList.Where(o => o.Title.Equals("Color"));

            #region Brand Filter

            foreach (var item in lstReturned.ReturnValue[1].FilterValue)
                if (!masterBrand.Any(o => o.Title.ToString().Equals(item.Name)))
                    masterBrand.ToList().Add(new r_ProductsCustom.MasterFilterList {Title = item.Name});

            #endregion

            #region Gender Filter

            foreach (var item in lstReturned.ReturnValue[2].FilterValue)
                if (!masterGender.Any(o => o.Title.ToString().Equals(item.Name)))
                    masterGender.ToList().Add(new r_ProductsCustom.MasterFilterList {Title = item.Name});

            #endregion

            #region Footwear Category Filter

            foreach (var item in lstReturned.ReturnValue[3].FilterValue)
                if (!masterCategory.Any(o => o.Title.ToString().Equals(item.Name)))
                    masterCategory.ToList().Add(new r_ProductsCustom.MasterFilterList {Title = item.Name});

            #endregion

            #region Width Filter

            foreach (var item in lstReturned.ReturnValue[4].FilterValue)
                if (!masterWidth.Any(o => o.Title.ToString().Equals(item.Name)))
                    masterWidth.ToList().Add(new r_ProductsCustom.MasterFilterList {Title = item.Name});

            #endregion

            #region Shoe Size Filter

            foreach (var item in lstReturned.ReturnValue[5].FilterValue)
                if (!masterSize.Any(o => o.Title.ToString().Equals(item.Name)))
                    masterSize.ToList().Add(new r_ProductsCustom.MasterFilterList {Title = item.Name});

            #endregion

            #region Color Filter

            foreach (var item in lstReturned.ReturnValue[6].FilterValue)
                if (!masterColor.Any(o => o.Title.ToString().Equals(item.Name)))
                    masterColor.ToList().Add(new r_ProductsCustom.MasterFilterList {Title = item.Name});

            #endregion

            // Errors from the product query are passed on. The filter lists built from whatever
            // rows were returned stay in place.
            lstReturned.ErrorMessage = data.ErrorMessage;

            return lstReturned;
        }

        /// <summary>
        /// Builds a three-header category tree from the products of one brand and type. Header 0
        /// (Group) gets a single brand node whose children are product groups. Header 1 (Gender)
        /// gets Female and Male entries. Header 2 (Category) gets one entry per footwear category,
        /// each with a preview path looked up from its record.
        /// </summary>
        public AsyncData<IList<ProductCategory>> GetCategory(string brand, string type,
            IEnumerable<string> genderList,
            IEnumerable<r_ProductsCustom.MasterFilterList> masterList)
        {
            var lstReturned = new AsyncData<IList<ProductCategory>>();

            // GetProd0 is filtered by brand and type, unlike GetFilter's query, which uses the
            // filter string and brand.
            var data = MD.GetInstance().GetProd0(
                brand,
                type);

            // Later code reads these headers as ReturnValue[0], [1] and [2], so their add order
            // must stay as it is.
            var lstGroup = new ProductCategory {CategoryTitle = "Group", Parent = "", IsCategoryHeader = true};
            var lstGender = new ProductCategory {CategoryTitle = "Gender", Parent = "", IsCategoryHeader = true};
            var lstCategory = new ProductCategory {CategoryTitle = "Category", Parent = "", IsCategoryHeader = true};

            lstReturned.ReturnValue.Add(lstGroup);
            lstReturned.ReturnValue.Add(lstGender);
            lstReturned.ReturnValue.Add(lstCategory);

            #region Brand Category

            // With no rows, the brand node and first group are skipped and the row loop below does
            // not run. The Group header then stays empty, which avoids indexing Categories[0] on
            // an empty list.
            if (data.ReturnValue.Count > 0)
            {
                lstReturned.ReturnValue[0].Categories.Add(new ProductCategory
                {
                    CategoryTitle = brand,
                    CategoryValue = brand,
                    Parent = "",
                    IsCategoryHeader = false
                });
                // The first row's group is placed under the brand node here; later groups are added in the loop.
                var a = new ProductCategory
                {
                    CategoryTitle = data.ReturnValue[0].WEBPRODUCTSGROUP,
                    CategoryValue = data.ReturnValue[0].WEBPRODUCTSGROUP,
                    Parent = "",
                    IsCategoryHeader = false
                };

                m_ProductSetGrp clsProdGrp = new m_ProductSetGrp();
                // LoadByPrimaryKey fills the instance and returns whether a record was found. When
                // it is not found, datum0 is null and no PreviewActionPath is set.
                var datum0 = clsProdGrp.LoadByPrimaryKey(data.ReturnValue[0].WEBPRODUCTSGROUP) ? clsProdGrp : null;
                if (datum0 != null)
                {
                    // The property is read by name through reflection, so renaming
                    // CUSTOMVIEWACCESSPATH on the entity makes GetProperty return null and this
                    // line throw.
                    var viewPath = datum0.GetType().GetProperty("CUSTOMVIEWACCESSPATH").GetValue(datum0) == null
                        ? string.Empty
                        : datum0.GetType().GetProperty("CUSTOMVIEWACCESSPATH").GetValue(datum0).ToString();
                    // A missing or empty path falls back to Landscape. For example, a null
                    // property value becomes an empty string here and then Landscape.
                    viewPath = !viewPath.Equals("") ? viewPath : "Landscape";
                    a.PreviewActionPath = viewPath;
                }
                
                lstReturned.ReturnValue[0].Categories[0].Categories.Add(a);
            }

            #endregion

            // cnt0 is the index of the last group added under the brand node. A row adds a new
            // group only when its group differs from that last one, so each group appears once
            // only if the rows come ordered by group. For example, A, A, B gives A, B, while A, B,
            // A gives A, B, A.
            var cnt0 = 0;
            foreach (var row in data.ReturnValue)
            {
                // On the first row this compares the group with itself (seeded above), so no
                // duplicate is added.
                if (!lstReturned.ReturnValue[0].Categories[0].Categories[cnt0].CategoryValue
                    .Equals(row.WEBPRODUCTSGROUP))
                {
                    cnt0 += 1;
                    lstReturned.ReturnValue[0].Categories[0].Categories.Add(new ProductCategory
                    {
                        CategoryTitle = row.WEBPRODUCTSGROUP,
                        CategoryValue = row.WEBPRODUCTSGROUP,
                        Parent = "",
                        IsCategoryHeader = false
                    });
                }

                #region Gender Category

                // Gender uses the same 0 is Female, otherwise Male mapping as GetFilter,
                // de-duplicated by CategoryValue.
                if (!lstReturned.ReturnValue[1].Categories.Any(
                    o => o.CategoryValue.Equals(row.PRODUCTGENDER == 0 ? "Female" : "Male")))
                    lstReturned.ReturnValue[1].Categories.Add(new ProductCategory
                    {
                        CategoryTitle = row.PRODUCTGENDER == 0 ? "Female" : "Male",
                        CategoryValue = row.PRODUCTGENDER == 0 ? "Female" : "Male",
                        Parent = "",
                        IsCategoryHeader = false
                    });

                #endregion

                #region Category

                // Categories are de-duplicated by title across all rows, so unlike groups they
                // need no ordering.
                if (!lstReturned.ReturnValue[2].Categories.Any(
                    o => o.CategoryTitle.Equals(row.FOOTWEARCATEGORY.ToString())))
                {
                    var a = new ProductCategory
                    {
                        CategoryTitle = row.FOOTWEARCATEGORY.ToString(),
                        CategoryValue = row.FOOTWEARCATEGORY.ToString(),
                        Parent = "",
                        IsCategoryHeader = false
                    };

                    // Each new category loads its record to pick a preview path, applying the same
                    // null, empty and Landscape rules as the group lookup above. This costs one
                    // lookup per distinct category.
                    m_Categories clsFootwear = new m_Categories();
                    var datum1 = clsFootwear.LoadByPrimaryKey(row.FOOTWEARCATEGORY) ? clsFootwear : null;
                    if (datum1 != null)
                    {
                        var viewPath = datum1.GetType().GetProperty("CUSTOMVIEWACCESSPATH").GetValue(datum1) == null
                            ? string.Empty
                            : datum1.GetType().GetProperty("CUSTOMVIEWACCESSPATH").GetValue(datum1).ToString();
                        viewPath = !viewPath.Equals("") ? viewPath : "Landscape";
                        a.PreviewActionPath = viewPath;
                    }
                    
                    lstReturned.ReturnValue[2].Categories.Add(a);
                }

                #endregion
            }

            // The data call's error text is copied even when rows were returned, and the built
            // tree is kept either way.
            lstReturned.ErrorMessage = data.ErrorMessage;

            var masterBrand = masterList.Where(o => o.Title.Equals("Brand"));
            var masterGrp = masterList.Where(o => o.Title.Equals("Group"));
            var masterGender = masterList.Where(o => o.Title.Equals("Gender"));
            var masterCategory = masterList.Where(o => o.Title.Equals("Category"));

            #region Brand Category 

            foreach (var item in lstReturned.ReturnValue[0].Categories)
            {
                if (!masterBrand.Any(o => o.Title.ToString().Equals(item.CategoryTitle)))
                    masterBrand.ToList().Add(new r_ProductsCustom.MasterFilterList {Title = item.CategoryTitle});

                foreach (var item0 in item.Categories)
                    if (!masterGrp.Any(o => o.Title.ToString().Equals(item0.CategoryTitle)))
                        masterGrp.ToList().Add(new r_ProductsCustom.MasterFilterList {Title = item0.CategoryTitle});
            }

            #endregion

            #region Gender Category

            foreach (var item in lstReturned.ReturnValue[1].Categories)
                if (!masterGender.Any(o => o.Title.ToString().Equals(item.CategoryTitle)))
                    masterGender.ToList().Add(new r_ProductsCustom.MasterFilterList {Title = item.CategoryTitle});

            #endregion

            #region Category

            foreach (var item in lstReturned.ReturnValue[2].Categories)
                if (!masterCategory.Any(o => o.Title.ToString().Equals(item.CategoryTitle)))
                    masterCategory.ToList().Add(new r_ProductsCustom.MasterFilterList {Title = item.CategoryTitle});

            #endregion

            return lstReturned;
        }

        /// <summary>
        /// Returns the assembly path joined to the file name given by the master data layer. If
        /// that directory does not exist, the bare path is returned without querying for the image.
        /// </summary>
        public string GetBackgroundHomeImage(int colorwayOid)
        {
            var filePath = GlobalUtility.GetAssemblyPath();
            if (!System.IO.Directory.Exists(filePath))
                return filePath;

            var data = MD.GetInstance().GetBackgroundHomeImage(colorwayOid);

            // The parts are joined with a forward slash, whatever the platform's path separator
            // is.
            return filePath + "/" + data;
        }

        /// <summary>
        /// This method and the three image methods below return the bytes from the master data
        /// singleton unchanged, with no checks added here.
        /// </summary>
        public byte[] GetProductDetailsImage(int colorwayOid)
        {
            return MD.GetInstance().GetProductDetailsImage(colorwayOid);
        }

        public byte[] GetBackgroundRandomImages(string brand)
        {
            return MD.GetInstance().GetBackgroundRandomImages(brand);
        }

        public byte[] GetOverlayImages(string brand)
        {
            return MD.GetInstance().GetOverlayImages(brand);
        }

        public byte[] GetImageWithAttribute(string folderColors, string folderIcon, string brand)
        {
            return MD.GetInstance().GetImageWithAttribute(folderColors, folderIcon, brand);
        }
    }
}
