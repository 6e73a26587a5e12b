/*
 * Reads active footwear rows through OBDAVIOModel and reduces them to lists of distinct colours,
 * sizes, size types or widths. Each method opens its own context and filters on ISACTIVE == 1 and
 * PRODUCTSTATUS == 2, plus its own keys. It then maps the rows to Models.Footwear with Mapper,
 * groups them on one property, and copies the first row of each group into a new Footwear object.
 * GetFootwearListByColor first overlays translated text from FOOTWEARPRODUCTLANGUAGE onto the
 * entity rows before mapping. Each method returns null instead of a list when the mapped list is
 * null.
 */
using FirebirdSql.Data.FirebirdClient;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;

using OrderingSystem.DataAccess;

namespace OrderingSystem.Services.Classes {
    public partial class ProductDataService : IProductDataService {
    #region Footwear Type

        /// <summary>
        /// Gets a list of FootwearProducts by FootwearProductId
        /// </summary>
        /// <param name="footwearGuid"></param>
        /// <returns>List of FootwearProduct objects</returns>
        public List<Models.Footwear> GetFootwearListByColor(Guid footwearGuid) {
            // The GUID is compared as text, so WEBPRODUCTID must hold the lowercase, hyphenated
            // 8-4-4-4-12 form that Guid.ToString() produces; an uppercase or brace-wrapped value
            // in the column would not match.
            var webProdId = footwearGuid.ToString();
            var footwearProducts = new List<FOOTWEARPRODUCT>();
            var lstwProductLanguage = new List<FOOTWEARPRODUCTLANGUAGE>();
            List<Models.Footwear> returnList = null;
            using (var context = new OBDAVIOModel()) {
                // ToList runs the query while the context is open. Every colour, size and width
                // row of the web product is loaded here, and the grouping further down narrows
                // them to one per colour.
                footwearProducts = context.FOOTWEARPRODUCT.Where(p => p.WEBPRODUCTID == webProdId && p.ISACTIVE == 1 && p.PRODUCTSTATUS == 2).ToList();
                if (footwearProducts != null) {
                    // The whole language table is loaded and joined in memory, not in SQL, so this
                    // step reads every language row and not only those of this product.
                    lstwProductLanguage = context.FOOTWEARPRODUCTLANGUAGE.ToList();
                    if (lstwProductLanguage != null) {
                        // Left outer join on the key WEBPRODUCTID, PRODUCTID, SIZE, WIDTHNAME;
                        // anonymous types compare member by member, so all four must be equal.
                        // DefaultIfEmpty keeps a product with no language row, with fpLang null. A
                        // product with two matching language rows appears twice.
                        var wProducts =
                            from wp in footwearProducts
                            join wpLang in lstwProductLanguage on new { wp.WEBPRODUCTID, wp.PRODUCTID, wp.SIZE, wp.WIDTHNAME } equals
                            new { wpLang.WEBPRODUCTID, wpLang.PRODUCTID, wpLang.SIZE, wpLang.WIDTHNAME }
                            into feLang
                            from fpLang in feLang.DefaultIfEmpty()
                            select new { FootwearProd = wp, fpLang = fpLang };

                        var bp = wProducts.Select(fp => {
                            // Translated text replaces the base value only when it is present. For
                            // example, COLORNAMEDESC "Black" with a language value "Noir" becomes
                            // "Noir"; with a null or empty language value it stays "Black".
                            if (fp.FootwearProd != null && fp.fpLang != null) {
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
                            // The entity objects loaded from the context are changed in place and
                            // returned, so the mapping below reads the translated values from the
                            // same instances.
                            return fp.FootwearProd;
                        });
                        // ToList runs the deferred join and overlay once; the mapped rows come
                        // from this materialised list.
                        footwearProducts = bp.ToList();
                    }
                }

                if (footwearProducts != null) {
                    var models = Mapper.Map<List<FOOTWEARPRODUCT>, List<Models.Footwear>>(footwearProducts).ToList();
                    if (models != null) {
                        // Keeps one entry per ColorNo, namely the first mapped row in each colour
                        // group, in the order the rows came back. Rows with ColorNo 5, 5 and 7
                        // give two entries: the first ColorNo 5 row and the 7 row.
                        var query = models.GroupBy(p => p.ColorNo)
                                        .Select(m => m.FirstOrDefault(p => p.ColorNo == m.Key))
                                        .ToList();

                        // Only the listed fields are copied into the new objects, so any other
                        // property keeps its default; a null or empty DefaultOrthoticId becomes an
                        // empty string.
                        returnList = query.ToList().Select(p => new Models.Footwear {
                            WebProductId = p.WebProductId,
                            WebProductName = p.WebProductName,
                            BrandName = p.BrandName,
                            BrandId = p.BrandId,
                            ColorId = p.ColorId,
                            ColorNo = p.ColorNo,
                            ColorName = p.ColorName,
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
            // Null if the mapped list was null; otherwise one entry per colour.
            return returnList;
        }


        /// <summary>
        /// Gets a list of shoe sizes by color
        /// </summary>
        /// <param name="footwearGuid"></param>
        /// <param name="colorId"></param>
        /// <param name="shoeSizeTypeId"></param>
        /// <returns>List of FootwearProducts objects</returns>
        public List<Models.Footwear> GetFootwearSizeByColor(Guid footwearGuid, int colorId, int shoeSizeTypeId) {
            // Stays null unless the mapping branch below assigns it.
            List<Models.Footwear> returnList = null;

            var webProdId = footwearGuid.ToString();
            var footwearProducts = new List<FOOTWEARPRODUCT>();
            using (var context = new OBDAVIOModel()) {
                // colorId is matched against the COLORNAME column, and the size type against
                // SIZETYPE, so only one colour and one size type of the web product remain.
                footwearProducts = context.FOOTWEARPRODUCT.Where(p => p.WEBPRODUCTID == webProdId && p.COLORNAME == colorId && p.ISACTIVE == 1 && p.PRODUCTSTATUS == 2 && p.SIZETYPE == shoeSizeTypeId).ToList();
                if (footwearProducts != null) {
                    var models = Mapper.Map<List<FOOTWEARPRODUCT>, List<Models.Footwear>>(footwearProducts).ToList();
                    if (models != null) {
                        // Groups on Size alone. Every group GroupBy produces has a member whose
                        // Size equals the key, so the Where keeps them all and one entry results
                        // per distinct Size; for example, sizes 8, 8 and 9 give two entries.
                        var query = models.GroupBy(p => new { p.Size })
                                            .Where(m => m.FirstOrDefault(p => p.Size == m.Key.Size) != null)
                                            .ToList();

                        // Every field comes from the first row of its size group, so for a size
                        // sold in several widths the width fields belong to whichever row came
                        // first. DefaultOrthoticId is not copied here.
                        returnList = query.ToList().Select(p => new Models.Footwear
                        {
                            WebProductId = p.FirstOrDefault().WebProductId,
                            WebProductName = p.FirstOrDefault().WebProductName,
                            BrandName = p.FirstOrDefault().BrandName,
                            BrandId = p.FirstOrDefault().BrandId,
                            ColorId = p.FirstOrDefault().ColorId,
                            ColorNo = p.FirstOrDefault().ColorNo,
                            ColorName = p.FirstOrDefault().ColorName,
                            FootwearCategoryId = p.FirstOrDefault().FootwearCategoryId,
                            FootwearCategory = p.FirstOrDefault().FootwearCategory,
                            Gender = p.FirstOrDefault().Gender,
                            GenderId = p.FirstOrDefault().GenderId,
                            SizeId = p.FirstOrDefault().SizeId,
                            Size = p.FirstOrDefault().Size,
                            SizeTypeId = p.FirstOrDefault().SizeTypeId,
                            SizeType = p.FirstOrDefault().SizeType,
                            WidthId = p.FirstOrDefault().WidthId,
                            WidthName = p.FirstOrDefault().WidthName,
                            Features = p.FirstOrDefault().Features
                        }).ToList();                        
                    }
                }
            }
            return returnList;
        }
        #endregion Footwear Group

        /// <summary>
        /// Gets a list of Footwear Size Type for Size 
        /// </summary>
        /// <returns>List of FootwearProducts objects</returns>
        public List<Models.Footwear> GetFootwearSizeTypeBySize() {
            List<Models.Footwear> returnList = null;

            var footwearProducts = new List<FOOTWEARPRODUCT>();
            using (var context = new OBDAVIOModel()) {
                // There is no web product filter, so every active footwear row is loaded and then
                // reduced to one per size type.
                footwearProducts = context.FOOTWEARPRODUCT.Where(p => p.ISACTIVE == 1 && p.PRODUCTSTATUS == 2).ToList();
                if (footwearProducts != null) {
                    var models = Mapper.Map<List<FOOTWEARPRODUCT>, List<Models.Footwear>>(footwearProducts).ToList();
                    if (models != null) {
                        // Keeps one entry per SizeTypeId from the first row of each group; the
                        // product, colour and size fields describe that single row, not the size
                        // type as a whole.
                        var query = models.GroupBy(p => p.SizeTypeId)
                                        .Select(m => m.FirstOrDefault(p => p.SizeTypeId == m.Key))
                                        .ToList();

                        returnList = query.ToList().Select(p => new Models.Footwear {
                            WebProductId = p.WebProductId,
                            WebProductName = p.WebProductName,
                            BrandName = p.BrandName,
                            BrandId = p.BrandId,
                            ColorId = p.ColorId,
                            ColorNo = p.ColorNo,
                            ColorName = p.ColorName,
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
                            Features = p.Features
                        }).ToList();
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Gets a list of shoe widths by color, size-type, size
        /// </summary>
        /// <param name="footwearGuid"></param>
        /// <param name="colorId"></param>
        /// <param name="shoeSizeTypeId"></param>
        /// <param name="shoeSize"></param>
        /// <returns>List of FootwearProducts objects</returns>
        public List<Models.Footwear> GetFootwearSizeByWidth(Guid footwearGuid, int colorId, int shoeSizeTypeId, int shoeSize) {
            List<Models.Footwear> returnList = null;

            var webProdId = footwearGuid.ToString();
            var footwearProducts = new List<FOOTWEARPRODUCT>();
            using (var context = new OBDAVIOModel()) {
                // All six conditions must hold, which leaves the rows for one size in one colour
                // and size type; these differ only by width.
                footwearProducts = context.FOOTWEARPRODUCT.Where(p => p.WEBPRODUCTID == webProdId && p.COLORNAME == colorId && p.ISACTIVE == 1 && p.PRODUCTSTATUS == 2 && p.SIZETYPE == shoeSizeTypeId && p.SIZE == shoeSize).ToList();
                if (footwearProducts != null) {
                    var models = Mapper.Map<List<FOOTWEARPRODUCT>, List<Models.Footwear>>(footwearProducts).ToList();
                    if (models != null) {
                        // Groups on WidthNameDesc, the width description text, not on WidthId. Two
                        // width ids that share a description collapse into one entry, and rows
                        // with a null description form one group of their own.
                        var query = models.GroupBy(p => p.WidthNameDesc)
                                            .Select(m => m.FirstOrDefault(p => p.WidthNameDesc == m.Key))
                                            .ToList();

                        returnList = query.ToList().Select(p => new Models.Footwear {
                            WebProductId = p.WebProductId,
                            WebProductName = p.WebProductName,
                            BrandName = p.BrandName,
                            BrandId = p.BrandId,
                            ColorId = p.ColorId,
                            ColorNo = p.ColorNo,
                            ColorName = p.ColorName,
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
                            Features = p.Features
                        }).ToList();
                    }
                }
            }
            return returnList;
        }
    }
}
