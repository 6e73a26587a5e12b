/*
 * Builds the list of add-mods, with their detail values, offered for one orthotic product, plus a
 * sorted map of the foot areas they cover. Orthotic add-mod rows for the product's top cover
 * length and all generic add-mod rows are read without tracking. Each is left-joined to its rows
 * for the active language, and any non-empty translated text replaces the default text. The two
 * sets are then matched in memory on ADDMODID and sorted. One pass groups consecutive rows of the
 * same add-mod into an AddModDTO with its details, and classifies each finished add-mod from its
 * last detail's value type and a detail count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using Model;
namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        /// <summary>
        /// footAreas is always assigned a new dictionary, even when nothing matches. Its keys are
        /// FOOTAREA numbers and its values their descriptions. An empty collection is returned when
        /// no rows match.
        /// </summary>
        public ObservableCollection<AddModDTO> GetOrthoticAddMods(string productId, out SortedDictionary<int, string> footAreas)
        {
            // FirstOrDefault yields null when no ORTHOTICPRODUCT has this id, and that null is
            // used as-is in the filter below.
            string topCoverLengthId = EntityContext.ProductServiceSystem.ORTHOTICPRODUCTs
                .AsNoTracking()
                .Where(p => p.PRODUCTID == productId)
                .Select(p => p.TOPCOVERLENGTHID)
                .FirstOrDefault();

            // Rows with DEFAULTTYPE 1 are excluded here and never reach the result.
            IQueryable<ORTHOTICADDMOD> lang0Query = EntityContext.ProductServiceSystem.ORTHOTICADDMODs
                .AsNoTracking()
                .Where(o => o.TOPCOVERLENGTHID == topCoverLengthId && o.DEFAULTTYPE != 1);

            IQueryable<ORTHOTICADDMODLANGUAGE> customerLanguageContent = EntityContext.ProductServiceSystem.ORTHOTICADDMODLANGUAGEs.Where(l => l.LANG == AppSettings.ActiveLanguage);
            // The left join on the three-part key keeps every add-mod row even when it has no
            // translation in AppSettings.ActiveLanguage. In that case oamLang is null, which the
            // null-conditional checks below handle.
            var lang0QueryWithLang1 = from oam in lang0Query
                                      join oaml in customerLanguageContent on new { oam.TOPCOVERLENGTHID, oam.ADDMODID, oam.ADDMODDETAILID } equals new { oaml.TOPCOVERLENGTHID, oaml.ADDMODID, oaml.ADDMODDETAILID } into oamLang
                                      from oaml in oamLang.DefaultIfEmpty()
                                      select new { OrthAddMod = oam, oamLang = oaml };

            // AsEnumerable moves the overlay into memory. AsQueryable only wraps that sequence, so
            // the database query and the overlay actually run when query.ToArray() enumerates it.
            // The entities themselves are modified, and because they were read with AsNoTracking,
            // the context does not track these changes.
            lang0Query = lang0QueryWithLang1.AsEnumerable().Select(oam =>
            {
                oam.OrthAddMod.DEFAULTTYPEDESC = !String.IsNullOrEmpty(oam.oamLang?.DEFAULTTYPEDESC)
                    ? oam.oamLang.DEFAULTTYPEDESC : oam.OrthAddMod.DEFAULTTYPEDESC;
                oam.OrthAddMod.COMMENT = !String.IsNullOrEmpty(oam.oamLang?.COMMENT)
                    ? oam.oamLang.COMMENT : oam.OrthAddMod.COMMENT;
                oam.OrthAddMod.VALUE = !String.IsNullOrEmpty(oam.oamLang?.VALUE)
                    ? oam.oamLang.VALUE : oam.OrthAddMod.VALUE;
                oam.OrthAddMod.CATEGORYDESC = !String.IsNullOrEmpty(oam.oamLang?.CATEGORYDESC)
                    ? oam.oamLang.CATEGORYDESC : oam.OrthAddMod.CATEGORYDESC;
                oam.OrthAddMod.VALUETYPEDESC = !String.IsNullOrEmpty(oam.oamLang?.VALUETYPEDESC)
                    ? oam.oamLang.VALUETYPEDESC : oam.OrthAddMod.VALUETYPEDESC;
                return oam.OrthAddMod;
            }).AsQueryable();


            // Reads every ADDMOD without a filter; the match to the orthotic rows happens in
            // memory below.
            IQueryable<ADDMOD> lang1BaseQuery = EntityContext.ProductServiceSystem.ADDMODs.AsNoTracking();
            IQueryable<ADDMODLANGUAGE> customerLanguageContent1 = EntityContext.ProductServiceSystem.ADDMODLANGUAGEs.Where(l => l.LANG == AppSettings.ActiveLanguage);

            var lang1QueryWithLang11 = from am in lang1BaseQuery
                                       join aml in customerLanguageContent1 on am.ADDMODID equals aml.ADDMODID into amLang
                                       from aml in amLang.DefaultIfEmpty()
                                       select new { AddMod = am, amLang = aml };
            // Applies the same overlay to the add-mod name and text fields. ToArray runs the query
            // immediately, so one fixed array is searched for every orthotic row in the join
            // below.
            ADDMOD[] lang1Query = lang1QueryWithLang11.AsEnumerable().Select(am =>
            {
                am.AddMod.ADDMODNAME = !String.IsNullOrEmpty(am.amLang?.ADDMODNAME)
                                           ? am.amLang.ADDMODNAME : am.AddMod.ADDMODNAME;
                am.AddMod.DESCRIPTION = !String.IsNullOrEmpty(am.amLang?.DESCRIPTION)
                                            ? am.amLang.DESCRIPTION : am.AddMod.DESCRIPTION;
                am.AddMod.FORUSEDESC = !String.IsNullOrEmpty(am.amLang?.FORUSEDESC)
                                           ? am.amLang.FORUSEDESC : am.AddMod.FORUSEDESC;
                am.AddMod.LABRECOMMENDATION = !String.IsNullOrEmpty(am.amLang?.LABRECOMMENDATION)
                                                  ? am.amLang.LABRECOMMENDATION : am.AddMod.LABRECOMMENDATION;
                am.AddMod.CONTRAINDICATION = !String.IsNullOrEmpty(am.amLang?.CONTRAINDICATION)
                                                 ? am.amLang.CONTRAINDICATION : am.AddMod.CONTRAINDICATION;
                return am.AddMod;


            }).ToArray();

            // Runs in memory, pairing each orthotic row with every ADDMOD of equal ADDMODID.
            // Sorting by importance level and name, then by display order and value, puts an
            // add-mod's values in order. The loop below starts a new DTO whenever ADDMODID differs
            // from the previous row's.
            var query = (from p in lang0Query
                         from q in lang1Query
                         where p.ADDMODID == q.ADDMODID
                         orderby q.IMPORTANCELEVEL, q.ADDMODNAME, p.VALUEDISPLAYORDER, p.VALUE
                         select new { p, q });

            var results = query.ToArray();
            var addmods = new List<AddModDTO>();
            ADDMOD currAddMod = null;
            AddModDTO amDTO = null;
            List<ADDMODDETAIL> details = null;
            footAreas = new SortedDictionary<int, string>();
            // count starts at one for a group's first detail; each later detail adds one only if
            // its value type is above zero. prevVal holds the value type of the last detail seen.
            int count = 0;

            int prevVal = 0;
            foreach (var row in results)
            {
                // A change of ADDMODID closes the previous add-mod by classifying it, then opens a
                // new DTO.
                if (currAddMod == null || currAddMod.ADDMODID != row.p.ADDMODID)
                {
                    // Example: five details all of value type 1 give count 5, which exceeds 3, so
                    // AddModValueType becomes 3. Three such details give 1. A last value type of 2
                    // gives 2, and any other value leaves AddModValueType unchanged.
                    if (currAddMod != null)
                    {
                        //Based on fitting room logic addmod will decide whether it is to be considered as a 
                        //Deviation or ShapeChange 

                        if (prevVal == 1)
                        {
                            if (count > 3)
                            {
                                currAddMod.AddModValueType = 3;
                            }
                            else
                            {
                                currAddMod.AddModValueType = 1;
                            }

                        }
                        else if (prevVal == 2)
                        {
                            currAddMod.AddModValueType = 2;
                        }

                    }

                    if (amDTO != null)
                    {
                        amDTO.Details = details;
                    }
                    amDTO = new AddModDTO();
                    addmods.Add(amDTO);
                    amDTO.AddMod = row.q;
                    // When several add-mods share a foot area, the last one written sets its
                    // description.
                    footAreas[(int)amDTO.AddMod.FOOTAREA] = amDTO.AddMod.FOOTAREADESC;
                    // The orthotic row's localized default type and comment are copied onto the
                    // ADDMOD object taken from lang1Query. Only the group's first row supplies
                    // them.
                    amDTO.AddMod.DefaultType = (int)row.p.DEFAULTTYPE;
                    amDTO.AddMod.DefaultTypeDesc = row.p.DEFAULTTYPEDESC;
                    amDTO.AddModStatus = (int)amDTO.AddMod.ADDSMODSSTATUS;
                    amDTO.AddMod.Comment = row.p.COMMENT;
                    details = new List<ADDMODDETAIL>();

                    // Add-mods with status 4, or whose first row has no ADDMODDETAILID, start with
                    // an empty detail list but are still returned.
                    if (amDTO.AddModStatus != 4 && row.p.ADDMODDETAILID != null)
                    {
                        var detail = new ADDMODDETAIL();
                        details.Add(detail);
                        detail.AddModDetailId = row.p.ADDMODDETAILID;
                        // Guid.Parse throws a FormatException if ADDMODID is not in GUID form.
                        detail.AddModId = Guid.Parse(row.q.ADDMODID);
                        detail.Value = row.p.VALUE;
                        detail.ValueTypeId = (int)row.p.VALUETYPE;
                        detail.ValueType = row.p.VALUETYPEDESC;
                        detail.CategoryId = (int)row.p.CATEGORY;
                        detail.Category = row.p.CATEGORYDESC;
                        detail.NoAddsModsDefault = (int)row.p.NOADDSMODSDEFAULT;
                        // HasDefaultValue is set only from the group's first detail; later details
                        // leave it unchanged.
                        if (detail.NoAddsModsDefault == 1)
                        {
                            amDTO.AddMod.HasDefaultValue = true;
                        }
                        else
                        {
                            amDTO.AddMod.HasDefaultValue = false;
                        }
                        detail.LabDescretionDefault = (int)row.p.LABDESCRETIONDEFAULT;
                        detail.Parent = amDTO;
                        // The first detail counts as one whatever its value type, and prevVal
                        // starts from it.
                        count = 1;
                        prevVal = detail.ValueTypeId;

                    }
                    else
                    {
                        // With no first detail, count restarts at zero, and prevVal is left as it
                        // was.
                        count = 0;
                    }
                    currAddMod = row.q;


                }
                else if (amDTO.AddModStatus != 4 && row.p.ADDMODDETAILID != null)
                {
                    var detail = new ADDMODDETAIL();
                    details.Add(detail);
                    detail.AddModDetailId = row.p.ADDMODDETAILID;
                    detail.AddModId = Guid.Parse(row.q.ADDMODID);
                    detail.Value = row.p.VALUE;
                    detail.ValueTypeId = (int)row.p.VALUETYPE;
                    detail.ValueType = row.p.VALUETYPEDESC;
                    detail.CategoryId = (int)row.p.CATEGORY;
                    detail.Category = row.p.CATEGORYDESC;
                    detail.NoAddsModsDefault = (int)row.p.NOADDSMODSDEFAULT;
                    detail.LabDescretionDefault = (int)row.p.LABDESCRETIONDEFAULT;
                    detail.Parent = amDTO;
                    // A detail with value type zero or below is still added to the list and still
                    // sets prevVal; it just does not raise count.
                    if (detail.ValueTypeId > 0)
                    {
                        // Reason  for using Zero here instead of -32768 as the surface detail value will have no validtype(null)
                        count += 1;
                    }
                    prevVal = detail.ValueTypeId;
                }
                else
                {
                    // A skipped row resets count to zero, so only details after it count toward
                    // the more-than-three threshold.
                    count = 0;
                }
                // Reassigning on every pass keeps the DTO pointing at its current list, so the
                // assignment made when the next group starts only repeats it.
                amDTO.Details = details;
            }
            // The last add-mod has no following group to close it, so it is classified here by the
            // same rules. With no rows, currAddMod is null and this is skipped.
            if (currAddMod != null)
            {
                //Based on fitting room logic addmod will decide whether it is to be considered as a 
                //Deviation or ShapeChange
                if (prevVal == 1)
                {
                    if (count > 3)
                    {
                        currAddMod.AddModValueType = 3;
                    }
                    else
                    {
                        currAddMod.AddModValueType = 1;
                    }

                }
                else if (prevVal == 2)
                {
                    currAddMod.AddModValueType = 2;
                }
           }
            // The DTOs keep the sorted order in which their first rows appeared.
            return new ObservableCollection<AddModDTO>(addmods);
        }
    }
}
