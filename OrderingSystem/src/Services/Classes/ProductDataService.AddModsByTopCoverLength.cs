/*
 * Builds the list of orthotic add-ons available for one top cover length and foot area, with text
 * in the active language. Top-cover-specific rows and general add-on rows are each left-joined to
 * their language tables, and non-empty translations overwrite the default text in memory. The two
 * sets are then matched on ADDMODID, filtered by foot area and sorted. A single pass groups
 * consecutive rows into one AddModDTO per add-on, collects their detail rows and classifies each
 * add-on's value type.
 */
using Model;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        /// <summary>
        /// Returns list of AddModDTO.
        /// </summary>
        public ObservableCollection<AddModDTO> GetOrthoticAddMods(OrthoticTopCoverLength topCoverLength, int footarea)
        {
            // The top cover length id is compared against the column in its string form.
            // No-tracking entities are not watched by the context, so the text overwrites done
            // below stay in memory.
            var query0 = (from oam in Models.EntityContext.ProductServiceSystem.ORTHOTICADDMODs.AsNoTracking()
                          where oam.TOPCOVERLENGTHID == topCoverLength.TopCoverLengthId.ToString()
                          select oam);

            var query1 = (from oaml in Models.EntityContext.ProductServiceSystem.ORTHOTICADDMODLANGUAGEs
                          where oaml.LANG == AppSettings.ActiveLanguage
                          select oaml);

            // The left join keeps every add-on row even without a translation, in which case
            // oamLang is null.
            var query = (from oam in query0
                         join oaml in query1 on new { oam.TOPCOVERLENGTHID, oam.ADDMODID, oam.ADDMODDETAILID }
                                                 equals new { oaml.TOPCOVERLENGTHID, oaml.ADDMODID, oaml.ADDMODDETAILID } into oamLang
                         from x in oamLang.DefaultIfEmpty()
                         select new
                         {
                             OrthAddMod = oam,
                             oamLang = x
                         });

            // AsEnumerable moves the rest into memory, so the fallback Select runs on the client.
            // The query stays deferred until addModQuery is materialized.
            var oams = query.AsEnumerable().Select(x =>
                            {
                                // A translation wins only when it is non-empty; otherwise the
                                // default text is kept, and the ?. covers rows with no language
                                // match.
                                x.OrthAddMod.DEFAULTTYPEDESC = !String.IsNullOrEmpty(x.oamLang?.DEFAULTTYPEDESC) ? x.oamLang.DEFAULTTYPEDESC : x.OrthAddMod.DEFAULTTYPEDESC;
                                x.OrthAddMod.COMMENT = !String.IsNullOrEmpty(x.oamLang?.COMMENT) ? x.oamLang.COMMENT : x.OrthAddMod.COMMENT;
                                x.OrthAddMod.VALUE = !String.IsNullOrEmpty(x.oamLang?.VALUE) ? x.oamLang.VALUE : x.OrthAddMod.VALUE;
                                x.OrthAddMod.CATEGORYDESC = !String.IsNullOrEmpty(x.oamLang?.CATEGORYDESC) ? x.oamLang.CATEGORYDESC : x.OrthAddMod.CATEGORYDESC;
                                x.OrthAddMod.VALUETYPEDESC = !String.IsNullOrEmpty(x.oamLang?.VALUETYPEDESC) ? x.oamLang.VALUETYPEDESC : x.OrthAddMod.VALUETYPEDESC;
                                return x.OrthAddMod;
                            }).AsQueryable();

            // The first ToArray loads every ADDMOD regardless of foot area, and the foot area
            // filter is applied later in the join. Names and descriptions get the same translation
            // fallback as above.
            var lang1Query = (
                                from am in EntityContext.ProductServiceSystem.ADDMODs.AsNoTracking()
                                join aml in EntityContext.ProductServiceSystem.ADDMODLANGUAGEs.Where(l => l.LANG == AppSettings.ActiveLanguage)
                                on am.ADDMODID equals aml.ADDMODID into AddMod
                                from amLang in AddMod.DefaultIfEmpty()
                                select new
                                {
                                    AddMod = am,
                                    amLang = amLang
                                }).ToArray().Select(am => {
                                    am.AddMod.ADDMODNAME = !String.IsNullOrEmpty(am.amLang?.ADDMODNAME) ? am.amLang.ADDMODNAME : am.AddMod.ADDMODNAME;
                                    am.AddMod.DESCRIPTION = !String.IsNullOrEmpty(am.amLang?.DESCRIPTION) ? am.amLang.DESCRIPTION : am.AddMod.DESCRIPTION;
                                    am.AddMod.FORUSEDESC = !String.IsNullOrEmpty(am.amLang?.FORUSEDESC) ? am.amLang.FORUSEDESC : am.AddMod.FORUSEDESC;
                                    am.AddMod.LABRECOMMENDATION = !String.IsNullOrEmpty(am.amLang?.LABRECOMMENDATION) ? am.amLang.LABRECOMMENDATION : am.AddMod.LABRECOMMENDATION;
                                    am.AddMod.CONTRAINDICATION = !String.IsNullOrEmpty(am.amLang?.CONTRAINDICATION) ? am.amLang.CONTRAINDICATION : am.AddMod.CONTRAINDICATION;
                                    return am.AddMod;
                                }).ToArray();

            // In-memory cross join: each top cover row is paired with every add-on and kept only
            // when the ids match and the add-on belongs to the requested foot area.
            var addModQuery = (from p in oams
                               from q in lang1Query
                               where p.ADDMODID == q.ADDMODID && q.FOOTAREA == footarea
                               orderby q.IMPORTANCELEVEL, q.ADDMODNAME, p.VALUE
                               select new
                               {
                                   q,
                                   p
                               });

            // This sort replaces the query's ordering. LINQ to Objects sorts are stable, so the
            // earlier IMPORTANCELEVEL order only breaks ties among rows with equal name, display
            // order and value.
            var results = addModQuery.AsNoTracking().ToArray().OrderBy(o => o.q.ADDMODNAME)
                                               .ThenBy(o => o.p.VALUEDISPLAYORDER)
                                               .ThenBy(o => o.p.VALUE);

            List<AddModDTO> items1 = new List<AddModDTO>();

            // Loop state describing the add-on being built. numValues and addModValueType feed its
            // value type classification, and currentAddMod is the previous row's ADDMOD.
            int numValues = 0;
            int addModValueType = 0;
            ADDMOD currentAddMod = null;
            AddModDTO addMod = null;

            List<ADDMODDETAIL> addModDetailList = null;
            // Each run of consecutive rows with the same ADDMODID becomes one DTO, which is why
            // the rows are sorted by add-on name first.
            foreach (var item in results)
            {
                if (currentAddMod == null || currentAddMod.ADDMODID != (item.p.ADDMODID))
                {
                    // The previous add-on is classified only now, once its last row has been seen.
                    // For example, four dropdown values give 3, and three give 1. Any other value
                    // type leaves AddModValueType unchanged.
                    if (currentAddMod != null)
                    {
                        if (addModValueType == 1) //dropdown
                        {
                            if (numValues > 3)
                            {
                                currentAddMod.AddModValueType = 3; // object dropdown
                            }
                            else
                            {
                                currentAddMod.AddModValueType = 1; // fixed dropdown
                            }
                        }
                        else if (addModValueType == 2) //checkbox
                        {
                            currentAddMod.AddModValueType = 2; // checkbox
                        }
                    }

                    // add the addmod dto to the return values and store the current reference addmodid
                    if (addMod != null)
                    {
                        addMod.Details = addModDetailList;
                    }

                    // The DTO is added to the result list immediately and filled in afterwards.
                    // Default type, its description and the comment come from the group's first
                    // row only.
                    addMod = new AddModDTO();
                    items1.Add(addMod);
                    addMod.AddMod = item.q;
                    // These .Value reads throw if DEFAULTTYPE or ADDSMODSSTATUS is null.
                    addMod.AddMod.DefaultType = item.p.DEFAULTTYPE.Value;
                    addMod.AddMod.DefaultTypeDesc = item.p.DEFAULTTYPEDESC;
                    addMod.AddModStatus = addMod.AddMod.ADDSMODSSTATUS.Value;
                    addMod.AddMod.Comment = item.p.COMMENT;

                    addModDetailList = new List<ADDMODDETAIL>();
                   // Add-ons with status 4 get no detail rows, and numValues and the value type
                   // are reset to 0 so no earlier add-on's state carries over.
                   if (addMod.AddModStatus != 4
                        && item.p.ADDMODDETAILID != null)
                    {
                        // The first detail of an add-on starts numValues at 1 whatever its value
                        // type, and sets the type used for classification.
                        ADDMODDETAIL details = new ADDMODDETAIL();
                        addModDetailList.Add(details);
                        details.AddModDetailId = item.p.ADDMODDETAILID;
                        // Guid.Parse throws a FormatException if ADDMODID is not a GUID string.
                        details.AddModId = Guid.Parse(item.q.ADDMODID);
                        details.Value = item.p.VALUE;
                        details.ValueTypeId = item.p.VALUETYPE.Value;
                        details.ValueType = item.p.VALUETYPEDESC;
                        details.CategoryId = item.p.CATEGORY.Value;
                        details.Category = item.p.CATEGORYDESC;
                        details.NoAddsModsDefault = item.p.NOADDSMODSDEFAULT.Value;
                        // On the first detail the flag is set either way. Later details only ever
                        // set it to true, so it ends true if any detail of the add-on has
                        // NOADDSMODSDEFAULT equal to 1.
                        if (details.NoAddsModsDefault == 1)
                        {
                            addMod.AddMod.HasDefaultValue = true;
                        }
                        else
                        {
                            addMod.AddMod.HasDefaultValue = false;
                        }

                        details.LabDescretionDefault = item.p.LABDESCRETIONDEFAULT.Value;
                        details.Parent = addMod;

                        numValues = 1;
                        addModValueType = details.ValueTypeId;
                    }
                    else
                    {
                        numValues = 0;
                        addModValueType = 0;
                    }
                }
                else
                {
                    // A later row for the same add-on appends another detail to the current list.
                    if (addMod.AddModStatus != 4//We ignore the obligatory(4) details which is irrelevant
                        && item.p.ADDMODDETAILID != null)
                    {
                        ADDMODDETAIL details = new ADDMODDETAIL();
                        addModDetailList.Add(details);
                        details.AddModDetailId = item.p.ADDMODDETAILID;
                        details.AddModId = Guid.Parse(item.q.ADDMODID);
                        details.Value = item.p.VALUE;
                        details.ValueTypeId = item.p.VALUETYPE.Value;
                        details.ValueType = item.p.VALUETYPEDESC;
                        details.CategoryId = item.p.CATEGORY.Value;
                        details.Category = item.p.CATEGORYDESC;
                        details.NoAddsModsDefault = item.p.NOADDSMODSDEFAULT.Value;
                        if (details.NoAddsModsDefault == 1)
                        {
                            addMod.AddMod.HasDefaultValue = true;
                        }

                        details.LabDescretionDefault = item.p.LABDESCRETIONDEFAULT.Value;
                        details.Parent = addMod;

                        if (details.ValueTypeId > 0)
                        {
                            numValues++;
                        }

                        addModValueType = details.ValueTypeId;
                    }

                }
                addMod.Details = addModDetailList;
                currentAddMod = item.q;
            }
            // The last add-on never reaches the in-loop classification, so it is classified here.
            // With no matching rows currentAddMod stays null and an empty collection is returned.
            if (currentAddMod != null)
            {
                if (addModValueType == 1) //dropdown
                {
                    if (numValues > 3)
                    {
                        currentAddMod.AddModValueType = 3; // object dropdown
                    }
                    else
                    {
                        currentAddMod.AddModValueType = 1; // fixed dropdown
                    }
                }
                else if (addModValueType == 2) //checkbox
                {
                    currentAddMod.AddModValueType = 2; // checkbox
                }
            }
            return new ObservableCollection<AddModDTO>(items1);
        }
    }
}
