/*
 * Reads additional-modification records and their detail rows, replacing text with the active
 * language's translation wherever that translation is non-empty. GetAddModDetail finds one detail
 * row, or the first row for a modification, then calls GetAddMod to load the parent record. It
 * returns the parent through an out parameter, alongside a detail object built from the row. Both
 * methods read with AsNoTracking, so the context does not track the translated values written onto
 * the entities.
 */
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        #region Additional Modification Data Service Methods

        /// <summary>
        /// Returns the modification whose ADDMODID equals the Guid's string form, or null when none
        /// matches.
        /// </summary>
        public ADDMOD GetAddMod(Guid addModID)
        {
            string addModId;

            EntityContext.CreateProductServiceSystemContext();
            addModId = addModID.ToString();

            DbQuery<ADDMOD> addMods = EntityContext.ProductServiceSystem.ADDMODs.AsNoTracking();

            // GroupJoin plus DefaultIfEmpty forms a left join, so a modification with no row in
            // the active language still appears, with a null amLang that the ?. checks below fall
            // back from. Everything after AsEnumerable runs in memory.
            var transLatedAM = addMods
                .GroupJoin(EntityContext.ProductServiceSystem.ADDMODLANGUAGEs.Where(l => l.LANG == Model.AppSettings.ActiveLanguage),
                am => am.ADDMODID, aml => aml.ADDMODID, (am, aml) => new { AddMod = am, amLang = aml })
                .SelectMany(x => x.amLang.DefaultIfEmpty(),
                           (am, aml) => new { AddMod = am.AddMod, amLang = aml })
                .AsEnumerable()
                .Select(am =>
                {
                    // Each field takes the translation only when it is non-empty, e.g. an empty
                    // translated name leaves the base ADDMODNAME in place.
                    am.AddMod.ADDMODNAME = !string.IsNullOrEmpty(am.amLang?.ADDMODNAME) ? am.amLang.ADDMODNAME : am.AddMod.ADDMODNAME;
                    am.AddMod.DESCRIPTION = !string.IsNullOrEmpty(am.amLang?.DESCRIPTION) ? am.amLang.DESCRIPTION : am.AddMod.DESCRIPTION;
                    am.AddMod.FORUSEDESC = !string.IsNullOrEmpty(am.amLang?.FORUSEDESC) ? am.amLang.FORUSEDESC : am.AddMod.FORUSEDESC;
                    am.AddMod.LABRECOMMENDATION = !string.IsNullOrEmpty(am.amLang?.LABRECOMMENDATION) ? am.amLang.LABRECOMMENDATION : am.AddMod.LABRECOMMENDATION;
                    am.AddMod.CONTRAINDICATION = !string.IsNullOrEmpty(am.amLang?.CONTRAINDICATION) ? am.amLang.CONTRAINDICATION : am.AddMod.CONTRAINDICATION;
                    return am.AddMod;
                });

            // The id match runs over the lazy in-memory sequence, so rows are translated only up
            // to the first match.
            return transLatedAM.FirstOrDefault(a => a.ADDMODID == addModId);
        }
        
        /// <summary>
        /// With a detail id, describes that detail row; without one, the result carries only
        /// AddModId. In both branches the parent modification comes back through addmod.
        /// </summary>
        public ADDMODDETAIL GetAddModDetail(
            Guid? addModDetailId, 
            Guid addModId, 
            out ADDMOD addmod)
        {
            EntityContext.CreateProductServiceSystemContext();
            ADDMODDETAIL addModDetail = new ADDMODDETAIL();
            DbQuery<ORTHOTICADDMOD> orthAddMods = EntityContext.ProductServiceSystem.ORTHOTICADDMODs.AsNoTracking();

            // The language join matches all three keys, so a translation applies only to its exact
            // top-cover-length, modification and detail combination. AsQueryable wraps the
            // in-memory results, so the lookups below compare strings in C#, not in the database.
            var transLateOrthAM = orthAddMods
                .GroupJoin(EntityContext.ProductServiceSystem.ORTHOTICADDMODLANGUAGEs.Where(l => l.LANG == Model.AppSettings.ActiveLanguage),
                oam => new { oam.TOPCOVERLENGTHID, oam.ADDMODID, oam.ADDMODDETAILID }, oaml => new { oaml.TOPCOVERLENGTHID, oaml.ADDMODID, oaml.ADDMODDETAILID}, (oam, oaml) => new { OrthAddMod = oam, oamLang = oaml })
                .SelectMany(x => x.oamLang.DefaultIfEmpty(),
                           (oam, oaml) => new { OrthAddMod = oam.OrthAddMod, oamLang = oaml})
                .AsEnumerable()
                .Select(oam =>
                {
                    oam.OrthAddMod.DEFAULTTYPEDESC = !string.IsNullOrEmpty(oam.oamLang?.DEFAULTTYPEDESC) ? oam.oamLang.DEFAULTTYPEDESC : oam.OrthAddMod.DEFAULTTYPEDESC;
                    oam.OrthAddMod.COMMENT = !string.IsNullOrEmpty(oam.oamLang?.COMMENT) ? oam.oamLang.COMMENT : oam.OrthAddMod.COMMENT;
                    oam.OrthAddMod.VALUE = !string.IsNullOrEmpty(oam.oamLang?.VALUE) ? oam.oamLang.VALUE : oam.OrthAddMod.VALUE;
                    oam.OrthAddMod.CATEGORYDESC = !string.IsNullOrEmpty(oam.oamLang?.CATEGORYDESC) ? oam.oamLang.CATEGORYDESC : oam.OrthAddMod.CATEGORYDESC;
                    oam.OrthAddMod.VALUETYPEDESC = !string.IsNullOrEmpty(oam.oamLang?.VALUETYPEDESC) ? oam.oamLang.VALUETYPEDESC : oam.OrthAddMod.VALUETYPEDESC;
                    return oam.OrthAddMod;
                })
                .AsQueryable();
                                                        
            if (addModDetailId != null)
            {
                // get the specific detail
                ORTHOTICADDMOD orthAddMod = transLateOrthAM.FirstOrDefault(a => a.ADDMODDETAILID == addModDetailId.ToString());

                // get the parent addmod
                addmod = GetAddMod(Guid.Parse(orthAddMod.ADDMODID));

                addModDetail.AddModId = Guid.Parse(addmod.ADDMODID);
                addModDetail.AddModDetailId = addModDetailId.ToString();
                addModDetail.Value = orthAddMod.VALUE;
                // Missing numbers become 0, e.g. a null VALUETYPE gives ValueTypeId 0.
                addModDetail.ValueTypeId = orthAddMod.VALUETYPE ?? default(int);
                addModDetail.ValueType = orthAddMod.VALUETYPEDESC;
                addModDetail.CategoryId = orthAddMod.CATEGORY ?? default(int);
                addModDetail.Category = orthAddMod.CATEGORYDESC;
                addModDetail.NoAddsModsDefault = orthAddMod.NOADDSMODSDEFAULT ?? default(int);

                // Only a stored value of exactly 1 marks the parent as having a default. Any other
                // value leaves HasDefaultValue as loaded.
                if (addModDetail.NoAddsModsDefault == 1)
                {
                    addmod.HasDefaultValue = true;
                }
            }
            else
            {
                // get the parent addmod
                ORTHOTICADDMOD orthAddMod = transLateOrthAM.FirstOrDefault(a => a.ADDMODID == addModId.ToString());
                // The first row for the modification is used only to reach its parent; no detail
                // fields are filled.
                addmod = GetAddMod(Guid.Parse(orthAddMod.ADDMODID));
                addModDetail.AddModDetailId = null;
                addModDetail.AddModId = Guid.Parse(addmod.ADDMODID);
            }

            return addModDetail;
        }

        #endregion
    }
}
