/*
 * Looks up one orthotic product and lists the visible orthotic top covers, each with text replaced
 * by the active language's translation where one exists. Both methods first create the product
 * service context, left-join base rows to language rows for Model.AppSettings.ActiveLanguage, and
 * then copy non-empty translated fields onto the base entities in memory. GetOrthotic also returns
 * the product's top cover length through an out parameter, built from a separate image lookup.
 */
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using System.Collections.ObjectModel;
using System.Linq;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        /// <summary>
        /// Get orthotic information
        /// </summary>
        /// <param name="productId">Product Id</param>
        /// <param name="topCoverLength">topcover length</param>
        public OrthoticItem GetOrthotic(string productId, out OrthoticTopCoverLength topCoverLength)
        {
            // The context is created before the query because every query below reads
            // EntityContext.ProductServiceSystem.
            EntityContext.CreateProductServiceSystemContext();

            // A left join keyed on both product id and thickness type keeps products that have no
            // row in the active language; for those, opLang is null.
            var products = from op in EntityContext.ProductServiceSystem.ORTHOTICPRODUCTs.AsNoTracking()
                           join opl in EntityContext.ProductServiceSystem.ORTHOTICPRODUCTLANGUAGEs.Where(l => l.LANG == Model.AppSettings.ActiveLanguage)
                           on new { ProductId = op.PRODUCTID, ThicknessType = op.THICKNESSTYPE.Value }
                           equals new { ProductId = opl.PRODUCTID, ThicknessType = opl.THICKNESSTYPE.Value } into JoinProd
                           from opl in JoinProd.DefaultIfEmpty()
                           select new
                           {
                               OrthoticProd = op,
                               opLang = opl
                           };

            // The rows are enumerated in memory, so the product id filter runs after the join.
            // Select is lazy, so translations are copied only onto rows read up to and including
            // the first match.
            ORTHOTICPRODUCT product = products.AsEnumerable().Select(op =>
            {
                // A translation replaces the base text only when it is non-empty. For example, a
                // language row with an empty WEBPRODUCTNAME keeps the base product name.
                op.OrthoticProd.WEBPRODUCTNAME = (!string.IsNullOrEmpty(op.opLang?.WEBPRODUCTNAME)) ? op.opLang.WEBPRODUCTNAME : op.OrthoticProd.WEBPRODUCTNAME;
                op.OrthoticProd.ORTHOTICTYPEDESC = (!string.IsNullOrEmpty(op.opLang?.ORTHOTICTYPEDESC)) ? op.opLang.ORTHOTICTYPEDESC : op.OrthoticProd.ORTHOTICTYPEDESC;
                op.OrthoticProd.TOPCOVERLENGTHNAMEDESC = (!string.IsNullOrEmpty(op.opLang?.TOPCOVERLENGTHNAMEDESC)) ? op.opLang.TOPCOVERLENGTHNAMEDESC : op.OrthoticProd.TOPCOVERLENGTHNAMEDESC;
                return op.OrthoticProd;
            }).FirstOrDefault(p => p.PRODUCTID == productId);

            // Both results are created up front, so an unknown productId still gives empty,
            // non-null objects and always assigns the out parameter.
            topCoverLength = new OrthoticTopCoverLength();
            OrthoticItem orthotic = new OrthoticItem();

            if (product != null)
            {
                var orthoticImage = EntityContext.ProductServiceSystem.ORTHOTICPRODUCTIMAGEs.AsNoTracking()
                                    .FirstOrDefault(p => p.ORTHOTICIMAGEID == product.WEBPRODUCTID);

                orthotic.WebProductId = product.WEBPRODUCTID;
                orthotic.WebProductName = product.WEBPRODUCTNAME;
                orthotic.OrthoticTypeId = product.ORTHOTICTYPE.Value;
                orthotic.OrthoticTypeDesc = product.ORTHOTICTYPEDESC;
                orthotic.ShoeSelection = product.SHOESELECTION;
                orthotic.PatientSelection = product.PATIENTSELECTION;
                orthotic.ThumbnailImage = orthoticImage?.THUMBNAILIMAGE;

                // The length image is matched on the product's TOPCOVERLENGTHID. When no image row
                // matches, the id and thumbnail stay at their defaults.
                var topCoverLenghtImage = EntityContext.ProductServiceSystem.ORTHOTICTOPCOVERLENGTHIMAGEs.AsNoTracking()
                                          .FirstOrDefault(t => t.TOPCOVERLENGTHID == product.TOPCOVERLENGTHID);

                if (topCoverLenghtImage != null)
                {
                    // TOPCOVERLENGTHID must hold a GUID string, or Guid.Parse throws a
                    // FormatException.
                    topCoverLength.TopCoverLengthId = System.Guid.Parse(topCoverLenghtImage.TOPCOVERLENGTHID);
                    topCoverLength.ThumbnailImage = topCoverLenghtImage.THUMBNAILIMAGE;
                }
                // The name is set even when no image row was found.
                topCoverLength.Name = product.TOPCOVERLENGTHNAMEDESC;
            }

            return orthotic;
        }

        /// <summary>
        /// Get the top covers for orthotic
        /// </summary>
        /// <returns>Top Cover</returns>
        public ObservableCollection<ORTHOTICTOPCOVER> GetOrthoticTopCovers()
        {
            EntityContext.CreateProductServiceSystemContext();

            // Only top covers whose TCSVISIBLE is exactly "Yes" are included, sorted by base name
            // before the language join.
            var topCovers = from otc in EntityContext.ProductServiceSystem.ORTHOTICTOPCOVERs.AsNoTracking()
                                    .Where(t => t.TCSVISIBLE == "Yes").OrderBy(t => t.TOPCOVERNAME)
                            join otcl in EntityContext.ProductServiceSystem.ORTHOTICTOPCOVERLANGUAGEs.Where(l => l.LANG == Model.AppSettings.ActiveLanguage)
                            on otc.ORTHOTICTOPCOVERID equals otcl.ORTHOTICTOPCOVERID into joinTopcover
                            from otcl in joinTopcover.DefaultIfEmpty()
                            select new
                            {
                                OrthoticTopCoverProd = otc,
                                otcLang = otcl
                            };

            return new ObservableCollection<ORTHOTICTOPCOVER>(topCovers.AsEnumerable().Select(otc =>
            {
                // As in GetOrthotic, an empty or missing translation leaves the base TOPCOVERNAME
                // in place.
                otc.OrthoticTopCoverProd.TOPCOVERNAME = (!string.IsNullOrEmpty(otc.otcLang?.TOPCOVERNAME)) ? otc.otcLang.TOPCOVERNAME : otc.OrthoticTopCoverProd.TOPCOVERNAME;
                return otc.OrthoticTopCoverProd;
            }).AsQueryable().ToArray());
        }
    }
}
