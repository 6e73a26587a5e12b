/*
 * Builds the list of orthotic add mods offered for one product and one foot area, each with its
 * selectable detail values attached. The product's top cover length picks the orthotic add mod
 * rows. Both those rows and the general add mod rows take text from the active language's rows
 * wherever that text is non-empty. The two sets are joined in memory on add mod id, filtered to
 * the foot area and sorted, then walked once. Adjacent rows with the same add mod id become one
 * AddModDTO whose Details list gets one entry per row, and when a group closes, its add mod's
 * AddModValueType is derived from the group's value type and detail count.
 */
using Model;
using OrderingSystem.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : Interfaces.IProductDataService
    {
        /// <summary>
        /// Returns an empty collection when no joined row matches the foot area.
        /// </summary>
        public ObservableCollection<AddModDTO> GetOrthoticAddMods(string productId, int footarea)
        {
            // Only the first matching product row's TOPCOVERLENGTHID is used; FirstOrDefault gives
            // null when the product has no orthotic row.
            string topCoverLengthId = EntityContext.ProductServiceSystem.ORTHOTICPRODUCTs
                                                .AsNoTracking()
                                                .Where(p => p.PRODUCTID == productId)
                                                .Select(p => p.TOPCOVERLENGTHID)
                                                .FirstOrDefault();

            // Rows with DEFAULTTYPE 1 are left out; the query runs only when it is enumerated
            // further down.
            var orthAddModList = EntityContext.ProductServiceSystem.ORTHOTICADDMODs
                                                .AsNoTracking()
                                                .Where(o => o.TOPCOVERLENGTHID == topCoverLengthId && o.DEFAULTTYPE != 1);

            var orthAddModLangList = EntityContext.ProductServiceSystem.ORTHOTICADDMODLANGUAGEs
                                                   .Where(l => l.LANG == AppSettings.ActiveLanguage);

            // The left join keeps orthotic rows that have no translation; oamLang is then null and
            // the ?. checks fall back to the stored text. AsEnumerable runs the join in the
            // database and the overlay in memory, so the AsQueryable that follows wraps objects,
            // not a database query.
            var orthoComboQuery = (from oam in orthAddModList
                                   join oaml in orthAddModLangList on new { oam.TOPCOVERLENGTHID, oam.ADDMODID, oam.ADDMODDETAILID } equals new { oaml.TOPCOVERLENGTHID, oaml.ADDMODID, oaml.ADDMODDETAILID }
                                   into oamLang
                                   from oaml in oamLang.DefaultIfEmpty()
                                   select new { OrthAddMod = oam, oamLang = oaml })
                                                        .AsEnumerable()
                                                        .Select(oam =>
                                                        {
                                                            // Each field takes the translated text only when it
                                                            // is non-empty. Since the rows were read with
                                                            // AsNoTracking, the context does not track these
                                                            // assignments.
                                                            oam.OrthAddMod.DEFAULTTYPEDESC = !string.IsNullOrEmpty(oam.oamLang?.DEFAULTTYPEDESC) ? oam.oamLang.DEFAULTTYPEDESC : oam.OrthAddMod.DEFAULTTYPEDESC;
                                                            oam.OrthAddMod.COMMENT = !string.IsNullOrEmpty(oam.oamLang?.COMMENT) ? oam.oamLang.COMMENT : oam.OrthAddMod.COMMENT;
                                                            oam.OrthAddMod.VALUE = !string.IsNullOrEmpty(oam.oamLang?.VALUE) ? oam.oamLang.VALUE : oam.OrthAddMod.VALUE;
                                                            oam.OrthAddMod.CATEGORYDESC = !string.IsNullOrEmpty(oam.oamLang?.CATEGORYDESC) ? oam.oamLang.CATEGORYDESC : oam.OrthAddMod.CATEGORYDESC;
                                                            oam.OrthAddMod.VALUETYPEDESC = !string.IsNullOrEmpty(oam.oamLang?.VALUETYPEDESC) ? oam.oamLang.VALUETYPEDESC : oam.OrthAddMod.VALUETYPEDESC;
                                                            return oam.OrthAddMod;
                                                        })
                                                        .AsQueryable();

            var addModQuery = EntityContext.ProductServiceSystem.ADDMODs.AsNoTracking();

            // Left join on ADDMODID alone; every add mod row is read here, and the foot area
            // filter is applied only later, in memory.
            var addModLangQuery = from am in addModQuery
                                  join aml in EntityContext.ProductServiceSystem.ADDMODLANGUAGEs.Where(l => l.LANG == AppSettings.ActiveLanguage) on am.ADDMODID equals aml.ADDMODID
                                  into amLang
                                  from aml in amLang.DefaultIfEmpty()
                                  select new { AddMod = am, amLang = aml };

            // ToArray loads the whole localized add mod list. The join below therefore runs in
            // memory, and each q is a shared ADDMOD object that the loop later changes.
            ADDMOD[] lang1Query = addModLangQuery.AsEnumerable()
                                                 .Select(am => { am.AddMod.ADDMODNAME = !string.IsNullOrEmpty(am.amLang?.ADDMODNAME) ? am.amLang.ADDMODNAME : am.AddMod.ADDMODNAME;
                                                                 am.AddMod.DESCRIPTION = !string.IsNullOrEmpty(am.amLang?.DESCRIPTION) ? am.amLang.DESCRIPTION : am.AddMod.DESCRIPTION;
                                                                 am.AddMod.FORUSEDESC = !string.IsNullOrEmpty(am.amLang?.FORUSEDESC) ? am.amLang.FORUSEDESC : am.AddMod.FORUSEDESC;
                                                                 am.AddMod.LABRECOMMENDATION = !string.IsNullOrEmpty(am.amLang?.LABRECOMMENDATION) ? am.amLang.LABRECOMMENDATION : am.AddMod.LABRECOMMENDATION;
                                                                 am.AddMod.CONTRAINDICATION = !string.IsNullOrEmpty(am.amLang?.CONTRAINDICATION) ? am.amLang.CONTRAINDICATION : am.AddMod.CONTRAINDICATION;
                                                                 return am.AddMod;
                                                               })
                                                 .ToArray();

            // Cross join narrowed to pairs with the same ADDMODID and the requested foot area.
            var query = from p in orthoComboQuery
                        from q in lang1Query
                        where (p.ADDMODID == q.ADDMODID) &&
                        (q.FOOTAREA == footarea)
                        orderby q.IMPORTANCELEVEL, q.ADDMODNAME, p.VALUE
                        select new { q, p };

            // This ordering sets the final order: rows with the same add mod name sit together,
            // sorted by VALUEDISPLAYORDER, then VALUE. The loop depends on rows of one add mod
            // being adjacent. The sort runs in LINQ to Objects, which is stable, so rows that tie
            // on all three keys keep the earlier IMPORTANCELEVEL order.
            var dataCols = (from o in query.AsNoTracking()
                            orderby o.q.ADDMODNAME, o.p.VALUEDISPLAYORDER, o.p.VALUE
                            select o).ToArray();

            var addMods = new List<AddModDTO>();

            // This state is carried across iterations: the open group's DTO and ADDMOD, its detail
            // list, the number of counted details, and the value type of the last detail added.
            AddModDTO lastAddModDTO = null;
            ADDMOD lastAddMod = null;
            List<ADDMODDETAIL> addModDetails = null;
            int addModDetailsCount = 0;
            int currentValueType = 0;
            foreach (var column in dataCols)
            {
                // A change of ADDMODID starts a new group, and the previous group is closed first.
                if (lastAddMod == null || lastAddMod.ADDMODID != column.p.ADDMODID)
                {
                    if (lastAddMod != null)
                    {
                        // Value type 1 with more than three counted details gives 3 (for example,
                        // four details counted 1, 2, 3, 4), and one to three gives 1. Value type 2
                        // gives 2. Any other value leaves AddModValueType unchanged.
                        if (currentValueType == 1)
                        {
                            if (addModDetailsCount > 3)
                            {
                                lastAddMod.AddModValueType = 3;
                            }
                            else
                            {
                                lastAddMod.AddModValueType = 1;
                            }
                        }
                        else if (currentValueType == 2)
                        {
                            lastAddMod.AddModValueType = 2;
                        }
                    }

                    if (lastAddModDTO != null)
                        lastAddModDTO.Details = addModDetails;

                    //load all add mods
                    lastAddModDTO = new AddModDTO();
                    addMods.Add(lastAddModDTO);
                    // The group's first row supplies the add mod's default type, status and
                    // comment.
                    lastAddModDTO.AddMod = column.q;

                    lastAddModDTO.AddMod.DefaultType = (int)column.p.DEFAULTTYPE;
                    lastAddModDTO.AddMod.DefaultTypeDesc = column.p.DEFAULTTYPEDESC;
                    lastAddModDTO.AddModStatus = (int)lastAddModDTO.AddMod.ADDSMODSSTATUS;
                    lastAddModDTO.AddMod.Comment = column.p.COMMENT;
                    // Each group gets a new detail list. Status 4 or a null ADDMODDETAILID on the
                    // first row leaves the list empty at this point.
                    addModDetails = new List<ADDMODDETAIL>();
                    //Fill add mod details only if add mod is selectable
                    if (lastAddModDTO.AddModStatus != 4 && column.p.ADDMODDETAILID != null)
                    {
                        ADDMODDETAIL addModDetail = new ADDMODDETAIL();
                        addModDetails.Add(addModDetail);

                        addModDetail.AddModDetailId = column.p.ADDMODDETAILID;
                        // Guid.Parse throws FormatException if ADDMODID is not a GUID string.
                        addModDetail.AddModId = Guid.Parse(column.q.ADDMODID);
                        addModDetail.Value = column.p.VALUE;
                        addModDetail.ValueTypeId = (int)column.p.VALUETYPE;
                        addModDetail.ValueType = column.p.VALUETYPEDESC;
                        addModDetail.CategoryId = (int)column.p.CATEGORY;
                        addModDetail.Category = column.p.CATEGORYDESC;
                        addModDetail.NoAddsModsDefault = (int)column.p.NOADDSMODSDEFAULT;
                        // Every detail overwrites HasDefaultValue, so the group's last detail
                        // decides it.
                        if (addModDetail.NoAddsModsDefault == 1)
                        {
                            lastAddModDTO.AddMod.HasDefaultValue = true;
                        }
                        else
                        {
                            lastAddModDTO.AddMod.HasDefaultValue = false;
                        }
                        addModDetail.LabDescretionDefault = (int)column.p.LABDESCRETIONDEFAULT;
                        addModDetail.Parent = lastAddModDTO;
                        // The first detail counts as 1 whatever its ValueTypeId, unlike later
                        // details.
                        addModDetailsCount = 1;
                        currentValueType = addModDetail.ValueTypeId;
                    }
                    else
                    {
                        // A first row with no detail starts the count at zero.
                        addModDetailsCount = 0;
                    }
                }
                else
                {
                    // The row belongs to the same add mod, so another detail is appended when the
                    // add mod is selectable.
                    if (lastAddModDTO.AddModStatus != 4 && column.p.ADDMODDETAILID != null)
                    {
                        ADDMODDETAIL addModDetail = new ADDMODDETAIL();
                        addModDetails.Add(addModDetail);

                        addModDetail.AddModDetailId = column.p.ADDMODDETAILID;
                        addModDetail.AddModId = Guid.Parse(column.q.ADDMODID);
                        addModDetail.Value = column.p.VALUE;
                        addModDetail.ValueTypeId = (int)column.p.VALUETYPE;
                        addModDetail.ValueType = column.p.VALUETYPEDESC;
                        addModDetail.CategoryId = (int)column.p.CATEGORY;
                        addModDetail.Category = column.p.CATEGORYDESC;
                        addModDetail.NoAddsModsDefault = (int)column.p.NOADDSMODSDEFAULT;
                        if (addModDetail.NoAddsModsDefault == 1)
                        {
                            lastAddModDTO.AddMod.HasDefaultValue = true;
                        }
                        else
                        {
                            lastAddModDTO.AddMod.HasDefaultValue = false;
                        }
                        addModDetail.LabDescretionDefault = (int)column.p.LABDESCRETIONDEFAULT;
                        addModDetail.Parent = lastAddModDTO;
                        // Only details with a positive ValueTypeId raise the count that is
                        // compared against the threshold of three.
                        if (addModDetail.ValueTypeId > 0)
                            addModDetailsCount++;
                        currentValueType = addModDetail.ValueTypeId;
                    }
                    else
                    {
                        // A detail-less row inside a group resets the count to zero, so only the
                        // details after it count toward the threshold.
                        addModDetailsCount = 0;
                    }
                }
                // Details is reassigned on each row to the same list instance, which also gives
                // the last group its list.
                lastAddModDTO.Details = addModDetails;
                lastAddMod = column.q;
            }

            // The loop closes a group only when the next one starts, so the last group's value
            // type is set here with the same rules. With no rows, lastAddMod stays null and
            // nothing is set.
            if (lastAddMod != null)
            {
                if (currentValueType == 1)
                {
                    if (addModDetailsCount > 3)
                    {
                        lastAddMod.AddModValueType = 3;
                    }
                    else
                    {
                        lastAddMod.AddModValueType = 1;
                    }
                }
                else if (currentValueType == 2)
                {
                    lastAddMod.AddModValueType = 2;
                }
            }

            // The list is copied into a new ObservableCollection in the same order.
            return new ObservableCollection<AddModDTO>(addMods);
        }
    }
}
