using Model;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace OrderingSystem.Services.Classes
{
    /// <summary>
    /// Provides services for managing and retrieving product-related data, including add/mod details and combinations.
    /// </summary>
    /// <remarks>The <see cref="ProductDataService"/> class implements the <see
    /// cref="IProductDataService"/> interface and is designed to interact with the underlying data source to retrieve
    /// product-specific information. This service is typically used in applications that require access to add/mod
    /// details or combination data for products.</remarks>
    public partial class ProductDataService : IProductDataService
    {
        /// <summary>
        /// Filled on first use and kept for the life of this instance, so a later change of
        /// AppSettings.ActiveLanguage or of the tables is not seen until a new service is created.
        /// </summary>

        /// <summary>
        /// Retrieves the details of an add/mod item based on its unique identifier.
        /// </summary>
        /// <remarks>The method retrieves data from the product service system context. If the specified
        /// add/mod detail ID does not exist, the method throws an exception.</remarks>
        /// <param name="addModDetailID">The unique identifier of the add/mod detail to retrieve.</param>
        /// <returns>An <see cref="ADDMODDETAIL"/> object containing the details of the specified add/mod item,  including its
        /// value, value type, value type ID, category, and category ID.</returns>
        public ADDMODDETAIL GetAddModDetail(System.Guid addModDetailID)
        {
            _ = EntityContext.CreateProductServiceSystemContext();
            var addModDetailId = addModDetailID.ToString();
            ADDMODDETAIL orthAddmod = new ADDMODDETAIL();

            // No match leaves this null, so the reads below throw NullReferenceException; the ID
            // is compared as its string form, so the stored ID must use the same Guid.ToString()
            // format.
            var orthoticaddmodDetail = GetConsolidatedOrthoticaddMod().FirstOrDefault(a => a.ADDMODDETAILID == addModDetailId);

            orthAddmod.AddModDetailId = addModDetailId;
            orthAddmod.Value = orthoticaddmodDetail.VALUE;
            // .Value on the nullable VALUETYPE and CATEGORY throws InvalidOperationException when
            // the row has no value type or category.
            orthAddmod.ValueTypeId = orthoticaddmodDetail.VALUETYPE.Value;
            orthAddmod.ValueType = orthoticaddmodDetail.VALUETYPEDESC;
            orthAddmod.CategoryId = orthoticaddmodDetail.CATEGORY.Value;
            orthAddmod.Category = orthoticaddmodDetail.CATEGORYDESC;
            return orthAddmod;
        }

        /// <summary>
        /// Retrieves all available add-mod combinations.
        /// </summary>
        /// <returns>An array of <see cref="ADDMODCOMBINATION"/> objects representing the available add-mod combinations.  Returns
        /// an empty array if no combinations are available.</returns>
        public ADDMODCOMBINATION[] GetAddModCombinations()
        {
            // AsNoTracking returns detached entities, so changes made to them by callers are not
            // saved through this context.
            return EntityContext.ProductServiceSystem.ADDMODCOMBINATIONs.AsNoTracking().ToArray();
        }

        /// <summary>
        /// Retrieves a consolidated list of ORTHOTICADDMOD items, combining default data with language-specific
        /// overrides based on the active language setting.
        /// </summary>
        /// <remarks>This method combines data from two sources: the primary set of ORTHOTICADDMOD items
        /// and a set of language-specific overrides. If a language-specific entry exists for a given  ORTHOTICADDMOD
        /// item (based on the topcover length ID, add-mod ID, and add-mod detail ID),  the override values are applied
        /// to the resulting item.  If no language-specific entry exists, the default values are used. The method
        /// ensures that the returned collection is materialized as a list for immediate consumption.</remarks>
        /// <returns>An <see cref="IEnumerable{T}"/> of <see cref="ORTHOTICADDMOD"/> objects, where each item represents a
        /// combination of default data and language-specific overrides.</returns>
        private IEnumerable<ORTHOTICADDMOD> GetConsolidatedOrthoticaddMod()
        {
            if (orthoticaddModList == null)
            {
                var list = from oam in EntityContext.ProductServiceSystem.ORTHOTICADDMODs.AsNoTracking()
                           join oaml in EntityContext.ProductServiceSystem.ORTHOTICADDMODLANGUAGEs.Where(l => l.LANG == AppSettings.ActiveLanguage) on new { TopcoverLengthId = oam.TOPCOVERLENGTHID, AddModId = oam.ADDMODID, AddModDetailId = oam.ADDMODDETAILID } equals new { TopcoverLengthId = oaml.TOPCOVERLENGTHID, AddModId = oaml.ADDMODID, AddModDetailId = oaml.ADDMODDETAILID } into joinedList
                           from x in joinedList.DefaultIfEmpty()
                           select new { OrthAddMod = oam, oamLang = x };

                // AsEnumerable moves the rest to memory because the override lambda assigns
                // properties, which a database query cannot translate.
                orthoticaddModList = list.AsEnumerable().Select(oam =>
                {
                    // A language field replaces the default only when it is non-empty; a null or
                    // empty translation keeps the default wording. Fields are overwritten on the
                    // untracked entity, so nothing is written back.
                    oam.OrthAddMod.DEFAULTTYPEDESC = !string.IsNullOrEmpty(oam.oamLang?.DEFAULTTYPEDESC) ? oam.oamLang.DEFAULTTYPEDESC : oam.OrthAddMod.DEFAULTTYPEDESC;
                    oam.OrthAddMod.COMMENT = !string.IsNullOrEmpty(oam.oamLang?.COMMENT) ? oam.oamLang.COMMENT : oam.OrthAddMod.COMMENT;
                    oam.OrthAddMod.VALUE = !string.IsNullOrEmpty(oam.oamLang?.VALUE) ? oam.oamLang.VALUE : oam.OrthAddMod.VALUE;
                    oam.OrthAddMod.CATEGORYDESC = !string.IsNullOrEmpty(oam.oamLang?.CATEGORYDESC) ? oam.oamLang.CATEGORYDESC : oam.OrthAddMod.CATEGORYDESC;
                    oam.OrthAddMod.VALUETYPEDESC = !string.IsNullOrEmpty(oam.oamLang?.VALUETYPEDESC) ? oam.oamLang.VALUETYPEDESC : oam.OrthAddMod.VALUETYPEDESC;
                    return oam.OrthAddMod;
                }).ToList();
            }
            return orthoticaddModList;
        }

    }
}
