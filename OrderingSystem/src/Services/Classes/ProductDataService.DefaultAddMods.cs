/*
 * Builds the default add mods for one top cover length as an observable list of AddModDTO objects,
 * each holding its ADDMOD and its ADDMODDETAIL rows. Two reads feed it: the top-cover-length add
 * mod rows and the full ADDMOD list, each left-joined to its rows in AppSettings.ActiveLanguage,
 * with any non-empty translated text written over the base text. The flag picks which detail rows
 * count as defaults, and the rows are joined in memory and sorted by importance and name. A single
 * pass then groups consecutive rows of the same add mod into one DTO.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;

using Model;
using OrderingSystem.Models;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : Interfaces.IProductDataService
    {
        /// <summary>
        /// IsLabDescretionDefault selects detail rows marked LABDESCRETIONDEFAULT = 1; otherwise
        /// rows marked NOADDSMODSDEFAULT = 1 are used. An id with no matching rows gives an empty
        /// collection.
        /// </summary>
        public ObservableCollection<AddModDTO> GetDefaultAddMods(Guid topCoverLengthId, bool IsLabDescretionDefault = false)
        {
            // The create call runs before ProductServiceSystem is read, and the using block
            // disposes that context when the method returns.
            EntityContext.CreateProductServiceSystemContext();
            using(var ctx = EntityContext.ProductServiceSystem)
            {
                List<AddModDTO> topCoverLengthAddMods = new List<AddModDTO>();

                // get all the add mods, languange 1 and all the details
                #region Linq Query 1
                var lang1Query = ctx.ORTHOTICADDMODs.Where(oam => oam.TOPCOVERLENGTHID == topCoverLengthId.ToString())
                    .GroupJoin(ctx.ORTHOTICADDMODLANGUAGEs.Where(l => l.LANG == AppSettings.ActiveLanguage
                    && l.TOPCOVERLENGTHID == topCoverLengthId.ToString()),
                    oam => new { oam.TOPCOVERLENGTHID, oam.ADDMODID, oam.ADDMODDETAILID },
                    oaml => new { oaml.TOPCOVERLENGTHID, oaml.ADDMODID, oaml.ADDMODDETAILID },
                    (oam, oamLang) => new { OrthAddMod = oam, oamLang})
                .SelectMany(x => x.oamLang.DefaultIfEmpty(), (oam, oamLang) => new { OrthAddMod = oam.OrthAddMod, oamLang = oamLang})
                .AsEnumerable()
                .Select(oam => {
                    // The translated value wins only when it is neither null nor empty. With no
                    // language row, DefaultIfEmpty yields null and ?. keeps the base value, so a
                    // VALUE of "" in the language row also falls back to the base VALUE. The
                    // entity is changed in place and then returned.
                    oam.OrthAddMod.DEFAULTTYPEDESC = !string.IsNullOrEmpty(oam.oamLang?.DEFAULTTYPEDESC) ? oam.oamLang.DEFAULTTYPEDESC : oam.OrthAddMod.DEFAULTTYPEDESC;
                    oam.OrthAddMod.COMMENT = !string.IsNullOrEmpty(oam.oamLang?.COMMENT) ? oam.oamLang.COMMENT : oam.OrthAddMod.COMMENT;
                    oam.OrthAddMod.VALUE = !string.IsNullOrEmpty(oam.oamLang?.VALUE) ? oam.oamLang.VALUE : oam.OrthAddMod.VALUE;
                    oam.OrthAddMod.CATEGORYDESC = !string.IsNullOrEmpty(oam.oamLang?.CATEGORYDESC) ? oam.oamLang.CATEGORYDESC : oam.OrthAddMod.CATEGORYDESC;
                    oam.OrthAddMod.VALUETYPEDESC = !string.IsNullOrEmpty(oam.oamLang?.VALUETYPEDESC) ? oam.oamLang.VALUETYPEDESC : oam.OrthAddMod.VALUETYPEDESC;
                    return oam.OrthAddMod;
                }).AsQueryable();
                #endregion

                #region Linq Query 2
                // ToArray loads every ADDMOD once, so the later `from q in AddMAP` runs in memory
                // against this array. lang1Query, behind AsEnumerable/AsQueryable, is only read
                // from the database when a branch enumerates it, which must happen inside the
                // using block.
                var AddMAP = ctx.ADDMODs.AsNoTracking()
                    .GroupJoin(ctx.ADDMODLANGUAGEs.Where(l => l.LANG == AppSettings.ActiveLanguage),
                    am => am.ADDMODID,
                    aml => aml.ADDMODID,
                    (am, amLang) => new {AddMod = am, amLang})
                .SelectMany(x => x.amLang.DefaultIfEmpty(), (am, amLang) => new {AddMod = am.AddMod, amLang = amLang})
                .AsEnumerable()
                .Select(am => {
                    // This uses the same fallback rule as the add mod rows: the name and texts
                    // switch to the active language only when a non-empty translation exists.
                    am.AddMod.ADDMODNAME = !string.IsNullOrEmpty(am.amLang?.ADDMODNAME) ? am.amLang.ADDMODNAME : am.AddMod.ADDMODNAME;
                    am.AddMod.DESCRIPTION = !string.IsNullOrEmpty(am.amLang?.DESCRIPTION) ? am.amLang.DESCRIPTION : am.AddMod.DESCRIPTION;
                    am.AddMod.FORUSEDESC = !string.IsNullOrEmpty(am.amLang?.FORUSEDESC) ? am.amLang.FORUSEDESC : am.AddMod.FORUSEDESC;
                    am.AddMod.LABRECOMMENDATION = !string.IsNullOrEmpty(am.amLang?.LABRECOMMENDATION) ? am.amLang.LABRECOMMENDATION : am.AddMod.LABRECOMMENDATION;
                    am.AddMod.CONTRAINDICATION = !string.IsNullOrEmpty(am.amLang?.CONTRAINDICATION) ? am.amLang.CONTRAINDICATION : am.AddMod.CONTRAINDICATION;
                    return am.AddMod;
                })
                .ToArray();
                #endregion

                if (IsLabDescretionDefault)
                {
                    // Rows with no ADDMODDETAILID are always kept, so the header row of each add
                    // mod survives regardless of the flag. Sorting by IMPORTANCELEVEL and
                    // ADDMODNAME keeps the rows of one add mod together, which the grouping loop
                    // depends on.
                    var query = from p in lang1Query
                        where p.TOPCOVERLENGTHID == topCoverLengthId.ToString()
                        && (p.ADDMODDETAILID == null || p.LABDESCRETIONDEFAULT == 1)
                        from q in AddMAP
                        where p.ADDMODID == q.ADDMODID
                        orderby q.IMPORTANCELEVEL, q.ADDMODNAME
                        select new { q, p };

                    // temp holds the id of the add mod currently being filled. Guid.Empty before
                    // the first row makes the first accepted row open a new DTO.
                    Guid temp = Guid.Empty;
                    AddModDTO am = null;
                    List<ADDMODDETAIL> details = null;
                    foreach (var item in query.ToArray())
                    {
                        // A row is used if it is a detail row, or if it is a header row whose
                        // DEFAULTTYPE is 3 or 5. For example, a header with DEFAULTTYPE 1 and no
                        // selected details adds nothing. With one or more details, the DTO is
                        // opened by the first detail row.
                        if (item.p.ADDMODDETAILID == null && (item.p.DEFAULTTYPE == 3 || item.p.DEFAULTTYPE == 5)
                            || item.p.ADDMODDETAILID != null)
                        {
                            // A change of add mod id starts a new DTO. Example: rows A-header,
                            // A-detail1, A-detail2, B-detail1 give two DTOs, A with two details
                            // and B with one.
                            if (temp != Guid.Parse(item.p.ADDMODID))
                            {
                                if (am != null)
                                {
                                    am.Details = details;
                                }

                                am = new AddModDTO();
                                topCoverLengthAddMods.Add(am);
                                am.AddMod = item.q;
                                // ADDSMODSSTATUS.Value throws when the status is null, and
                                // Guid.Parse below throws on an ADDMODID that is not a GUID.
                                am.AddModStatus = am.AddMod.ADDSMODSSTATUS.Value;
                                am.AddMod.Comment = item.p.COMMENT;

                                details = new List<ADDMODDETAIL>();

                                // When the opening row is a header row, the list starts empty and
                                // later detail rows of the same add mod fill it.
                                if (item.p.ADDMODDETAILID != null)
                                {
                                    ADDMODDETAIL det = new ADDMODDETAIL();
                                    details.Add(det);
                                    det.AddModId = Guid.Parse(item.q.ADDMODID);
                                    det.AddModDetailId = item.p.ADDMODDETAILID;
                                    det.Value = item.p.VALUE;
                                    det.ValueTypeId = item.p.VALUETYPE.Value;
                                    det.ValueType = item.p.VALUETYPEDESC;
                                    det.CategoryId = item.p.CATEGORY.Value;
                                    det.Category = item.p.CATEGORYDESC;
                                    // Each detail points back to its DTO through Parent.
                                    det.Parent = am;
                                }
                            }
                            else
                            {
                                // These are further rows of the same add mod. Only detail rows add
                                // anything, and a repeated header row is ignored. VALUETYPE and
                                // CATEGORY must be non-null, or .Value throws.
                                if (item.p.ADDMODDETAILID != null)
                                {
                                    ADDMODDETAIL det = new ADDMODDETAIL();
                                    details.Add(det);
                                    det.AddModDetailId = item.p.ADDMODDETAILID;
                                    det.AddModId = Guid.Parse(item.q.ADDMODID);
                                    det.Value = item.p.VALUE;
                                    det.ValueTypeId = item.p.VALUETYPE.Value;
                                    det.ValueType = item.p.VALUETYPEDESC;
                                    det.CategoryId = item.p.CATEGORY.Value;
                                    det.Category = item.p.CATEGORYDESC;
                                    det.Parent = am;
                                }
                            }
                            // The DTO is given the current list on every accepted row, so its
                            // Details always reflect the rows read so far.
                            am.Details = details;
                            temp = Guid.Parse(item.q.ADDMODID);
                        }
                    }
                }
                else
                {
                    // This branch matches the lab-discretion branch above, except that detail rows
                    // are chosen by NOADDSMODSDEFAULT = 1.
                    var query = from p in lang1Query
                                where p.TOPCOVERLENGTHID == topCoverLengthId.ToString()
                                && (p.ADDMODDETAILID == null || p.NOADDSMODSDEFAULT == 1)
                                from q in AddMAP
                                where p.ADDMODID == q.ADDMODID
                                orderby q.IMPORTANCELEVEL, q.ADDMODNAME
                                select new { q, p };

                    Guid temp = Guid.Empty;
                    AddModDTO am = null;
                    List<ADDMODDETAIL> details = null;
                    foreach (var item in query.AsNoTracking().ToArray())
                    {
                        if (item.p.ADDMODDETAILID == null && (item.p.DEFAULTTYPE == 3 || item.p.DEFAULTTYPE == 5)
                            || item.p.ADDMODDETAILID != null)
                        {
                            if (temp != Guid.Parse(item.p.ADDMODID))
                            {
                                if (am != null)
                                {
                                    am.Details = details;
                                }

                                am = new AddModDTO();
                                topCoverLengthAddMods.Add(am);
                                am.AddMod = item.q;
                                am.AddModStatus = am.AddMod.ADDSMODSSTATUS.Value;
                                am.AddMod.Comment = item.p.COMMENT;

                                details = new List<ADDMODDETAIL>();

                                if (item.p.ADDMODDETAILID != null)
                                {
                                    ADDMODDETAIL det = new ADDMODDETAIL();
                                    details.Add(det);
                                    det.AddModDetailId = item.p.ADDMODDETAILID;
                                    det.AddModId = Guid.Parse(item.q.ADDMODID);
                                    det.Value = item.p.VALUE;
                                    det.ValueTypeId = item.p.VALUETYPE.Value;
                                    det.ValueType = item.p.VALUETYPEDESC;
                                    det.CategoryId = item.p.CATEGORY.Value;
                                    det.Category = item.p.CATEGORYDESC;
                                    det.Parent = am;
                                }
                            }
                            else
                            {
                                if (item.p.ADDMODDETAILID != null)
                                {
                                    ADDMODDETAIL det = new ADDMODDETAIL();
                                    details.Add(det);
                                    det.AddModDetailId = item.p.ADDMODDETAILID;
                                    det.AddModId = Guid.Parse(item.q.ADDMODID);
                                    det.Value = item.p.VALUE;
                                    det.ValueTypeId = item.p.VALUETYPE.Value;
                                    det.ValueType = item.p.VALUETYPEDESC;
                                    det.CategoryId = item.p.CATEGORY.Value;
                                    det.Category = item.p.CATEGORYDESC;
                                    det.Parent = am;
                                }
                            }
                            am.Details = details;
                            // p.ADDMODID equals q.ADDMODID because of the join condition, so this
                            // tracks the same id as the other branch.
                            temp = Guid.Parse(item.p.ADDMODID);
                        }
                    }
                }
                // The DTOs appear in the order their first accepted row was read, which is
                // importance level, then name.
                return new ObservableCollection<AddModDTO>(topCoverLengthAddMods);
            }
        }
    }
}
