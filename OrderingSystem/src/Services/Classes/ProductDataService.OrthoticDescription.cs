/*
 * Builds an orthotic product description for a web product ID, with the product name and
 * description texts in the active language where a translation exists. Product rows are
 * left-joined to language rows by product and thickness type. Missing translated fields fall back
 * to the base values. The merged rows then give the distinct thickness and top-cover length lists,
 * returned through the out parameters. The first row fills the returned item, with stripped
 * patient-selection HTML and an optional detail image.
 */
using System;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;
using System.Text.RegularExpressions;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        public OrthoticItem GetOrthoticDescription(string webProductID, out string thicknesses, out string lengths)
        {
            EntityContext.CreateProductServiceSystemContext();
            // A null webProductID throws here, since ToString is called on it.
            string webProductId = webProductID.ToString();
            IQueryable<ORTHOTICPRODUCT> orthoQuery = EntityContext.ProductServiceSystem.ORTHOTICPRODUCTs.AsNoTracking().Where(p => p.WEBPRODUCTID == webProductId);

            var orthoLanQuery = EntityContext.ProductServiceSystem.ORTHOTICPRODUCTLANGUAGEs.Where(l => l.LANG == Model.AppSettings.ActiveLanguage);

            // GroupJoin followed by SelectMany over DefaultIfEmpty forms a left outer join. A
            // product with no row in the active language is kept, with opLang set to null.
            var result = orthoQuery.GroupJoin(
                orthoLanQuery,
                op => new { ProductId = op.PRODUCTID, ThicknessType = op.THICKNESSTYPE.Value },
                opl => new { ProductId = opl.PRODUCTID, ThicknessType = opl.THICKNESSTYPE.Value },
                (op, opl) => new { OrthoticProd = op, opLang = opl })
                .SelectMany(x => x.opLang.DefaultIfEmpty(), (op, opl) => new { OrthoticProd = op.OrthoticProd, opLang = opl })
                .AsEnumerable()
                .Select(op =>
                {
                    // A translated value replaces the base value only when it is non-empty. The
                    // product rows are loaded without tracking, so these writes change only the
                    // in-memory objects.
                    op.OrthoticProd.WEBPRODUCTNAME = !string.IsNullOrEmpty(op.opLang?.WEBPRODUCTNAME) ? op.opLang.WEBPRODUCTNAME : op.OrthoticProd.WEBPRODUCTNAME;
                    op.OrthoticProd.ORTHOTICTYPEDESC = !string.IsNullOrEmpty(op.opLang?.ORTHOTICTYPEDESC) ? op.opLang.ORTHOTICTYPEDESC : op.OrthoticProd.ORTHOTICTYPEDESC;
                    op.OrthoticProd.THICKNESSNAME = !string.IsNullOrEmpty(op.opLang?.THICKNESSNAME) ? op.opLang.THICKNESSNAME : op.OrthoticProd.THICKNESSNAME;
                    op.OrthoticProd.TOPCOVERLENGTHNAMEDESC = !string.IsNullOrEmpty(op.opLang?.TOPCOVERLENGTHNAMEDESC) ? op.opLang.TOPCOVERLENGTHNAMEDESC : op.OrthoticProd.TOPCOVERLENGTHNAMEDESC;

                    op.OrthoticProd.THICKNESSNAME = op.OrthoticProd.THICKNESSNAME;
                    op.OrthoticProd.ORTHOTICTYPEDESC = op.OrthoticProd.ORTHOTICTYPEDESC;
                    op.OrthoticProd.TOPCOVERLENGTHNAMEDESC = op.OrthoticProd.TOPCOVERLENGTHNAMEDESC;
                    return op.OrthoticProd;
                })
                .AsQueryable();

            // Each enumeration of result reruns the database query and the merge. Distinct keeps
            // the sorted order, so thickness names B, A, B give "A, B".
            var thicknessQuery = result.OrderBy(c => c.THICKNESSNAME).Select(f => f.THICKNESSNAME).Distinct();
            thicknesses = string.Join(", ", thicknessQuery);

            // Sorted by TOPCOVERLENGTHNAME but listed by its description.
            var lengthQuery = result.OrderBy(t => t.TOPCOVERLENGTHNAME).Select(t => t.TOPCOVERLENGTHNAMEDESC).Distinct();
            lengths = string.Join(", ", lengthQuery);

            // No ordering is applied, so this is whichever joined row comes first.
            var product = result.FirstOrDefault();
            OrthoticItem orthoticItem = new OrthoticItem();
            string patientSelection = product?.PATIENTSELECTION;

            if (!string.IsNullOrEmpty(patientSelection))
            {
                // Each lazy pattern removes from an opening tag to the nearest closing tag.
                // Without Singleline, a match cannot span a line break.
                patientSelection = Regex.Replace(patientSelection, "<iframe.*?/iframe>", "", RegexOptions.IgnoreCase);
                patientSelection = Regex.Replace(patientSelection, "<a.*?/a>", "", RegexOptions.IgnoreCase);
                patientSelection = Regex.Replace(patientSelection, "<p.*?/p>", "", RegexOptions.IgnoreCase);
            }
            if (product != null)
            {
                orthoticItem.WebProductId = product.WEBPRODUCTID;
                // A null orthotic type maps to 0.
                orthoticItem.OrthoticTypeId = product.ORTHOTICTYPE != null ? (int)product.ORTHOTICTYPE : 0;
                orthoticItem.OrthoticTypeDesc = product.ORTHOTICTYPEDESC;
                orthoticItem.PatientSelection = patientSelection;
                orthoticItem.ShoeSelection = product.SHOESELECTION;
                orthoticItem.WebProductName = product.WEBPRODUCTNAME;
                // The image is matched by comparing ORTHOTICIMAGEID with the product's
                // WEBPRODUCTID.
                var imageProduct = EntityContext.ProductServiceSystem.ORTHOTICPRODUCTIMAGEs.AsNoTracking().FirstOrDefault(p => p.ORTHOTICIMAGEID == product.WEBPRODUCTID);
                if (imageProduct != null)
                {
                    orthoticItem.DetailImage = imageProduct.DETAILIMAGE;
                }
            }
            // When no product matches, an empty item is returned rather than null, and both out
            // strings are empty.
            return orthoticItem;
        }
    }
}
