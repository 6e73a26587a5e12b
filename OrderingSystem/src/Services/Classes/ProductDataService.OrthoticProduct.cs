/*
 * Reads orthotic products through the shared entity context and localizes their text for the
 * active application language. The two data lookups left-join each product row to its language row
 * on product ID and thickness type. They use the translated name and type description when
 * non-empty and fall back to the product row's own text otherwise. GetOrthotic builds a view model
 * and adds images, GetOrthoticProduct returns the entity, and GetAvailableOrthoticProduct checks
 * visibility.
 */
using System.Data.Entity;
using System.Linq;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using AppSettings = Model.AppSettings;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        public OrthoticItem GetOrthotic(string webProductID)
        {
            string webProductId = webProductID.ToString();

            // This is an untracked read, and rows are matched by web product ID. Several product
            // rows can share one web product ID, for example one per thickness type.
            var products = EntityContext.ProductServiceSystem.ORTHOTICPRODUCTs.AsNoTracking().Where(p => p.WEBPRODUCTID == webProductId);

            var orthoticProductLst = EntityContext.ProductServiceSystem.ORTHOTICPRODUCTLANGUAGEs.Where(l => l.LANG == AppSettings.ActiveLanguage);

            // GroupJoin followed by SelectMany over DefaultIfEmpty forms a left outer join, so a
            // product with no row in the active language still appears with opLang null, which the
            // ?. checks handle. AsEnumerable moves the fallback choices into memory.
            // FirstOrDefault keeps the first joined row and gives null when nothing matches.
            OrthoticItem product = products.GroupJoin(orthoticProductLst,
                                    op => new { ProductId = op.PRODUCTID, ThicknessType = op.THICKNESSTYPE.Value },
                                    opl => new { ProductId = opl.PRODUCTID, ThicknessType = opl.THICKNESSTYPE.Value },
                                    (op, opl) => new { OrthoticProd = op, opLang = opl })
                                    .SelectMany(x => x.opLang.DefaultIfEmpty(), (op, opl) => new { OrthoticProd = op.OrthoticProd, opLang = opl })
                                    .AsEnumerable()
                                    .Select(op => new OrthoticItem()
                                    {
                                        WebProductId = op.OrthoticProd.WEBPRODUCTID,
                                        WebProductName = string.IsNullOrEmpty(op.opLang?.WEBPRODUCTNAME) ? op.OrthoticProd.WEBPRODUCTNAME : op.opLang.WEBPRODUCTNAME,
                                        OrthoticTypeId = op.OrthoticProd.ORTHOTICTYPE.Value,
                                        OrthoticTypeDesc = string.IsNullOrEmpty(op.opLang?.ORTHOTICTYPEDESC) ? op.OrthoticProd.ORTHOTICTYPEDESC : op.opLang.ORTHOTICTYPEDESC,
                                        ShoeSelection = op.OrthoticProd.SHOESELECTION,
                                        PatientSelection = op.OrthoticProd.PATIENTSELECTION
                                    }).FirstOrDefault();

            if (product != null)
            {
                product.OrthoticTypeDesc = product.OrthoticTypeDesc;
                // Images are keyed by the web product ID rather than the product ID; without an
                // image row both image properties stay unset.
                var productImage = EntityContext.ProductServiceSystem.ORTHOTICPRODUCTIMAGEs.AsNoTracking().FirstOrDefault(p => p.ORTHOTICIMAGEID == product.WebProductId);

                if (productImage != null)
                {
                    product.DetailImage = productImage.DETAILIMAGE;
                    product.ThumbnailImage = productImage.THUMBNAILIMAGE;
                }
            }

            return product;
        }

        public bool GetAvailableOrthoticProduct(string productID)
        {
            var result = false;

            // ToUpper makes the visibility check case-insensitive, so "yes" and "Yes" both count
            // as visible. Any other value, or no row with this product ID, leaves the result
            // false.
            if (EntityContext.ProductServiceSystem.ORTHOTICPRODUCTs
                    .Where(op => op.PRODUCTID == productID && op.TCSVISIBLE.ToUpper() == "YES")
                    .FirstOrDefault() != null)
            {
                result = true;
            }

            return result;
        }

        public ORTHOTICPRODUCT GetOrthoticProduct(string productID)
        {
            string productId = productID.ToString();

            var orthoticProducts = EntityContext.ProductServiceSystem.ORTHOTICPRODUCTs.AsNoTracking();

            var orthoticProductLst = EntityContext.ProductServiceSystem.ORTHOTICPRODUCTLANGUAGEs.Where(l => l.LANG == AppSettings.ActiveLanguage);

            // This is the same left join as in GetOrthotic, but over every product. The product ID
            // filter runs in memory after AsEnumerable, and the first match or null is returned.
            var orthoticProduct = orthoticProducts.GroupJoin(orthoticProductLst,
                                   op => new { ProductId = op.PRODUCTID, ThicknessType = op.THICKNESSTYPE.Value },
                                   opl => new { ProductId = opl.PRODUCTID, ThicknessType = opl.THICKNESSTYPE.Value },
                                   (op, opl) => new { OrthoticProd = op, opLang = opl })
                                   .SelectMany(x => x.opLang.DefaultIfEmpty(), (op, opl) => new { OrthoticProd = op.OrthoticProd, opLang = opl })
                                   .AsEnumerable().Select(op =>
                                   {
                                       // This overwrites the entity's own text with the
                                       // translation. Because the query is untracked, the context
                                       // does not save these changes.
                                       op.OrthoticProd.WEBPRODUCTNAME = string.IsNullOrEmpty(op.opLang?.WEBPRODUCTNAME) ? op.OrthoticProd.WEBPRODUCTNAME : op.opLang.WEBPRODUCTNAME;
                                       op.OrthoticProd.ORTHOTICTYPEDESC = string.IsNullOrEmpty(op.opLang?.ORTHOTICTYPEDESC) ? op.OrthoticProd.ORTHOTICTYPEDESC : op.opLang.ORTHOTICTYPEDESC;
                                       op.OrthoticProd.ORTHOTICTYPEDESC = op.OrthoticProd.ORTHOTICTYPEDESC;
                                       return op.OrthoticProd;
                                   }).FirstOrDefault(p => p.PRODUCTID == productId);

            return orthoticProduct;
        }
    }
}
