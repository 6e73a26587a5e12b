/*
 * Read-only catalogue lookups: footwear filter values, orthotic products, categories and top
 * covers, additional modifications, single footwear and Torsalia rows, Torsalia colour and size
 * lists, and other products. Most methods open an OBDAVIOModel context and filter on ISACTIVE == 1
 * and, for product tables, PRODUCTSTATUS == 2. Several Torsalia methods work on the list from
 * GetAllActiveTorsaliaProducts instead of querying directly. Where a language table is used, its
 * rows are left-joined on a composite key and non-empty translated text replaces the base text.
 * Lists are often reduced to the first row per group key.
 */
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

using System.Transactions;

using System.Data.Entity;
using System.Data;
using System.Data.SqlClient;
using OrderingSystem.DataAccess;
using TeltaTec.Extensions;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        /// <summary>
        /// Gets a list of Footwear Search for the brand
        /// </summary>
        /// <param name="brand"></param>
        /// <returns>List of ProductFilter objects</returns>
        public List<ProductFilter> GetFootwearPropertyValueForBrand(string brand)
        {
            // Takes the footwear list from GetAllWebFootwareProducts, keeps rows whose brand name
            // equals the argument, and projects only the six columns the filters need.
            var allFties = GetAllWebFootwareProducts();
            var fwList = allFties
                .Where(w => w.WEBPRODUCTBRANDIDNAME == brand)
                .Select(w => new
                {
                    WEBPRODUCTBRANDID = w.WEBPRODUCTBRANDID,
                    PRODUCTGENDER = w.PRODUCTGENDER,
                    FOOTWEARCATEGORY = w.FOOTWEARCATEGORY,
                    WIDTHNAME = w.WIDTHNAME,
                    SHOESIZEID = w.SIZE,
                    COLORNAME = w.COLORNAME
                })
                .ToList();

            var footwearProducts = new List<ProductFilter>();
            // Gives one brand entry per WEBPRODUCTBRANDID. Every row already has the requested
            // brand name, so this is a single entry unless several brand ids share that name.
            var gFwList = fwList.GroupBy(g => g.WEBPRODUCTBRANDID).Select(m => m.First(r => r.WEBPRODUCTBRANDID == m.Key)).ToList();

            // With no matching products the grouped list is empty, so nothing is added and an
            // empty list is returned.
            if (gFwList != null)
            {
                // Filters are appended in a fixed order: brand, gender, category, width, size,
                // colour. Each ProductFilter gets the TypeParameter code, the value cast to int
                // and a string id.
                gFwList.ForEach(c => footwearProducts.Add(new ProductFilter((int)TypeParameter.FOOTWEAR_BRAND, c.WEBPRODUCTBRANDID, new Guid().ToString())));

                // Distinct on the in-memory list keeps each gender once, in first-seen order; for
                // example, genders 1, 2, 1 add two gender filters.
                var gGenFwList = fwList.Select(t => t.PRODUCTGENDER).Distinct().ToList();
                if (gGenFwList != null)
                    gGenFwList.ForEach(c => footwearProducts.Add(new ProductFilter((int)TypeParameter.FOOTWEAR_PRODUCTGENDER, (int)c, new Guid().ToString())));

                var gCatFwList = fwList.Select(t => t.FOOTWEARCATEGORY).Distinct().ToList();
                if (gCatFwList != null)
                    gCatFwList.ForEach(c => footwearProducts.Add(new ProductFilter((int)TypeParameter.FOOTWEAR_CATEGORY, (int)c, new Guid().ToString())));

                var gWdthFwList = fwList.Select(t => t.WIDTHNAME).Distinct().ToList();
                if (gWdthFwList != null)
                    gWdthFwList.ForEach(c => footwearProducts.Add(new ProductFilter((int)TypeParameter.FOOTWEAR_WIDTHS, (int)c, new Guid().ToString())));

                // SHOESIZEID was filled from the row's SIZE column, so the size filters carry size
                // values.
                var gSzFwList = fwList.Select(t => t.SHOESIZEID).Distinct().ToList();
                if (gSzFwList != null)
                    gSzFwList.ForEach(c => footwearProducts.Add(new ProductFilter((int)TypeParameter.FOOTWEAR_SIZE, (int)c, new Guid().ToString())));

                var gColFwList = fwList.Select(t => t.COLORNAME).Distinct().ToList();
                if (gColFwList != null)
                    gColFwList.ForEach(c => footwearProducts.Add(new ProductFilter((int)TypeParameter.FOOTWEAR_COLORS, (int)c, new Guid().ToString())));
            }

            return footwearProducts;
        }

        /// <summary>
        /// Gets a list of Orthotic Products - does NOT filter out what does not exist in Finale
        /// </summary>
        /// <returns>List of ORTHOTICPRODUCT objects</returns>
        public List<ORTHOTICPRODUCT> GetActiveOrthotics()
        {
            var context = new OBDAVIOModel();
            // Returns entity rows directly, with no mapping, grouping or language overlay.
            var orthoticProducts = context.ORTHOTICPRODUCT.Where(p => p.ISACTIVE == 1 && p.PRODUCTSTATUS == 2).ToList();
            return orthoticProducts;
        }

        /// <summary>
        /// Gets a list of Global Orthotic Products
        /// </summary>
        /// <returns>List of ORTHOTICPRODUCT objects</returns>
        public IList<ORTHOTICPRODUCT> GetGlobalOrthoticProducts()
        {
            var context = new OBDAVIOModel();
            // Entity Framework sends these captured locals as query parameters, whereas literal 1
            // and 2 in other methods are written into the SQL; both filter the same rows.
            var isActive = 1;
            var productStatus = 2;
            // ISGLOBAL == true narrows the active rows to the global ones.
            var orthoticProducts = context.ORTHOTICPRODUCT.Where(p => p.ISACTIVE == isActive && p.PRODUCTSTATUS == productStatus && p.ISGLOBAL == true).ToList();
            return orthoticProducts;
        }

        /// <summary>
        /// Gets a list of Orthotic Products by productId - does NOT filter out what does not exist in Finale
        /// </summary>
        /// <param name="productId"></param>
        /// <returns>List of ORTHOTICPRODUCT objects</returns>
        public IList<ORTHOTICPRODUCT> GetOrthoticListByProductId(string productId)
        {
            var context = new OBDAVIOModel();
            var isActive = 1;
            var productStatus = 2;
            // PRODUCTID is matched exactly; several rows can share it, so a list is returned.
            var orthoticProducts = context.ORTHOTICPRODUCT.Where(p => p.ISACTIVE == isActive && p.PRODUCTSTATUS == productStatus && p.PRODUCTID == productId).ToList();

            return orthoticProducts;
        }

        /// <summary>
        /// Gets a list of Orthotic Products categories - does NOT filter out what does not exist in Finale
        /// </summary>
        /// <returns>List of ORTHOTICCATEGORY objects</returns>
        public List<ORTHOTICCATEGORY> GetOrthoticCategories()
        {
            var context = new OBDAVIOModel();
            // Returns all categories, with no active or status filter.
            var orthoticCategories = context.ORTHOTICCATEGORY.AsQueryable().ToList();
            return orthoticCategories;
        }

        /// <summary>
        /// Gets orthotic category by category Id
        /// </summary>
        /// <returns>ORTHOTICCATEGORY object</returns>
        public ORTHOTICCATEGORY GetOrthoticCategoryById(Guid orthoticCategoryId)
        {
            var context = new OBDAVIOModel();
            // The column holds text, so the Guid is turned into its lowercase hyphenated string
            // before it is compared.
            var categoryId = orthoticCategoryId.ToString();
            // FirstOrDefault gives null when no category has this id.
            var orthoticCategory = context.ORTHOTICCATEGORY.AsQueryable().Where(o => o.ORTHOTICCATEGORYID == categoryId).FirstOrDefault();

            return orthoticCategory;
        }

        /// <summary>
        /// Gets active orthotic top covers
        /// </summary>
        /// <returns>List of ORTHOTICTOPCOVER objects</returns>
        public IList<ORTHOTICTOPCOVER> GetOrthoticTopCover()
        {
            var context = new OBDAVIOModel();
            var isActive = 1;
            // Top covers are filtered on ISACTIVE only; there is no PRODUCTSTATUS condition.
            var topCover = context.ORTHOTICTOPCOVER.Where(o => o.ISACTIVE == isActive).ToList();

            return topCover;
        }

        /// <summary>
        /// Gets orthotic top cover by top cover Id
        /// </summary>
        /// <returns>ORTHOTICTOPCOVER object</returns>
        public ORTHOTICTOPCOVER GetOrthoticTopCoverById(Guid topCoverId)
        {
            var context = new OBDAVIOModel();
            // There is no active check, so an inactive top cover is still found; the result is
            // null when no id matches.
            var topCover = context.ORTHOTICTOPCOVER.AsQueryable().Where(t => t.ORTHOTICTOPCOVERID == topCoverId.ToString()).FirstOrDefault();

            return topCover;
        }

        /// <summary>
        /// Gets a list of additional Modifications
        /// </summary>
        /// <returns>List of ADDMOD objects</returns>
        public List<ADDMOD> GetAdditionalModifications()
        {
            var context = new OBDAVIOModel();
            // Applies the same active and status filter as the other product lookups.
            var activeModifications = context.ADDMOD.Where(a => a.ISACTIVE == 1 && a.PRODUCTSTATUS == 2).ToList();
            return activeModifications;
        }

        /// <summary>
        /// Gets an additional Modification by Id
        /// </summary>
        /// <returns>ADDMOD object</returns>
        public ADDMOD GetAdditionalModificationsById(string addModId)
        {
            var context = new OBDAVIOModel();
            // Looks the row up by id alone, without the filter used by GetAdditionalModifications,
            // so an inactive or other-status modification is still returned; null when nothing
            // matches.
            var additionalModifications = context.ADDMOD.Where(a => a.ADDMODID == addModId).FirstOrDefault();
            return additionalModifications;
        }

        /// <summary>
        /// Gets Footwear Product details by ProdId
        /// </summary>
        /// <param name="productId"></param>
        /// <returns>FOOTWEARPRODUCT object</returns>
        public FOOTWEARPRODUCT GetFootwearByProductId(string productId)
        {
            // The query result replaces this object, so the caller gets null, not an empty
            // FOOTWEARPRODUCT, when no active row has this PRODUCTID.
            var footwearProduct = new FOOTWEARPRODUCT();

            using (var context = new OBDAVIOModel())
            {
                footwearProduct = context.FOOTWEARPRODUCT.Where(f => f.PRODUCTID == productId && f.ISACTIVE == 1 && f.PRODUCTSTATUS == 2).FirstOrDefault();
            }

            return footwearProduct;
        }

        /// <summary>
        /// Gets Torsalia Product details by ProdId
        /// </summary>
        /// <param name="productId"></param>
        /// <returns>TORSALIAPRODUCT object</returns>
        public TORSALIAPRODUCT GetTorsaliaByProductId(string productId)
        {
            var torsaliaProduct = new TORSALIAPRODUCT();

            using (var context = new OBDAVIOModel())
            {
                // Filters the List from GetAllActiveTorsaliaProducts in memory and checks the
                // active and status fields again on each row.
                var allProducts = GetAllActiveTorsaliaProducts();
                torsaliaProduct = allProducts.Where(f => f.PRODUCTID == productId && f.ISACTIVE == 1 && f.PRODUCTSTATUS == 2).FirstOrDefault();
            }

            // Null when no row matches the product id.
            return torsaliaProduct;
        }

        /// <summary>
        /// Gets a FootwearProduct details by weProdGuid
        /// </summary>
        /// <param name="weProdGuid"></param>
        /// <returns>FOOTWEARPRODUCT objects</returns>
        public FOOTWEARPRODUCT GetFootwearPropertyValueById(Guid weProdGuid)
        {
            var context = new OBDAVIOModel();
            var webProdId = weProdGuid.ToString();
            // A web product has one row per colour, size and width, and there is no ordering, so
            // which matching row is returned is up to the database.
            var footwearProducts = context.FOOTWEARPRODUCT.Where(p => p.WEBPRODUCTID == webProdId && p.ISACTIVE == 1 && p.PRODUCTSTATUS == 2).FirstOrDefault();

            return footwearProducts;
        }

        /// <summary>
        /// Gets a list of Footwear by FootwearProductId
        /// </summary>
        /// <param name="footwearGuid"></param>
        /// <returns>List of Footwear objects</returns>
        public List<Footwear> GetFootwearListByColor(string footwearGuid)
        {
            // The id is already a string, so it must match WEBPRODUCTID exactly as stored; no Guid
            // formatting takes place.
            var webProdId = footwearGuid;
            var footwearProducts = new List<FOOTWEARPRODUCT>();
            var lstwProductLanguage = new List<FOOTWEARPRODUCTLANGUAGE>();

            List<Footwear> returnList = null;
            using (var context = new OBDAVIOModel())
            {
                footwearProducts = context.FOOTWEARPRODUCT.Where(p => p.WEBPRODUCTID == webProdId && p.ISACTIVE == 1 && p.PRODUCTSTATUS == 2).ToList();
                if (footwearProducts != null)
                {
                    lstwProductLanguage = context.FOOTWEARPRODUCTLANGUAGE.ToList();
                    if (lstwProductLanguage != null)
                    {
                        // Uses the same four-part left join as the Guid overload: a product keeps
                        // fpLang null when no language row matches, and appears once per matching
                        // language row.
                        var wProducts =
                            from wp in footwearProducts
                            join wpLang in lstwProductLanguage on new { wp.WEBPRODUCTID, wp.PRODUCTID, wp.SIZE, wp.WIDTHNAME } equals
                            new { wpLang.WEBPRODUCTID, wpLang.PRODUCTID, wpLang.SIZE, wpLang.WIDTHNAME }
                            into feLang
                            from fpLang in feLang.DefaultIfEmpty()
                            select new { FootwearProd = wp, fpLang = fpLang };

                        var bp = wProducts.Select(fp => {
                            // A non-empty translated value overwrites the field on the entity; a
                            // null or empty one keeps the base text.
                            if ( fp.FootwearProd != null && fp.fpLang != null)
                            {
                                fp.FootwearProd.PRODUCTMODELIDNAME = string.IsNullOrEmpty(fp.fpLang?.PRODUCTMODELIDNAME) ? fp.FootwearProd.PRODUCTMODELIDNAME : fp.fpLang.PRODUCTMODELIDNAME;
                                fp.FootwearProd.WEBPRODUCTBRANDIDNAME = string.IsNullOrEmpty(fp.fpLang?.WEBPRODUCTBRANDIDNAME) ? fp.FootwearProd.WEBPRODUCTBRANDIDNAME : fp.fpLang.WEBPRODUCTBRANDIDNAME;
                                fp.FootwearProd.COLORNAMEDESC = string.IsNullOrEmpty(fp.fpLang?.COLORNAMEDESC) ? fp.FootwearProd.COLORNAMEDESC : fp.fpLang.COLORNAMEDESC;
                                fp.FootwearProd.PRODUCTGENDERDESC = string.IsNullOrEmpty(fp.fpLang?.PRODUCTGENDERDESC) ? fp.FootwearProd.PRODUCTGENDERDESC : fp.fpLang.PRODUCTGENDERDESC;
                                fp.FootwearProd.SIZEDESC = string.IsNullOrEmpty(fp.fpLang?.SIZEDESC) ? fp.FootwearProd.SIZEDESC : fp.fpLang.SIZEDESC;
                                fp.FootwearProd.WIDTHNAMEDESC = string.IsNullOrEmpty(fp.fpLang?.WIDTHNAMEDESC) ? fp.FootwearProd.WIDTHNAMEDESC : fp.fpLang.WIDTHNAMEDESC;
                                fp.FootwearProd.FOOTWEARCATEGORYDESC = string.IsNullOrEmpty(fp.fpLang?.FOOTWEARCATEGORYDESC) ? fp.FootwearProd.FOOTWEARCATEGORYDESC : fp.fpLang.FOOTWEARCATEGORYDESC;
                                fp.FootwearProd.CRSCOLORDESC = string.IsNullOrEmpty(fp.fpLang?.CRSCOLORDESC) ? fp.FootwearProd.CRSCOLORDESC : fp.fpLang.CRSCOLORDESC;
                                fp.FootwearProd.FEATURES = string.IsNullOrEmpty(fp.fpLang?.FEATURES) ? fp.FootwearProd.FEATURES : fp.fpLang.FEATURES;
                            }
                            return fp.FootwearProd;
                        });
                        // ToList runs the join and overlay once, so the mapping reads the
                        // translated entities.
                        footwearProducts = bp.ToList();
                    }
                }

                if (footwearProducts != null)
                {
                    var models = Mapper.Map<List<FOOTWEARPRODUCT>, List<Footwear>>(footwearProducts).ToList();
                    if (models != null)
                    {
                        // Keeps one entry per ColorNo, from the first row of each colour group.
                        var query = models.GroupBy(p => p.ColorNo)
                                        .Select(m => m.FirstOrDefault(p => p.ColorNo == m.Key))
                                        .ToList();

                        // Unlike the Guid overload, this copy also carries ColorCodeName,
                        // ColorCodeDesc and the three CrsColor fields; a null DefaultOrthoticId
                        // again becomes an empty string.
                        returnList = query.ToList().Select(p => new Footwear
                        {
                            WebProductId = p.WebProductId,
                            WebProductName = p.WebProductName,
                            BrandName = p.BrandName,
                            BrandId = p.BrandId,
                            ColorId = p.ColorId,
                            ColorNo = p.ColorNo,
                            ColorName = p.ColorName,
                            ColorCodeName = p.ColorCodeName,
                            ColorCodeDesc = p.ColorCodeDesc,
                            CrsColorId = p.CrsColorId,
                            CrsColorName = p.CrsColorName,
                            CrsColorDesc = p.CrsColorDesc,
                            FootwearCategoryId = p.FootwearCategoryId,
                            FootwearCategory = p.FootwearCategory,
                            Gender = p.Gender,
                            GenderId = p.GenderId,
                            SizeId = p.SizeId,
                            Size = p.Size,
                            SizeTypeId = p.SizeTypeId,
                            SizeType = p.SizeType,
                            WidthId = p.WidthId,
                            WidthName = p.WidthName,
                            Features = p.Features, 
                            DefaultOrthoticId = string.IsNullOrEmpty(p.DefaultOrthoticId) ? string.Empty : p.DefaultOrthoticId
                        }).ToList();
                    }
                }
            }
            return returnList;
        }

        
        /// <summary>
        /// Gets a list of torsalia Products
        /// </summary>
        /// <returns>List of TORSALIAPRODUCT objects</returns>
        public List<TORSALIAPRODUCT> GetActiveTorsaliaProducts()
        {
            var context = new OBDAVIOModel();
            var torsaliaProducts = new List<TORSALIAPRODUCT>();
            var lstTfProductLanguage = new List<TORSALIAPRODUCTLANGUAGE>();
            // Loads active rows with status 2 across all Torsalia products.
            torsaliaProducts = context.TORSALIAPRODUCT.Where(p => p.ISACTIVE == 1 && p.PRODUCTSTATUS == 2).ToList();
            if (torsaliaProducts != null)
            {
                // The whole TORSALIAPRODUCTLANGUAGE table is loaded, and the join runs in memory.
                lstTfProductLanguage = context.TORSALIAPRODUCTLANGUAGE.ToList();
                if (lstTfProductLanguage != null)
                {
                    // Left join on a seven-part key. WEBPRODUCTID, PRODUCTID, SIZE, COLORNAME,
                    // TORSALIA_COMPANY, SUPPORTSIZE and SUPPORTNUMBER must all match for a
                    // language row to apply; otherwise tfLang is null.
                    var tfProducts =
                      from tf in torsaliaProducts
                      join tfLang in lstTfProductLanguage on new { tf.WEBPRODUCTID, tf.PRODUCTID, tf.SIZE, tf.COLORNAME, tf.TORSALIA_COMPANY, tf.SUPPORTSIZE, tf.SUPPORTNUMBER } equals
                      new { tfLang.WEBPRODUCTID, tfLang.PRODUCTID, tfLang.SIZE, tfLang.COLORNAME, tfLang.TORSALIA_COMPANY, tfLang.SUPPORTSIZE, tfLang.SUPPORTNUMBER }
                        into tfLang
                      from tfProdLang in tfLang.DefaultIfEmpty()
                      select new { TorsaliaProd = tf, tfLang = tfProdLang };

                    // No null check is needed: with tfLang null, tfLang?.X is null, IsNullOrEmpty
                    // is true and the base value stays. A non-empty translation overwrites the
                    // field on the entity itself.
                    var thpt = tfProducts.Select(tf => {
                        tf.TorsaliaProd.WEBPRODUCT = string.IsNullOrEmpty(tf.tfLang?.WEBPRODUCT) ? tf.TorsaliaProd.WEBPRODUCT : tf.tfLang.WEBPRODUCT;
                        tf.TorsaliaProd.PRODUCTGENDERDESC = string.IsNullOrEmpty(tf.tfLang?.PRODUCTGENDERDESC) ? tf.TorsaliaProd.PRODUCTGENDERDESC : tf.tfLang.PRODUCTGENDERDESC;
                        tf.TorsaliaProd.COLORNAMEDESC = string.IsNullOrEmpty(tf.tfLang?.COLORNAMEDESC) ? tf.TorsaliaProd.COLORNAMEDESC : tf.tfLang.COLORNAMEDESC;
                        tf.TorsaliaProd.PRODUCTGENDERDESC = string.IsNullOrEmpty(tf.tfLang?.PRODUCTGENDERDESC) ? tf.TorsaliaProd.PRODUCTGENDERDESC : tf.tfLang.PRODUCTGENDERDESC;
                        tf.TorsaliaProd.PRODUCTDESC = string.IsNullOrEmpty(tf.tfLang?.PRODUCTDESC) ? tf.TorsaliaProd.PRODUCTDESC : tf.tfLang.PRODUCTDESC;
                        tf.TorsaliaProd.TORSALIADESCRIPTION = string.IsNullOrEmpty(tf.tfLang?.TORSALIADESCRIPTION) ? tf.TorsaliaProd.TORSALIADESCRIPTION : tf.tfLang.TORSALIADESCRIPTION;
                        tf.TorsaliaProd.SUPPORTNAMEDESC = string.IsNullOrEmpty(tf.tfLang?.SUPPORTNAMEDESC) ? tf.TorsaliaProd.SUPPORTNAMEDESC : tf.tfLang.SUPPORTNAMEDESC;
                        return tf.TorsaliaProd;
                    });
                    // ToList runs the join and overlay once; the returned list holds the changed
                    // entities.
                    torsaliaProducts = thpt.ToList();
                }
            }
            return torsaliaProducts;
        }

        /// <summary>
        /// Gets a list of TORSALIA Products
        /// </summary>
        /// <returns>List of Torsalia objects</returns>
        public List<Torsalia> GetWebTorsaliaProducts()
        {
            var allProducts = GetAllActiveTorsaliaProducts();
            // Anonymous types compare by value, so Distinct keeps each COLORNAMEDESC once; for
            // example, "Black", "Black", "Blue" give two entries.
            var query = allProducts.Select(p => new
            {
                ColorName = p.COLORNAMEDESC
            })
            .Distinct()
            .ToList();
            // Only ColorName is set on the returned Torsalia objects.
            var returnList = query.Select(p => new Torsalia
            {
                ColorName = p.ColorName
            }).ToList();
            return returnList;
        }

        /// <summary>
        /// Gets a list of torsalia Products by color and gender
        /// </summary>
        /// <returns>List of TORSALIAPRODUCT objects</returns>
        public List<TORSALIAPRODUCT> GetActiveTorsaliaProductsByColorGender(string color, int gender)
        {
            using (var context = new OBDAVIOModel())
            {
                // The gender filter is deferred and runs in memory over the helper's list when
                // ToList is reached below.
                var allProductsByGender = GetAllActiveTorsaliaProducts().Where(f => f.PRODUCTGENDER == gender);
                // Turns the colour name into its CRSCOLORID. If no CRSCOLOR row has that name,
                // FirstOrDefault yields the default value of the id type, and products are
                // compared against that value.
                var colorId = context.CRSCOLOR.Where(c => c.CRSCOLORNAME == color).Select(c => c.CRSCOLORID).FirstOrDefault();
                // A product matches when its COLORNAME equals the looked-up id and it passes the
                // active and status checks.
                var torsaliaProducts = allProductsByGender.Where(p => p.COLORNAME == colorId && p.ISACTIVE == 1 && p.PRODUCTSTATUS == 2).ToList();
                return torsaliaProducts;
            }
        }

        /// <summary>
        /// Gets a list of torsalia Product widths by color and gender
        /// </summary>
        /// <returns>List of TORSALIAPRODUCT objects</returns>
        public List<TORSALIAPRODUCT> GetTorsaliaWidthByColorGender(string color, int gender)
        {
            using (var context = new OBDAVIOModel())
            {
                // Uses the same gender and colour lookup and filters as
                // GetActiveTorsaliaProductsByColorGender, so both methods return the same rows for
                // the same arguments; there is no width grouping here.
                var allProductsByGender = GetAllActiveTorsaliaProducts().Where(f => f.PRODUCTGENDER == gender);
                var colorId = context.CRSCOLOR.Where(c => c.CRSCOLORNAME == color).Select(c => c.CRSCOLORID).FirstOrDefault();
                var torsaliaProducts = allProductsByGender.Where(p => p.COLORNAME == colorId && p.ISACTIVE == 1 && p.PRODUCTSTATUS == 2).ToList();
                return torsaliaProducts;
            }
        }

        /// <summary>
        /// Gets a list of torsalia Products
        /// </summary>
        /// <returns>List of Torsalia objects</returns>
        public List<Torsalia> GetActiveTorsalia()
        {
            // Starts as an empty list, so the method returns an empty list rather than null when
            // the mapped list is null.
            var torsaliaProducts = new List<Torsalia>();
            List<TORSALIAPRODUCT> activeTorsaliaProducts;
            activeTorsaliaProducts = GetAllActiveTorsaliaProducts();

            // Maps every row from GetAllActiveTorsaliaProducts to Torsalia models before grouping.
            var models = Mapper.Map<List<TORSALIAPRODUCT>, List<Torsalia>>(activeTorsaliaProducts).ToList();
            if (models != null)
            {
                // Keeps one entry per ColorName, built from the first row of each colour, so the
                // gender and web product fields come from that row only. For example, rows
                // Black/Men, Black/Women and Blue/Men give two entries, and Black carries Men.
                var query = models.GroupBy(p => p.ColorName)
                                .Select(m => m.FirstOrDefault(p => p.ColorName == m.Key))
                                .ToList();
                torsaliaProducts = query.ToList().Select(p => new Torsalia
                {
                    WebProductId = p.WebProductId,
                    WebProductName = p.WebProductName,
                    Gender = p.Gender,
                    GenderId = p.GenderId,
                    ColorId = p.ColorId,
                    ColorName = p.ColorName
                }).ToList();
            }

            return torsaliaProducts;
        }

        /// <summary>
        /// Gets a list of torsalia Products by colorId to get size descriptions, width and supportsize
        /// </summary>
        /// <param name="colorId"></param>
        /// <returns>List of Torsalia objects</returns>
        public List<Torsalia> GetTorsaliaSizeByColor(int colorId)
        {
            // Stays null unless the mapping branch assigns it.
            List<Torsalia> returnList = null;

            var torsaliaProducts = new List<TORSALIAPRODUCT>();
            var lstTfProductLanguage = new List<TORSALIAPRODUCTLANGUAGE>();
            using (var context = new OBDAVIOModel())
            {                
                // colorId is matched against COLORNAME in the database together with the active
                // and status filter; there is no gender filter.
                torsaliaProducts = context.TORSALIAPRODUCT.Where(p => p.COLORNAME == colorId && p.ISACTIVE == 1 && p.PRODUCTSTATUS == 2).ToList();
                if (torsaliaProducts != null)
                {
                    lstTfProductLanguage = context.TORSALIAPRODUCTLANGUAGE.ToList();
                    if (lstTfProductLanguage != null)
                    {
                        // Uses the same seven-part left join and overlay as
                        // GetActiveTorsaliaProducts, limited here to this colour's rows.
                        var tfProducts =
                          from tf in torsaliaProducts
                          join tfLang in lstTfProductLanguage on new { tf.WEBPRODUCTID, tf.PRODUCTID, tf.SIZE, tf.COLORNAME, tf.TORSALIA_COMPANY, tf.SUPPORTSIZE, tf.SUPPORTNUMBER } equals
                          new { tfLang.WEBPRODUCTID, tfLang.PRODUCTID, tfLang.SIZE, tfLang.COLORNAME, tfLang.TORSALIA_COMPANY, tfLang.SUPPORTSIZE, tfLang.SUPPORTNUMBER }
                            into tfLang
                          from tfProdLang in tfLang.DefaultIfEmpty()
                          select new { TorsaliaProd = tf, tfLang = tfProdLang };

                        var thpt = tfProducts.Select(tf => {
                            tf.TorsaliaProd.WEBPRODUCT = string.IsNullOrEmpty(tf.tfLang?.WEBPRODUCT) ? tf.TorsaliaProd.WEBPRODUCT : tf.tfLang.WEBPRODUCT;
                            tf.TorsaliaProd.PRODUCTGENDERDESC = string.IsNullOrEmpty(tf.tfLang?.PRODUCTGENDERDESC) ? tf.TorsaliaProd.PRODUCTGENDERDESC : tf.tfLang.PRODUCTGENDERDESC;
                            tf.TorsaliaProd.COLORNAMEDESC = string.IsNullOrEmpty(tf.tfLang?.COLORNAMEDESC) ? tf.TorsaliaProd.COLORNAMEDESC : tf.tfLang.COLORNAMEDESC;
                            tf.TorsaliaProd.PRODUCTGENDERDESC = string.IsNullOrEmpty(tf.tfLang?.PRODUCTGENDERDESC) ? tf.TorsaliaProd.PRODUCTGENDERDESC : tf.tfLang.PRODUCTGENDERDESC;
                            tf.TorsaliaProd.PRODUCTDESC = string.IsNullOrEmpty(tf.tfLang?.PRODUCTDESC) ? tf.TorsaliaProd.PRODUCTDESC : tf.tfLang.PRODUCTDESC;
                            tf.TorsaliaProd.TORSALIADESCRIPTION = string.IsNullOrEmpty(tf.tfLang?.TORSALIADESCRIPTION) ? tf.TorsaliaProd.TORSALIADESCRIPTION : tf.tfLang.TORSALIADESCRIPTION;
                            tf.TorsaliaProd.SUPPORTNAMEDESC = string.IsNullOrEmpty(tf.tfLang?.SUPPORTNAMEDESC) ? tf.TorsaliaProd.SUPPORTNAMEDESC : tf.tfLang.SUPPORTNAMEDESC;
                            return tf.TorsaliaProd;
                        });
                        torsaliaProducts = thpt.ToList();
                    }
                }

                if (torsaliaProducts != null)
                {
                    var models = Mapper.Map<List<TORSALIAPRODUCT>, List<Torsalia>>(torsaliaProducts).ToList();
                    if (models != null)
                    {
                        // Groups on the pair SizeDesc and SupportSize. Each group has a member
                        // equal to its key, so the Where keeps every group and the result holds
                        // one entry per distinct pair; for example, (S,1), (S,1), (S,2) give two
                        // entries.
                        var query = models.GroupBy(p => new { p.SizeDesc, p.SupportSize })
                                            .Where(m => m.FirstOrDefault(p => p.SizeDesc == m.Key.SizeDesc && p.SupportSize == m.Key.SupportSize) != null)
                                            .ToList();

                        // Size, SupportNumber and the other fields of each entry come from the
                        // first row of its group.
                        returnList = query.ToList().Select(p => new Torsalia
                        {
                            WebProductId = p.FirstOrDefault().WebProductId,
                            WebProductName = p.FirstOrDefault().WebProductName,
                            Gender = p.FirstOrDefault().Gender,
                            GenderId = p.FirstOrDefault().GenderId,
                            ColorId = p.FirstOrDefault().ColorId,
                            ColorName = p.FirstOrDefault().ColorName,
                            Size = p.FirstOrDefault().Size,
                            SizeDesc = p.FirstOrDefault().SizeDesc,
                            SupportSize = p.FirstOrDefault().SupportSize,
                            SupportNameDesc = p.FirstOrDefault().SupportNameDesc,
                            SupportNumber = p.FirstOrDefault().SupportNumber
                        }).ToList();
                    }
                }
            }

            // Null only when the mapped list was null.
            return returnList;
        }
        #region Other

        /// <summary>
        /// Gets a list of other products
        /// </summary>
        /// <returns>List of OtherProductItem objects</returns>
        public List<OtherProductItem> GetActiveOtherProdList()
        {
            // Starts as an empty list, so callers get an empty list, not null, when no row is
            // active.
            List<OtherProductItem> returnList = new List<OtherProductItem>();
            var otherProducts = new List<OTHERPRODUCT>();
            var lstOtherProdLanguage = new List<OTHERPRODUCTLANGUAGE>();
            using (var context = new OBDAVIOModel())
            {
                // In the default language the base text is used and the language table is not
                // read; otherwise translated text is overlaid.
                if (OBDAVIOAppGlobal.Functions.IsLanguageDefault())
                {
                    otherProducts = context.OTHERPRODUCT.Where(p => p.ISACTIVE == 1 && p.PRODUCTSTATUS == 2).ToList();
                    if (otherProducts != null)
                    {
                        // Builds items straight from the entity rows, with no Mapper step.
                        var models = (from eolp in otherProducts
                                      select new OtherProductItem
                                      {
                                          // ThumbnailImage falls back to the value
                                          // GetLocalizedValue returns for OBDAVIO_supplies_default
                                          // only when THUMBNAILIMAGE1 is null; an empty string is
                                          // kept as it is.
                                          WebProductId = eolp.WEBPRODUCTID,
                                          ProductDesc = eolp.OTHERPRODUCTDESCRIPTION,
                                          WebProductName = eolp.WEBPRODUCT,
                                          PRODUCTID = eolp.PRODUCTID,
                                          CategoryId = (int)eolp.CATEGORY,
                                          Category = eolp.CATEGORYDESC,
                                          ColorDesc = eolp.COLORNAMEDESC,
                                          SizeDesc = eolp.SIZEDESC,
                                          WidthDesc = eolp.WIDTHNAMEDESC,
                                          ThumbnailImage = eolp.THUMBNAILIMAGE1 ?? "OBDAVIO_supplies_default".GetLocalizedValue(),
                                          SmallThumbnailImage = eolp.THUMBNAILIMAGE2,
                                          DetailImage = eolp.DETAILIMAGE,
                                          PDFId = eolp.FILEDOWNLOAD
                                      }).ToList();
                        if (models != null)
                        {
                            // Keeps one item per CategoryId and PRODUCTID pair, from the first row
                            // of each group, so colour, size and width variants of a product
                            // collapse into one entry per category.
                            var query = models.GroupBy(p => new { p.CategoryId, p.PRODUCTID })
                                            .Where(m => m.FirstOrDefault(p => p.PRODUCTID == m.Key.PRODUCTID && p.CategoryId == m.Key.CategoryId) != null)
                                            .ToList();
                            returnList = query.ToList().Select(p => new OtherProductItem
                            {
                                WebProductId = p.FirstOrDefault().WebProductId,
                                ProductDesc = p.FirstOrDefault().ProductDesc,
                                WebProductName = p.FirstOrDefault().WebProductName,
                                PRODUCTID = p.FirstOrDefault().PRODUCTID,
                                CategoryId = p.FirstOrDefault().CategoryId,
                                Category = p.FirstOrDefault().Category,
                                ColorDesc = p.FirstOrDefault().ColorDesc,
                                SizeDesc = p.FirstOrDefault().SizeDesc,
                                WidthDesc = p.FirstOrDefault().WidthDesc,
                                ThumbnailImage = p.FirstOrDefault().ThumbnailImage ?? "OBDAVIO_supplies_default".GetLocalizedValue(),
                                SmallThumbnailImage = p.FirstOrDefault().SmallThumbnailImage,
                                DetailImage = p.FirstOrDefault().DetailImage,
                                PDFId = p.FirstOrDefault().PDFId
                            }).ToList();
                        }                            
                    }
                }
                else
                {
                    otherProducts = context.OTHERPRODUCT.Where(p => p.ISACTIVE == 1 && p.PRODUCTSTATUS == 2).ToList();
                    if (otherProducts != null)
                    {
                        // Loads the whole OTHERPRODUCTLANGUAGE table for an in-memory join.
                        lstOtherProdLanguage = context.OTHERPRODUCTLANGUAGE.ToList();
                        // Left join on a six-part key: a language row applies only when
                        // WEBPRODUCTID, PRODUCTID, SIZE, WIDTHNAME, COLORNAME and CATEGORY all
                        // match, and a product with no match keeps opLang null.
                        var otProducts =
                          from op in otherProducts
                          join opLang in lstOtherProdLanguage on new { op.WEBPRODUCTID, op.PRODUCTID, op.SIZE, op.WIDTHNAME, op.COLORNAME, op.CATEGORY } equals
                          new { opLang.WEBPRODUCTID, opLang.PRODUCTID, opLang.SIZE, opLang.WIDTHNAME, opLang.COLORNAME, opLang.CATEGORY }
                          into opLang
                          from opProdLang in opLang.DefaultIfEmpty()
                          select new { OtherProd = op, opLang = opProdLang };

                        // Description, category, colour, size and width texts take the translation
                        // when it is non-empty and otherwise keep the base row's text.
                        // WebProductName, the images and the file id are never translated. The
                        // query is deferred until the ToList below.
                        var OtProd = 
                            from op in otProducts
                          select new OtherProductItem
                          {
                              WebProductId = op.OtherProd.WEBPRODUCTID,
                              ProductDesc = string.IsNullOrEmpty(op.opLang?.OTHERPRODUCTDESCRIPTION) ? op.OtherProd.OTHERPRODUCTDESCRIPTION : op.opLang.OTHERPRODUCTDESCRIPTION,
                              WebProductName = op.OtherProd.WEBPRODUCT,
                              PRODUCTID = op.OtherProd.PRODUCTID,
                              CategoryId = (int)op.OtherProd.CATEGORY,
                              Category = string.IsNullOrEmpty(op.opLang?.CATEGORYDESC) ? op.OtherProd.CATEGORYDESC : op.opLang.CATEGORYDESC,
                              ColorDesc = string.IsNullOrEmpty(op.opLang?.COLORNAMEDESC) ? op.OtherProd.COLORNAMEDESC : op.opLang.COLORNAMEDESC,
                              SizeDesc = string.IsNullOrEmpty(op.opLang?.SIZEDESC) ? op.OtherProd.SIZEDESC : op.opLang.SIZEDESC,
                              WidthDesc = string.IsNullOrEmpty(op.opLang?.WIDTHNAMEDESC) ? op.OtherProd.WIDTHNAMEDESC : op.opLang.WIDTHNAMEDESC,
                              ThumbnailImage = op.OtherProd.THUMBNAILIMAGE1 ?? "OBDAVIO_supplies_default".GetLocalizedValue(),
                              SmallThumbnailImage = op.OtherProd.THUMBNAILIMAGE2,
                              DetailImage = op.OtherProd.DETAILIMAGE,
                              PDFId = op.OtherProd.FILEDOWNLOAD
                          };

                        if (OtProd != null)
                        {
                            // Runs the join and projection; a product with two matching language
                            // rows yields two items here.
                            var models = OtProd.ToList();
                            if (models != null)
                            {
                                // Uses the same grouping as the default-language branch, one item
                                // per category and product id. When a product has several joined
                                // rows, the first one decides the translated texts.
                                var query = models.GroupBy(p => new { p.CategoryId, p.PRODUCTID })
                                            .Where(m => m.FirstOrDefault(p => p.PRODUCTID == m.Key.PRODUCTID && p.CategoryId == m.Key.CategoryId) != null)
                                            .ToList();

                                returnList = query.ToList().Select(p => new OtherProductItem
                                {
                                    WebProductId = p.FirstOrDefault().WebProductId,
                                    ProductDesc = p.FirstOrDefault().ProductDesc,
                                    WebProductName = p.FirstOrDefault().WebProductName,
                                    PRODUCTID = p.FirstOrDefault().PRODUCTID,
                                    CategoryId = p.FirstOrDefault().CategoryId,
                                    Category = p.FirstOrDefault().Category,
                                    ColorDesc = p.FirstOrDefault().ColorDesc,
                                    SizeDesc = p.FirstOrDefault().SizeDesc,
                                    WidthDesc = p.FirstOrDefault().WidthDesc,
                                    ThumbnailImage = p.FirstOrDefault().ThumbnailImage ?? "OBDAVIO_supplies_default".GetLocalizedValue(),
                                    SmallThumbnailImage = p.FirstOrDefault().SmallThumbnailImage,
                                    DetailImage = p.FirstOrDefault().DetailImage,
                                    PDFId = p.FirstOrDefault().PDFId
                                }).ToList();

                            } //end if models list
                        } //end if oTProd
                    } //end if otherproducts
                } //end if else IsLanguageDefault            
            }
            // Empty when no row is active; otherwise one item per category and product id.
            return returnList;
        }
        #endregion Other
    }
}
