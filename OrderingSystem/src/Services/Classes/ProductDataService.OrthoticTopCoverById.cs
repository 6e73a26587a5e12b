/*
 * Looks up one orthotic top cover by id and returns it with its name and description replaced by
 * the active-language translation when one exists. The database filters by id and left-joins the
 * language rows for the active language. Everything after AsEnumerable runs in memory and
 * overrides the text fields. The result is null when no top cover matches.
 */
#region Using...
using System;
using System.Linq;
using System.Data;
using System.Transactions;
using OrderingSystem.Models;
using System.Data.Entity;
using OrderingSystem.Services.Interfaces;
#endregion

namespace OrderingSystem.Services.Classes
{
    #region Product Data Service
    public partial class ProductDataService : IProductDataService
    {
        #region Get Product Data Services
        #region GetOrthoticTopCover
        public ORTHOTICTOPCOVER GetOrthoticTopCover(Guid topCoverId)
        {
            // GroupJoin with SelectMany and DefaultIfEmpty makes a left outer join, so a top cover
            // with no translation still comes back, with otcLang null. Because of AsNoTracking,
            // the text edits below change only the returned object and are not tracked by the
            // context.
            var retVal = OrderingSystem.Models.EntityContext.ProductServiceSystem.ORTHOTICTOPCOVERs.AsNoTracking().Where(t => t.ORTHOTICTOPCOVERID == topCoverId.ToString()).GroupJoin(OrderingSystem.Models.EntityContext.ProductServiceSystem.ORTHOTICTOPCOVERLANGUAGEs.Where(l => l.LANG == Model.AppSettings.ActiveLanguage),
                              otc => otc.ORTHOTICTOPCOVERID,
                              otcl => otcl.ORTHOTICTOPCOVERID,
                              (otc, otcl) => new {
                                  OrthoticTopCoverProd = otc,
                                  otcLang = otcl
                              }).SelectMany(x => x.otcLang.DefaultIfEmpty(), 
                              (otc, otcl) => new
                              {
                                  OrthoticTopCoverProd = otc.OrthoticTopCoverProd,
                                  otcLang = otcl
                              }).AsEnumerable()
                              .Select(otc => 
                              {
                                  // The translation wins only if it is non-empty; a null otcLang
                                  // or an empty translated name keeps the base name.
                                  otc.OrthoticTopCoverProd.TOPCOVERNAME = !string.IsNullOrEmpty(otc.otcLang?.TOPCOVERNAME) ? otc.otcLang.TOPCOVERNAME : otc.OrthoticTopCoverProd.TOPCOVERNAME;
                                  otc.OrthoticTopCoverProd.TOPCOVERDESCRIPTION = !string.IsNullOrEmpty(otc.otcLang?.TOPCOVERDESCRIPTION) ? otc.otcLang.TOPCOVERDESCRIPTION : otc.OrthoticTopCoverProd.TOPCOVERDESCRIPTION;

                                  otc.OrthoticTopCoverProd.TOPCOVERNAME = otc.OrthoticTopCoverProd.TOPCOVERNAME;
                                  otc.OrthoticTopCoverProd.TOPCOVERDESCRIPTION = otc.OrthoticTopCoverProd.TOPCOVERDESCRIPTION;
                                  // The entity is returned itself, so when several translation
                                  // rows match, the join yields one item per row and
                                  // FirstOrDefault keeps the first.
                                  return otc.OrthoticTopCoverProd;
                              }).FirstOrDefault(t => t.ORTHOTICTOPCOVERID == topCoverId.ToString());

            return retVal;
        }
        #endregion
        #endregion
    }
    #endregion
}
