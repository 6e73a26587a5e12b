/*
 * Builds the list of add-mods tied to one top cover length, with text fields swapped for the
 * active language where a translation exists. Orthotic add-mod rows are filtered and localized
 * first, then every add-mod is loaded and localized in memory. The two sets are matched on
 * ADDMODID. The matched add-mods are sorted by importance and name, then de-duplicated. Both
 * lookups read Model.AppSettings.ActiveLanguage, so the language must be set before the call.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;


namespace OrderingSystem.Services.Classes {
    public partial class ProductDataService : IProductDataService {
        /// <summary>
        /// Returns an empty collection when no orthotic rows carry the given id, because the final
        /// match has nothing on its left side.
        /// </summary>
        public ObservableCollection<ADDMOD> GetAlwaysOnAddMods(Guid topCoverLengthId) {

            // The Guid is compared as text because TOPCOVERLENGTHID is a string column, so the
            // stored format must match Guid.ToString().
            var orthoticAddMods = EntityContext.ProductServiceSystem.ORTHOTICADDMODs.AsNoTracking()               
                .Where(o => o.TOPCOVERLENGTHID == topCoverLengthId.ToString()).OrderBy(o=>o.ADDMODID);

            var lang = EntityContext.ProductServiceSystem.ORTHOTICADDMODLANGUAGEs
                .Where(l => l.LANG == Model.AppSettings.ActiveLanguage);
            // GroupJoin plus SelectMany with DefaultIfEmpty forms a left join on the three-part
            // key, so an untranslated row still appears once with a null oamLang. A row with
            // several matching language rows appears once per match.
            var lang1 = orthoticAddMods
                .GroupJoin(lang, oam => new {
                                                oam.TOPCOVERLENGTHID,
                                                oam.ADDMODID,
                                                oam.ADDMODDETAILID
                                            },
                                            oaml => new {
                                                            oaml.TOPCOVERLENGTHID,
                                                            oaml.ADDMODID,
                                                            oaml.ADDMODDETAILID
                                                        }, (oam, oaml)
                                    => new {oam, oamLang = oaml}).SelectMany(x => x.oamLang.DefaultIfEmpty(),
                                                                        (oam, oamLang) => new {oam.oam, oamLang})
                .AsEnumerable().Select(oam => 
                    {
                        // A translated value wins only when it is non-empty; a null oamLang or a
                        // blank translation keeps the base text. The entity itself is overwritten
                        // rather than copied.
                        oam.oam.DEFAULTTYPEDESC = !string.IsNullOrEmpty(oam.oamLang?.DEFAULTTYPEDESC) ? oam.oamLang.DEFAULTTYPEDESC : oam.oam.DEFAULTTYPEDESC;
                        oam.oam.COMMENT = !string.IsNullOrEmpty(oam.oamLang?.COMMENT) ? oam.oamLang.COMMENT : oam.oam.COMMENT;
                        oam.oam.VALUE = !string.IsNullOrEmpty(oam.oamLang?.VALUE) ? oam.oamLang.VALUE : oam.oam.VALUE;
                        oam.oam.CATEGORYDESC = !string.IsNullOrEmpty(oam.oamLang?.CATEGORYDESC) ? oam.oamLang.CATEGORYDESC : oam.oam.CATEGORYDESC;
                        oam.oam.VALUETYPEDESC = !string.IsNullOrEmpty(oam.oamLang?.VALUETYPEDESC) ? oam.oamLang.VALUETYPEDESC : oam.oam.VALUETYPEDESC;
                        
                        // AsQueryable below only wraps this in-memory sequence, so the work runs
                        // lazily when the final query enumerates it.
                        return oam.oam;
                    }).AsQueryable();


            // No filter is applied here, so every add-mod row is read and localized.
            var joinQueryable = EntityContext.ProductServiceSystem.ADDMODs
                .AsNoTracking() as IQueryable<ADDMOD>;

            var addModLang = EntityContext.ProductServiceSystem.ADDMODLANGUAGEs
                .Where(l => l.LANG == Model.AppSettings.ActiveLanguage);
            // The same left-join fallback is used, keyed on ADDMODID alone.
            var lang1Query = joinQueryable
                .GroupJoin(addModLang, am => am.ADDMODID, aml => aml.ADDMODID, (am, aml) => new
                                                                                            {am, amLang = aml})
                .SelectMany(x => x.amLang.DefaultIfEmpty(), (am, amLang) => new
                                                                                {am.am, amLang})
                .AsEnumerable().Select(am =>
                                           {
                                             am.am.ADDMODNAME = !string.IsNullOrEmpty(am.amLang?.ADDMODNAME)
                                                                    ? am.amLang.ADDMODNAME
                                                                    : am.am.ADDMODNAME;
                                             am.am.DESCRIPTION = !string.IsNullOrEmpty(am.amLang?.DESCRIPTION)
                                                                     ? am.amLang.DESCRIPTION
                                                                     : am.am.DESCRIPTION;
                                             am.am.FORUSEDESC = !string.IsNullOrEmpty(am.amLang?.FORUSEDESC)
                                                                    ? am.amLang.FORUSEDESC
                                                                    : am.am.FORUSEDESC;
                                             am.am.LABRECOMMENDATION = !string.IsNullOrEmpty(am.amLang?.LABRECOMMENDATION)
                                                                           ? am.amLang.LABRECOMMENDATION
                                                                           : am.am.LABRECOMMENDATION;
                                             am.am.CONTRAINDICATION = !string.IsNullOrEmpty(am.amLang?.CONTRAINDICATION)
                                                                          ? am.amLang.CONTRAINDICATION
                                                                          : am.am.CONTRAINDICATION;
                                             // ToArray materializes the localized add-mods once,
                                             // so the cross join below reuses these instances
                                             // instead of re-querying per orthotic row.
                                             return am.am;
                                           })
                .ToArray();



            // Each orthotic row is paired with every add-mod and kept where ADDMODID matches.
            // Sorting uses the localized ADDMODNAME. If two orthotic rows share ADDMODID X, both
            // pairs select the same array element, and Distinct collapses that repeated instance.
            return
                new ObservableCollection<ADDMOD>(
                    (lang1.SelectMany(p => lang1Query, (p, q) => new {p, q})
                        .Where(h => h.p.ADDMODID == h.q.ADDMODID).OrderBy(h => h.q.IMPORTANCELEVEL).ThenBy(h => h.q.ADDMODNAME)
                        .Select(h => h.q)).AsEnumerable().Distinct().ToArray());
        }
    }
}
