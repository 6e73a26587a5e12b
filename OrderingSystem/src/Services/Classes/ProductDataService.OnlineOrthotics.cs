/*
 * Reads orthotic catalogue data from an OnlineOrderContext: top cover lengths and top covers per
 * country and sales type, orthotic products with localized text, single product details, active
 * rankings and report graphs. Most methods first resolve the country argument by matching either
 * its alpha ISO code or its stored country id, then filter tables by the resolved COUNTRYID.
 * Localized text comes either from a left join on language rows, where a non-empty translated
 * value replaces the base column, or from a mapping manager call. Several results are deferred
 * queries, so the context must stay open until the caller enumerates them.
 */
#region Namespaces

using Microsoft.Reporting.WinForms;
using OrderingSystem.Models;
using OrderingSystem.Models.ViewModels;
using OrderingSystem.Services.Interfaces;
using OrderingSystem.Utilities;
using OrderingSystem.Utilities.Constants;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Entity;
using PargesLanguageResource;
using OrderingSystem.Context;
using System.ComponentModel.DataAnnotations;

#endregion

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        /// <summary>
        /// get Orthotic Top Cover Lengths
        /// </summary>
        /// <param name="c"></param>
        /// <param name="country"></param>
        /// <param name="salesType"></param>
        /// <returns></returns>
        public IEnumerable<OrthoticTopCoverLength> GetOrthoticTopCoverLengths(OnlineOrderContext c, string country, long? salesType)
        {
            // Either form of country code is accepted, so callers may pass the ISO code or the
            // stored id. An unmatched value makes the method return null rather than an empty
            // sequence.
            var asCountry = c.COUNTRY.FirstOrDefault(x => x.ALPHAISOCODE == country || x.COUNTRYID == country);

            if (asCountry != null)
            {
                IQueryable<ORTHOTICTOPCOVERLENGTHIMAGE> orthoticTopCoverLengths;

                // Only the regular-customer sales type uses the regular-customer mapping. Any
                // other value, including a null salesType, falls through to the all-customers
                // mapping.
                if (salesType == HltSalesTypes.RegularCustomer)
                {
                    // Reshapes the country mapping rows into image entities, using the raw
                    // material id as the top cover length id. The result stays an IQueryable, so
                    // nothing is read from the database yet.
                    orthoticTopCoverLengths = (from rc in RawMaterialMappingManager.ReturnCountryMappingQueryable((DbContext)c, RawMaterialTableTypes.ORTHOTICTOPCOVERLENGTHIMAGE, asCountry.COUNTRYID, SalesTypes.RegularCustomer)
                                               select new ORTHOTICTOPCOVERLENGTHIMAGE
                                               {
                                                   TOPCOVERLENGTHID = rc.RAWMATERIALID,
                                                   DETAILIMAGE = rc.DETAILIMAGE,
                                                   THUMBNAILIMAGE = rc.THUMBNAILIMAGE,
                                                   IMAGEDESCRIPTION = rc.DESCRIPTION
                                               });
                }
                else
                {
                    // Same projection as the regular-customer branch, built from the all-customers
                    // mapping.
                    orthoticTopCoverLengths = (from rc in RawMaterialMappingManager.ReturnCountryMappingQueryable((DbContext)c, RawMaterialTableTypes.ORTHOTICTOPCOVERLENGTHIMAGE, asCountry.COUNTRYID, SalesTypes.AllCustomers)
                                               select new ORTHOTICTOPCOVERLENGTHIMAGE
                                               {
                                                   TOPCOVERLENGTHID = rc.RAWMATERIALID,
                                                   DETAILIMAGE = rc.DETAILIMAGE,
                                                   THUMBNAILIMAGE = rc.THUMBNAILIMAGE,
                                                   IMAGEDESCRIPTION = rc.DESCRIPTION
                                               });
                }

                // Selects this country's top covers whose length id appears in the mapped set.
                // Each one becomes the DefaultTopCover of its length in the join below.
                var topCoverLengths = from otc in c.ORTHOTICTOPCOVER
                                      where orthoticTopCoverLengths.Any(i => i.TOPCOVERLENGTHID == otc.TOPCOVERLENGTHID) && otc.COUNTRYID == asCountry.COUNTRYID
                                      select otc;

                // ToList materializes this set, so the joins that follow run in memory. A length
                // row appears only when a matching orthotic product exists for its WEBPRODUCTID.
                var lengthList = (from otcl in c.ORTHOTICTOPCOVERLENGTH
                                  join wop in c.ORTHOTICPRODUCT on otcl.WEBPRODUCTID equals wop.WEBPRODUCTID
                                  select new
                                  {
                                      otcl.TOPCOVERLENGTHID,
                                      otcl.WEBPRODUCTID,
                                      otcl.TOPCOVERLENGTHNAME,
                                      otcl.TOPCOVERLENGTHNAMEDESC,
                                      otcl.PRODUCTID,
                                      otcl.PRODUCTNUMBER
                                  }).ToList();

                // Two left joins follow. A length with no mapped image gets null images, and a
                // length with no country top cover gets a null DefaultTopCover. A length that
                // matches several images and several top covers yields one row per pair, e.g. 2
                // images and 3 top covers give 6 rows.
                var allTopCoverLengths = from p in lengthList
                                         join i in orthoticTopCoverLengths on p.TOPCOVERLENGTHID equals i.TOPCOVERLENGTHID into g1
                                         join d in topCoverLengths on p.TOPCOVERLENGTHID equals d.TOPCOVERLENGTHID into g2
                                         from k1 in g1.DefaultIfEmpty()
                                         from k2 in g2.DefaultIfEmpty()
                                         select new OrthoticTopCoverLength
                                         {
                                             // Guid.Parse throws a FormatException for any id not
                                             // in GUID form. TOPCOVERLENGTHNAME.Value throws if
                                             // that column is null.
                                             TopCoverLengthId = Guid.Parse(p.TOPCOVERLENGTHID),
                                             Id = p.TOPCOVERLENGTHNAME.Value,
                                             OrthoticId = Guid.Parse(p.WEBPRODUCTID),
                                             Name = p.TOPCOVERLENGTHNAMEDESC,
                                             ThumbnailImage = k1?.THUMBNAILIMAGE,
                                             DetailImage = k1?.DETAILIMAGE,
                                             ProductId = Guid.Parse(p.PRODUCTID),
                                             ProductNumber = p.PRODUCTNUMBER,
                                             DefaultTopCover = k2,
                                         };

                // The whole chain is deferred. The in-memory join, and the two database queries it
                // enumerates, run only when the caller enumerates the result. Rows are sorted by
                // the Id taken from TOPCOVERLENGTHNAME.
                return allTopCoverLengths.OrderBy(t => t.Id);
            }

            return null;
        }



        /// <summary>
        /// get Orthotic Top Covers
        /// </summary>
        /// <param name="c"></param>
        /// <param name="country"></param>
        /// <param name="salesType"></param>
        /// <returns></returns>
        public IEnumerable<OrthoticTopCover> GetOrthoticTopCovers(OnlineOrderContext c, string country, long? salesType)
        {
            try
            {

                // Unlike the length lookup, an unknown country does not end the method. It widens
                // every source table to all rows instead.
                var asCountry = c.COUNTRY.FirstOrDefault(x => x.ALPHAISOCODE == country || x.COUNTRYID == country);

                IQueryable<ORTHOTICTOPCOVER> orthoticTopCovers;
                IQueryable<ORTHOTICTOPCOVERIMAGE> orthoticTopCoverImages;
                IQueryable<ORTHOTICTOPCOVERLANGUAGE> orthoticTopCoverLanguages;

                if (asCountry != null)
                {
                    // Rows with a null COUNTRYID are shared by all countries, so they are kept
                    // alongside the country's own image and language rows.
                    orthoticTopCoverImages = c.ORTHOTICTOPCOVERIMAGE.Where(i => i.COUNTRYID == null || i.COUNTRYID == asCountry.COUNTRYID);
                    orthoticTopCoverLanguages = c.ORTHOTICTOPCOVERLANGUAGE.Where(i => i.COUNTRYID == null || i.COUNTRYID == asCountry.COUNTRYID);
                    // Top covers themselves have no shared rows, so only this country's rows are
                    // kept.
                    orthoticTopCovers = c.ORTHOTICTOPCOVER.Where(x => x.COUNTRYID == asCountry.COUNTRYID);
                }

                else
                {
                    // No country was found, so every row of the three tables is used.
                    orthoticTopCoverImages = c.ORTHOTICTOPCOVERIMAGE;
                    orthoticTopCoverLanguages = c.ORTHOTICTOPCOVERLANGUAGE;
                    orthoticTopCovers = c.ORTHOTICTOPCOVER;
                }

                // The where clause filters by COUNTRYID only when asCountry was found, so an unknown
                // country falls through to the unfiltered sets set up above.
                var countryId = asCountry?.COUNTRYID;
                // Product, image and language are each left-joined, so a top cover with several
                // image or language rows appears once per combination. Rows with an empty
                // TOPCOVERNAME are dropped. So is any row whose description equals
                // AppConstants.TOPCOVERSETTING, compared without regard to case.
                var op = from oc in orthoticTopCovers
                         join wop in c.ORTHOTICPRODUCT on oc.WEBPRODUCTID equals wop.WEBPRODUCTID into opJoin
                         from wop in opJoin.DefaultIfEmpty()
                         where (countryId == null || oc.COUNTRYID == countryId) && oc.TOPCOVERNAME != null && oc.TOPCOVERNAME != string.Empty && oc.TOPCOVERDESCRIPTION.ToLower() != AppConstants.TOPCOVERSETTING.ToLower()
                         join t in orthoticTopCoverImages on oc.TOPCOVERID equals t.TOPCOVERID into j1
                         from t in j1.DefaultIfEmpty()
                         join tl in orthoticTopCoverLanguages on oc.TOPCOVERID equals tl.TOPCOVERID into j2
                         from tl in j2.DefaultIfEmpty()
                         select new { OrthoticId = oc.WEBPRODUCTID, OrthoticTopCoverProd = oc, dimgs = t, otcLang = tl };



                // Count runs its own query. The query in op is then executed again by ToList
                // below, and a third time by the OrthoticId lookup further down.
                if (op.Count() == 0)
                {
                    var list = new List<OrthoticTopCover>();
                    return list;
                }

                // This projection runs in memory after ToList. Convert.ToInt32 needs TOPCOVERNAME
                // to hold an integer string, and Boolean.Parse needs the conflict indicators to
                // print as True or False; any other value throws to the caller. Convert.ToBoolean
                // turns a null indicator into false.
                var alltc = op.ToList().Select(p => new OrthoticTopCover
                {
                    Id = Guid.Parse(p.OrthoticTopCoverProd.TOPCOVERID),
                    Name = p.OrthoticTopCoverProd.TOPCOVERNAME,
                    Description = p.OrthoticTopCoverProd.TOPCOVERDESCRIPTION,
                    ThumbnailImage = p.dimgs.THUMBNAILIMAGE,
                    DetailImage = p.dimgs.DETAILIMAGE,
                    Top = p.OrthoticTopCoverProd.TOP,
                    Arch = p.OrthoticTopCoverProd.ARCH,
                    Heel = p.OrthoticTopCoverProd.HEEL,
                    TopCovlerSelection = p.OrthoticTopCoverProd.TOPCOVERSELECTION,
                    TopCoverLengthSelection = p.OrthoticTopCoverProd.TOPCOVERLENGTHSELECTION,
                    TopCoverId = Convert.ToInt32(p.OrthoticTopCoverProd.TOPCOVERNAME),
                    ProductId = Guid.Parse(p.OrthoticTopCoverProd.PRODUCTID),
                    ProductNumber = p.OrthoticTopCoverProd.PRODUCTNUMBER,
                    PostSKU = p.OrthoticTopCoverProd.POSTSKU,
                    PostLength = p.OrthoticTopCoverProd.POSTLENGTH,
                    PostMaterial = p.OrthoticTopCoverProd.POSTMATERIAL,
                    PostThickness = p.OrthoticTopCoverProd.POSTTHICKNESS,
                    TopCoverImageIndicator = Convert.ToBoolean(p.OrthoticTopCoverProd.TOPCOVERIMAGEINDICATOR),
                    DynamicInsoleIndicator = Convert.ToBoolean(p.OrthoticTopCoverProd.DYNAMICINSOLEINDICATOR),
                    RankId = p.OrthoticTopCoverProd.RANKID,
                    LengthConflictIndicator = Boolean.Parse(p.OrthoticTopCoverProd.LENGTHCONFLICTINDICATOR.ToString()),
                    WidthConflictIndicator = Boolean.Parse(p.OrthoticTopCoverProd.WIDTHCONFLICTINDICATOR.ToString()),
                    DefaultTopCover = p.OrthoticTopCoverProd.DEFAULTTOPCOVER,
                }).ToList();

                
                // Only the first row's PostMaterial drives the expansion into variants. A null
                // value, or the "_" marker, means no extra variants are built.
                if (alltc[0].PostMaterial != null && alltc[0].PostMaterial != "_")
                {
                    // Quotes are stripped before splitting on commas. For example, "R1,R3,R8"
                    // wrapped in quotes becomes {"R1","R3","R8"}.
                    var postMaterials = alltc[0].PostMaterial.Replace("\"", "").Split(',');

                    // With a single material no variants are built, because entry 0 is never
                    // cloned.
                    if (postMaterials.Length > 1)
                    {
                        OrthoticTopCover otc;

                        // OrthoticId is read from the first query row in a separate round trip.
                        // The rows built by the projection above do not set OrthoticId.
                        var orthoticId = op.Select(o => o.OrthoticId).FirstOrDefault();
                        // for this orthotic, we want to get all the different top covers, depending upon the top cover material options available
                        for (var i = 1; i <= postMaterials.Length - 1; i++)
                        {
                            // Each clone copies the first row's fields. WebTopCoverId replaces the
                            // last character of PostSKU with the loop index, e.g. PostSKU "TC10"
                            // with i = 2 gives "TC12". PostSKU must be non-empty for the Substring
                            // call.
                            otc = new OrthoticTopCover
                            {
                                OrthoticId = orthoticId,
                                WebTopCoverId = $"{alltc[0].PostSKU.Substring(0, alltc[0].PostSKU.Length - 1)}{i}",
                                TopCoverMaterialSku = alltc[0].PostSKU,
                                TopCoverMaterials = alltc[0].PostMaterial + "_#A9A9A9,brown,_-,lightgrey,_Mittelfuß Erhöhung,_Ferseneinlage",
                                Id = alltc[0].Id,
                               Name= alltc[0].Name,
                               Description =alltc[0].Description,
                          Top=alltc[0].Top ,
          Arch = alltc[0].Arch  ,
       Heel = alltc[0].Heel,
       TopCovlerSelection = alltc[0].TopCovlerSelection,
      TopCoverLengthSelection = alltc[0].TopCoverLengthSelection,
            TopCoverId = alltc[0].TopCoverId,
       ProductId = alltc[0].ProductId,
         ProductNumber = alltc[0].ProductNumber,
       TopCoverImageIndicator = alltc[0].TopCoverImageIndicator,
            DynamicInsoleIndicator = alltc[0].DynamicInsoleIndicator,
       RankId = alltc[0].RankId,
     LengthConflictIndicator = alltc[0].LengthConflictIndicator,
             WidthConflictIndicator = alltc[0].WidthConflictIndicator,
             DefaultTopCover = alltc[0].DefaultTopCover,
                            };

                            // The material code sets the post fields. R8 alone gets length "95"
                            // and the other three codes get "75", all with thickness "3.5". Only
                            // R3 carries over the first row's images.
                            switch (postMaterials[i])
                            {
                                case "R3":
                                    otc.ThumbnailImage = alltc[0].ThumbnailImage;
                                    otc.DetailImage = alltc[0].DetailImage;
                                    otc.PostMaterial = "R3";
                                    otc.PostLength = "75";
                                    otc.PostThickness = "3.5";
                                    break;

                                case "R4":
                                    otc.PostMaterial = "R4";
                                    otc.PostLength = "75";
                                    otc.PostThickness = "3.5";
                                    break;

                                case "R7":
                                    otc.PostMaterial = "R7";
                                    otc.PostLength = "75";
                                    otc.PostThickness = "3.5";
                                    break;

                                case "R8":
                                    otc.PostMaterial = "R8";
                                    otc.PostLength = "95";
                                    otc.PostThickness = "3.5";
                                    break;

                                // An unrecognized code skips the Add below, so no clone is
                                // produced for it and the loop moves on to the next index.
                                default:
                                    continue;
                            }

                            // Clones are added after the database rows, so alltc[0] remains the
                            // original first row.
                            alltc.Add(otc);
                        }
                    }
                }

                // Reached with at least one row, since the empty case returned earlier.
                // alltc[0].TopCoverMaterials may still be unset, so the list is returned as it is
                // in that case.
                if (alltc.Count <= 0 || alltc[0].TopCoverMaterials == null) return alltc;
                // TopCoverMaterials is split on commas so that single entries can be rewritten.
                var color = alltc[0].TopCoverMaterials.Split(',');
                // The rewrite happens only when exactly one entry contains "colorless". With zero
                // or several such entries, the list is left as it is.
                if (color.Where(t => t.Contains("colorless")).ToArray().Length == 1)
                {
                    for (var i = 0; i < color.Length; i++)
                    {
                        if (!color[i].Contains("colorless")) continue;
                        // If the matching entry is last, its "colorless" becomes "clear".
                        // Otherwise the next entry, with "luft" replaced by "clear", is appended
                        // to it after a comma, and the next entry also stays in place. For
                        // example, {"a","colorless","luft"} becomes
                        // {"a","colorless,clear","luft"}.
                        if (color.Length == i + 1)
                            color[i] = color[i].Replace("colorless", "clear");
                        else
                            color[i] = $"{color[i]},{color[i + 1].Replace("luft", "clear")}";
                        break;
                    }
                }

                // Joining on commas restores the string form, so the example gives
                // "a,colorless,clear,luft". Only the first item's value is rewritten.
                alltc[0].TopCoverMaterials = string.Join(",", color);

                return alltc;
            }
            catch (Exception exception)
            {

                throw exception;
            }
        }




        /// <summary>
        /// Get Orthotic Products by Parent Ids
        /// </summary>
        /// <param name="c"></param>
        /// <param name="parentId"></param>
        /// <param name="country"></param>
        /// <param name="salesType"></param>
        /// <returns></returns>
        public IEnumerable<OrthoticItem> GetOrthoticProducts(OnlineOrderContext c, string parentId, string country, long? salesType)
        {
            // The country is resolved to the stored id used in the COUNTRYID filter below.
            var asCountry = c.COUNTRY.FirstOrDefault(x => x.ALPHAISOCODE == country || x.COUNTRYID == country);

            // Language rows are left-joined by LANGUAGEID alone, so a product with no language row
            // still appears with a null opLang. Only echo-visible products of the country are
            // kept. A null or empty parentId, or one equal to Guid.Empty's string form, selects
            // products with no PARENTID. Any other parentId selects that parent's children.
            var items = from x in c.ORTHOTICPRODUCT
                        join otcl in c.ORTHOTICPRODUCTLANGUAGE on x.LANGUAGEID equals otcl.LANGUAGEID into joinL
                        from otcl in joinL.DefaultIfEmpty()
                        where x.COUNTRYID == asCountry.COUNTRYID && x.ISECHOVISIBLE == true && (x.PARENTID == null && (string.IsNullOrEmpty(parentId) || parentId == Guid.Empty.ToString()) || x.PARENTID == parentId)
                        select new
                        {
                            OrthoticProd = x,
                            opLang = otcl
                        };

            // Materializing here lets the translation fallbacks below run in memory on the loaded
            // entities.
            var itemList = items.ToList();

            // On each loaded product entity, the name, type description, thickness and top cover
            // length description are overwritten in place with the translated value when it is
            // non-empty. ToList forces this to run immediately.
            itemList.Select(op =>
            {
                op.OrthoticProd.WEBPRODUCTNAME = !string.IsNullOrEmpty(op.opLang?.WEBPRODUCTNAME) ? op.opLang.WEBPRODUCTNAME : op.OrthoticProd.WEBPRODUCTNAME;
                op.OrthoticProd.ORTHOTICTYPEDESC = !string.IsNullOrEmpty(op.opLang?.ORTHOTICTYPEDESC) ? op.opLang.ORTHOTICTYPEDESC : op.OrthoticProd.ORTHOTICTYPEDESC;
                op.OrthoticProd.THICKNESSNAME = !string.IsNullOrEmpty(op.opLang?.THICKNESSNAME) ? op.opLang.THICKNESSNAME : op.OrthoticProd.THICKNESSNAME;
                op.OrthoticProd.TOPCOVERLENGTHNAMEDESC = !string.IsNullOrEmpty(op.opLang?.TOPCOVERLENGTHNAMEDESC) ? op.opLang.TOPCOVERLENGTHNAMEDESC : op.OrthoticProd.TOPCOVERLENGTHNAMEDESC;
                op.OrthoticProd.THICKNESSNAME = op.OrthoticProd.THICKNESSNAME;
                op.OrthoticProd.ORTHOTICTYPEDESC = op.OrthoticProd.ORTHOTICTYPEDESC;
                op.OrthoticProd.TOPCOVERLENGTHNAMEDESC = op.OrthoticProd.TOPCOVERLENGTHNAMEDESC;
                return op.OrthoticProd;
            }).ToList();

            // The same translated-or-base fallback is applied to name and type description.
            // ORTHOTICTYPE.Value needs a non-null type. Distinct relies on OrthoticItem's own
            // equality. The sequence is evaluated lazily over the in-memory list whenever the
            // caller enumerates it.
            var lstItems = itemList.Select(op => new OrthoticItem
            {
                WebProductId = op.OrthoticProd.WEBPRODUCTID,
                WebProductName = !string.IsNullOrEmpty(op.opLang?.WEBPRODUCTNAME) ? op.opLang.WEBPRODUCTNAME : op.OrthoticProd.WEBPRODUCTNAME,
                OrthoticTypeId = op.OrthoticProd.ORTHOTICTYPE.Value,
                OrthoticTypeDesc = !string.IsNullOrEmpty(op.opLang?.ORTHOTICTYPEDESC) ? op.opLang.ORTHOTICTYPEDESC : op.OrthoticProd.ORTHOTICTYPEDESC,
                ShoeSelection = op.OrthoticProd.SHOESELECTION,
                PatientSelection = op.OrthoticProd.PATIENTSELECTION
            }).Distinct();


            return lstItems;
        }




        /// <summary>
        /// get Product Information By Product Id
        /// </summary>
        /// <param name="c"></param>
        /// <param name="webProductId"></param>
        /// <param name="country"></param>
        /// <param name="salesType"></param>
        /// <returns></returns>
        public ORTHOTICPRODUCT GetOrthoticProductInformationByProductId(OnlineOrderContext c, string webProductId, string country, long? salesType)
        {
            // If any home page button references this web product, ISBUTTON is set to true below.
            var button = c.HOMEPAGEBUTTON.FirstOrDefault(x => x.WEBPRODUCTID == webProductId);

            var asCountry = c.COUNTRY.FirstOrDefault(x => x.ALPHAISOCODE == country || x.COUNTRYID == country);

            // No country filter is applied. Every product row with this web id, paired with each
            // joined language row, is a candidate, and only the first is returned.
            var items = from x in c.ORTHOTICPRODUCT
                        join otcl in c.ORTHOTICPRODUCTLANGUAGE.DefaultIfEmpty() on x.LANGUAGEID equals otcl.LANGUAGEID into joinL
                        from otcl in joinL.DefaultIfEmpty()
                        where x.WEBPRODUCTID == webProductId
                        select new
                        {
                            OrthoticProd = x,
                            opLang = otcl
                        };


            // The translated name and type description replace the entity's own values in place
            // when they are non-empty. FirstOrDefault gives null when no product matches.
            var item = items.ToList().Select(op =>
            {
                op.OrthoticProd.WEBPRODUCTNAME = !string.IsNullOrEmpty(op.opLang?.WEBPRODUCTNAME) ? op.opLang.WEBPRODUCTNAME : op.OrthoticProd.WEBPRODUCTNAME;
                op.OrthoticProd.ORTHOTICTYPEDESC = !string.IsNullOrEmpty(op.opLang?.ORTHOTICTYPEDESC) ? op.opLang.ORTHOTICTYPEDESC : op.OrthoticProd.ORTHOTICTYPEDESC;
                op.OrthoticProd.ORTHOTICTYPEDESC = op.OrthoticProd.ORTHOTICTYPEDESC;

                return op.OrthoticProd;
            }).FirstOrDefault();

            // ISBUTTON is set on any product found: true when a button exists, false otherwise. A
            // null item is returned unchanged.
            if (button != null && item != null)
            {
                item.ISBUTTON = true;
            }
            else if (item != null)
            {
                item.ISBUTTON = false;
            }

            return item;
        }



        /// <summary>
        /// get Orthotic Product Information By Product Number
        /// </summary>
        /// <param name="c"></param>
        /// <param name="productNumber"></param>
        /// <param name="country"></param>
        /// <param name="salesType"></param>
        /// <returns></returns>
        public ORTHOTICPRODUCT GetOrthoticProductInformationByProductNumber(OnlineOrderContext c, string productNumber, string country, long? salesType)
        {
            // The null-conditional keeps only the id. An unmatched country gives null, and the
            // method then returns null.
            var asCountry = c.COUNTRY.FirstOrDefault(x => x.ALPHAISOCODE == country || x.COUNTRYID == country)?.COUNTRYID;

            if (asCountry != null)
            {
                // The product number is matched without regard to case by lowering both sides, and
                // the match is limited to the resolved country.
                var oItems = from o in c.ORTHOTICPRODUCT
                             join otcl in c.ORTHOTICPRODUCTLANGUAGE.DefaultIfEmpty() on o.LANGUAGEID equals otcl.LANGUAGEID into joinL
                             from otcl in joinL.DefaultIfEmpty()
                             where o.PRODUCTNUMBER.ToLower() == productNumber.ToLower() && o.COUNTRYID == asCountry
                             select new
                             {
                                 OrthoticProd = o,
                                 opLang = otcl
                             };

                // The same in-place translation is applied as in the other lookups, here also
                // covering the top cover length description. The first row wins.
                var item = oItems.ToList().Select(op =>
                {
                    op.OrthoticProd.WEBPRODUCTNAME = !string.IsNullOrEmpty(op.opLang?.WEBPRODUCTNAME) ? op.opLang.WEBPRODUCTNAME : op.OrthoticProd.WEBPRODUCTNAME;
                    op.OrthoticProd.ORTHOTICTYPEDESC = !string.IsNullOrEmpty(op.opLang?.ORTHOTICTYPEDESC) ? op.opLang.ORTHOTICTYPEDESC : op.OrthoticProd.ORTHOTICTYPEDESC;
                    op.OrthoticProd.ORTHOTICTYPEDESC = op.OrthoticProd.ORTHOTICTYPEDESC;
                    op.OrthoticProd.TOPCOVERLENGTHNAMEDESC = !string.IsNullOrEmpty(op.opLang?.TOPCOVERLENGTHNAMEDESC) ? op.opLang.TOPCOVERLENGTHNAMEDESC : op.OrthoticProd.TOPCOVERLENGTHNAMEDESC;
                    op.OrthoticProd.TOPCOVERLENGTHNAMEDESC = op.OrthoticProd.TOPCOVERLENGTHNAMEDESC;

                    return op.OrthoticProd;
                }).FirstOrDefault();

                return item;
            }

            return null;
        }



        /// <summary>
        /// get Orthotic Product Information
        /// </summary>
        /// <param name="productNumber"></param>
        /// <param name="webProductId"></param>
        /// <param name="c"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public ORTHOTICPRODUCT GetOrthoticProductInformation(string productNumber, string webProductId, OnlineOrderContext c, string language)
        {
            string[] logos;

            // Every localized field in the projection below comes from this mapping result, chosen
            // by productNumber and language, not from the language tables joined elsewhere.
            var prodLang = RawMaterialMappingManager.ReturnMappedPatientConsentLanguage(c, productNumber, true, language);

            // get the logos we want to show
            switch (c.STOREBANNERID)
            {
                // The context's banner id sets the order of the two logo file names. The LOGO
                // expression below picks entry 0 or entry 1.
                case "bae28a82-3cb0-491d-8bf8-0272069e7de0":
                    // first banner covers business name
                    logos = new[] {"Hanger.png", "19.png"};
                    break;
                // Same two file names as the first banner, in the reverse order.
                case "799e2571-63da-4535-933a-e1a426c0fdb7":
                    // second banner covers business name
                    logos = new[] {"19.png", "Hanger.png"};
                    break;
                default:
                    // no banner logos (will likely differ for other countries)
                    logos = new string[] { null, null };
                    break;
            }

            // ToList loads every product matching either the number or the web id. The projection
            // builds new ORTHOTICPRODUCT objects rather than returning the loaded entities. A
            // product whose STOREBANNERID equals AppConstants.HandanLogoImageOrthotic gets
            // logos[0], and any other gets logos[1]. With the default banner, both entries are
            // null.
            var orthoticproduct = from op in c.ORTHOTICPRODUCT.Where(o => o.PRODUCTNUMBER == productNumber || o.WEBPRODUCTID == webProductId).ToList()
                                  select new ORTHOTICPRODUCT
                                  {
                                      // If language files are missing rows, get the values from the default resource file DataResources.resx
                                      WEBPRODUCTNAME = prodLang.ProductName,
                                      IMAGECATALOGPAGENUMBER = prodLang.ImageCatalogPageNumber,
                                      IMAGECATALOGPAGEX = prodLang.ImageCatalogPageX,
                                      IMAGECATALOGPAGEY = prodLang.ImageCatalogPageY,
                                      ORTHOTICTYPE = op.ORTHOTICTYPE,
                                      ORTHOTICTYPEDESC = prodLang.OrthoticType,
                                      ISACTIVE = op.ISACTIVE,
                                      ISCUSTOM = op.ISCUSTOM,
                                      ISECHOVISIBLE = op.ISECHOVISIBLE,
                                      ISORDERABLE = op.ISORDERABLE,
                                      PARENTID = op.PARENTID,
                                      POSTLOCATION = prodLang.PostLocation,
                                      POSTMATERIALSKU = op.POSTMATERIALSKU,
                                      RANKID = op.RANKID,
                                      RESOURCEKEY = op.RESOURCEKEY,
                                      SHELLMATERIALSKU = op.SHELLMATERIALSKU,
                                      THICKNESSNAME = prodLang.Thickness,
                                      UNIVERSALTOPCOVERINDICATOR = op.UNIVERSALTOPCOVERINDICATOR,
                                      WEBPRODUCTDESCRIPTION = prodLang.ProductDescription,
                                      WEBPRODUCTID = op.WEBPRODUCTID,
                                      PRODUCTNUMBER = op.PRODUCTNUMBER,
                                      SLOTINDICATOR = op.SLOTINDICATOR,
                                      STATUS = op.STATUS,
                                      SUPINATIONSKU = op.SUPINATIONSKU,
                                      SHOESELECTION = op.SHOESELECTION,
                                      PATIENTSELECTION = op.PATIENTSELECTION,
                                      TOPCOVERLENGTHNAMEDESC = prodLang.TopCoverLength,
                                      ISCRDMODELVISIBLE = op.ISCRDMODELVISIBLE,
                                      PSSSP = op.PSSSP,
                                      SEALINDICATORINDICATOR = op.SEALINDICATORINDICATOR,
                                      NoWeb = op.NoWeb,
                                      MODELPRODUCTID = op.MODELPRODUCTID,
                                      ARCHCOMBINATIONID = op.ARCHCOMBINATIONID,
                                      LINEARRELATIONCODE = op.LINEARRELATIONCODE,
                                      LINEARRELATIONID = op.LINEARRELATIONID,
                                      VLORDER = op.VLORDER,
                                      LOGO = op.STOREBANNERID == AppConstants.HandanLogoImageOrthotic ? logos[0] : logos[1],
                                      INFRAREDPAPERINDICATOR = c.INFRAREDORTHOTIC.Any(iro => iro.WEBPRODUCTID == op.WEBPRODUCTID)
                                  };

            // The projection is lazy over the loaded list, so FirstOrDefault builds only the first
            // match and runs the infrared Any query once. Which match comes first follows the
            // order in which the database returned the rows.
            return orthoticproduct.FirstOrDefault();
        }



        /// <summary>
        /// get All Active Orthotic Product Rankings By Product ID
        /// </summary>
        /// <param name="c"></param>
        /// <param name="country"></param>
        /// <param name="productId"></param>
        /// <param name="salesType"></param>
        /// <returns></returns>
        public IEnumerable<PRODUCTRANKING> GetAllActiveOrthoticProductRankingsByProductId(OnlineOrderContext c, string country, string productId, long? salesType)
        {
            var asCountry = c.COUNTRY.FirstOrDefault(x => x.ALPHAISOCODE == country || x.COUNTRYID == country);

            // A ranking is active when ACTIVEDATE is at or before now and INACTIVEDATE is null or
            // after now, so a ranking whose INACTIVEDATE equals now is excluded. An unknown
            // country returns null; otherwise the result is a deferred query.
            if (asCountry != null) return from o in c.PRODUCTRANKING where o.WEBPRODUCTID == productId && o.COUNTRYID == asCountry.COUNTRYID where o.ACTIVEDATE <= DateTime.Now && (o.INACTIVEDATE == null || o.INACTIVEDATE > DateTime.Now) select o;
            return null;
        }



        /// <summary>
        /// get active Orthotic product rankings by product number
        /// </summary>
        /// <param name="c">server context</param>
        /// <param name="productNumber">product Number from ERP system</param>
        /// <returns></returns>
        public IEnumerable<PRODUCTRANKING> GetAllActiveOrthoticProductRankingsByProductNumber(OnlineOrderContext c, string productNumber)
        {
            // Uses the same active-date window as the product-id lookup, filtered only by product
            // number, so rankings from every country are included.
            return from o in c.PRODUCTRANKING where o.PRODUCTNUMBER == productNumber where o.ACTIVEDATE <= DateTime.Now && (o.INACTIVEDATE == null || o.INACTIVEDATE > DateTime.Now) select o;
        }



        /// <summary>
        /// Get Orthotic Graphs
        /// </summary>
        /// <param name="c">Context</param>
        /// <param name="productNumber"></param>
        /// <param name="country"></param>
        /// <param name="salesType"></param>
        /// <returns></returns>
        public IEnumerable<ReportGraph> GetOrthoticGraphs(OnlineOrderContext c, string productNumber, string country, long? salesType)
        {
            // The ISO code or id is resolved to the stored COUNTRYID that the graph filter
            // compares against.
            var asCountry = c.COUNTRY.FirstOrDefault(x => x.ALPHAISOCODE == country || x.COUNTRYID == country);

            // A deferred query that maps each matching graph row one to one into a ReportGraph.
            var rg = from r in c.REPORTGRAPHS
                     where r.REPORTPRODUCTNUMBER == productNumber && r.COUNTRYID == asCountry.COUNTRYID
                     select new ReportGraph
                     {
                         GraphType = r.GRAPHTYPEID,
                         ReportId = r.REPORTID,
                         CommonResourceKey = r.COMMONRESOURCEKEY,
                         Id = r.REPORTGRAPHSID,
                         ImageCatalogBand = r.IMAGECATALOGBAND,
                         ImageCatalogLeftMargin = r.IMAGECATALOGLEFTMARGIN,
                         ImageCatalogWidth = r.IMAGECATALOGWIDTH,
                         ImageContent = r.IMAGECONTENT,
                         ImageTitle = r.IMAGETITLE,
                         Name = r.REPORTNAME,
                         EFI_Order = r.EFI_ORDER,
                         ReportColumn = r.REPORTCOLUMN,
                         ReportPage = r.REPORTPAGE,
                         ReportRow = r.REPORTROW,
                         ReportProductNumber = r.REPORTPRODUCTNUMBER
                     };

            return rg;
        }

        /// <summary>
        /// Get Report Graph(s) for a given country
        /// </summary>
        /// <param name="c"></param>
        /// <param name="productNumber"></param>
        /// <param name="country"></param>
        /// <param name="lang"></param>
        /// <returns></returns>
        public IEnumerable<ReportGraph> GetOrthoticGraphsWithLanguage(OnlineOrderContext c, string productNumber, string country, string lang)
        {
            // The country argument is compared directly with COUNTRYID, with no lookup. An ISO
            // code matches only if it equals a stored COUNTRYID. The projection is the same as in
            // GetOrthoticGraphs.
            var graphs =
                from rg in c.REPORTGRAPHS
                where rg.REPORTPRODUCTNUMBER == productNumber
                      && rg.COUNTRYID == country
                select new ReportGraph
                {
                    GraphType = rg.GRAPHTYPEID,
                    ReportId = rg.REPORTID,
                    CommonResourceKey = rg.COMMONRESOURCEKEY,
                    Id = rg.REPORTGRAPHSID,
                    ImageCatalogBand = rg.IMAGECATALOGBAND,
                    ImageCatalogLeftMargin = rg.IMAGECATALOGLEFTMARGIN,
                    ImageCatalogWidth = rg.IMAGECATALOGWIDTH,
                    ImageContent = rg.IMAGECONTENT,
                    ImageTitle = rg.IMAGETITLE,
                    Name = rg.REPORTNAME,
                    EFI_Order = rg.EFI_ORDER,
                    ReportColumn = rg.REPORTCOLUMN,
                    ReportPage = rg.REPORTPAGE,
                    ReportRow = rg.REPORTROW,
                    ReportProductNumber = rg.REPORTPRODUCTNUMBER
                };

            return graphs;
        }

    }
}
