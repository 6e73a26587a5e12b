/*
 * Loads one orthotic web product in the active language and turns its rows into a summary item, a
 * list of thickness options and a list of top cover lengths. Product rows are left-joined to
 * language rows, so translated text replaces stored text only where a translation is present. The
 * merged rows are then read three times. They are grouped into thicknesses ordered by name,
 * keeping only those that have a control option image row. They are grouped into top cover
 * lengths, left-joined to length images and default top covers, and sorted by length id
 * descending. Finally the first row is read to fill the returned item.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        public OrthoticItem GetOrthotic(string webProductId,
            out ObservableCollection<OrthoticThickness> thicknesses,
            out ObservableCollection<OrthoticTopCoverLength> lengths)
        {
            // context
            EntityContext.CreateProductServiceSystemContext();

            // A null webProductId throws here, before any query runs; the product filter below
            // compares WEBPRODUCTID against this local string.
            string swebProductId = webProductId.ToString();
            // Because these rows are read without tracking, the name overrides applied further
            // down change only the in-memory entities, not anything the context would save.
            var products = EntityContext.ProductServiceSystem.ORTHOTICPRODUCTs
                .AsNoTracking()
                .Where(p => p.WEBPRODUCTID == swebProductId);

            // Language rows are limited to the active language; a product with no such row still
            // passes the left join below, with a null language row.
            var productsLang = EntityContext.ProductServiceSystem.ORTHOTICPRODUCTLANGUAGEs
                 .Where(l => l.LANG == Model.AppSettings.ActiveLanguage);

            // product resultset
            var productResult = from op in products
                                join opl in productsLang
                                on new { op.PRODUCTID, op.THICKNESSTYPE.Value }
                                equals new { opl.PRODUCTID, Value = opl.THICKNESSTYPE.Value } into opLang
                                from opl in opLang.DefaultIfEmpty()
                                select new { OrthoticProd = op, opLang = opl };

            // AsEnumerable moves the merge into memory, and the Select is deferred, so every
            // enumeration of finalProducts runs the database query and the merge again: once for
            // thicknesses, once for lengths and once for the first row.
            var finalProducts = productResult.AsEnumerable().Select(op =>
            {
                // update web product
                op.OrthoticProd.WEBPRODUCTNAME = !string.IsNullOrEmpty(op.opLang?.WEBPRODUCTNAME) ? op.opLang.WEBPRODUCTNAME : op.OrthoticProd.WEBPRODUCTNAME;
                // Each translated field wins only when it is non-empty. For example, a language
                // row whose ORTHOTICTYPEDESC is null or empty, or no language row at all, leaves
                // the stored description in place.
                op.OrthoticProd.ORTHOTICTYPEDESC = !string.IsNullOrEmpty(op.opLang?.ORTHOTICTYPEDESC) ? op.opLang.ORTHOTICTYPEDESC : op.OrthoticProd.ORTHOTICTYPEDESC;
                op.OrthoticProd.ORTHOTICTYPEDESC = op.OrthoticProd.ORTHOTICTYPEDESC;

                // update top cover length
                op.OrthoticProd.TOPCOVERLENGTHNAMEDESC = !string.IsNullOrEmpty(op.opLang?.TOPCOVERLENGTHNAMEDESC) ? op.opLang.TOPCOVERLENGTHNAMEDESC : op.OrthoticProd.TOPCOVERLENGTHNAMEDESC;
                op.OrthoticProd.TOPCOVERLENGTHNAMEDESC = op.OrthoticProd.TOPCOVERLENGTHNAMEDESC;

                // update topcover
                op.OrthoticProd.TOPCOVERNAME = !string.IsNullOrEmpty(op.opLang?.TOPCOVERNAME) ? op.opLang.TOPCOVERNAME : op.OrthoticProd.TOPCOVERNAME;
                op.OrthoticProd.TOPCOVERNAME = op.OrthoticProd.TOPCOVERNAME;

                op.OrthoticProd.TOPCOVERDESCRIPTION = !string.IsNullOrEmpty(op.opLang?.TOPCOVERDESCRIPTION) ? op.opLang.TOPCOVERDESCRIPTION : op.OrthoticProd.TOPCOVERDESCRIPTION;
                op.OrthoticProd.TOPCOVERDESCRIPTION = op.OrthoticProd.TOPCOVERDESCRIPTION;

                // The product entity itself is returned with its overrides applied, so the top
                // cover length grouping below sees the translated length description, top cover
                // name and top cover description.
                return op.OrthoticProd;
            });

            // thickness resultset
            var thicknessResult = finalProducts
                    .Where(t => t.THICKNESSTYPE.HasValue)
                    .GroupBy(t => new { t.THICKNESSTYPE, t.THICKNESSNAME, t.THICKNESSTYPEDESC })
                    .OrderBy(t => t.Key.THICKNESSNAME)
                    .Select(t => new OrthoticThickness { Id = t.Key.THICKNESSTYPE.Value, Name = t.Key.THICKNESSNAME, Type = t.Key.THICKNESSTYPE.Value, TypeName = t.Key.THICKNESSTYPEDESC })
                    .ToArray()
                        .Join(
                        EntityContext.ProductServiceSystem.ORTHOTICCONTROLOPTIONIMAGEs,
                        c => c.Id,
                        t => t.ID,
                        (c, t) =>
                        new OrthoticThickness
                        {
                            Id = c.Id,
                            Name = c.Name,
                            Type = c.Type,
                            TypeName = c.TypeName,
                            ThumbnailImage = t.THUMBNAILIMAGE,
                            Description = t.CONTROLOPTIONDESCRIPTION
                        });

            // return the product thicknesses collection
            thicknesses = new ObservableCollection<OrthoticThickness>(thicknessResult);

            //  top cover length resultset
            var topCoverLengthResults = finalProducts.GroupBy(t => new
            {
                t.WEBPRODUCTID,
                t.PRODUCTTOPCOVERID,
                t.TOPCOVERLENGTHNAME,
                t.TOPCOVERLENGTHNAMEDESC,
                t.PRODUCTID,
                t.PRODUCTNUMBER,
                t.TOPCOVERNAME,
                t.TOPCOVERDESCRIPTION,
                t.TOPCOVERLENGTHID
            })
                    .Select(t => t.Key)
                    // get top cover length images
                    .GroupJoin(
                        EntityContext.ProductServiceSystem.ORTHOTICTOPCOVERLENGTHIMAGEs,
                        p => p.TOPCOVERLENGTHID,
                        q1 => q1.TOPCOVERLENGTHID,
                        (p, g1) => new { p, g1 }
                    )
                    // get default topcover
                    .GroupJoin(
                        EntityContext.ProductServiceSystem.ORTHOTICTOPCOVERs,
                        a => a.p.PRODUCTTOPCOVERID,
                        q2 => q2.ORTHOTICTOPCOVERID,
                        (a, g2) => new { a, g2 }
                    )
                    .SelectMany(a => a.a.g1.DefaultIfEmpty(),
                    (a, k1) => new { a, k1 })
                    .SelectMany(a => a.a.g2.DefaultIfEmpty(),
                    (a, k2) =>
                    new OrthoticTopCoverLength
                    {
                        TopCoverLengthId = Guid.Parse(a.a.a.p.TOPCOVERLENGTHID),
                        Id = a.a.a.p.TOPCOVERLENGTHNAME.Value,
                        OrthoticId = Guid.Parse(a.a.a.p.WEBPRODUCTID),
                        Name = a.a.a.p.TOPCOVERLENGTHNAMEDESC,
                        ThumbnailImage = a.k1?.THUMBNAILIMAGE,
                        DetailImage = a.k1?.DETAILIMAGE,
                        ProductId = Guid.Parse(a.a.a.p.PRODUCTID),
                        ProductNumber = a.a.a.p.PRODUCTNUMBER,
                        DefaultTopCover = k2
                    });

            // return top cover lengths collection
            lengths = new ObservableCollection<OrthoticTopCoverLength>(topCoverLengthResults.OrderByDescending(t => t.Id).ToArray());

            // get the first instance of list
            var product = finalProducts.FirstOrDefault();
            // When no product matches, the caller still gets a non-null item, with every field
            // left at its default.
            OrthoticItem orthotic = new OrthoticItem();

            // Only the first merged row fills the item; the other rows of the same web product
            // feed only the thickness and length lists.
            if (product != null)
            {
                // The product image is found by matching its ORTHOTICIMAGEID against the product's
                // WEBPRODUCTID; with no match, the thumbnail below stays null.
                var image = EntityContext.ProductServiceSystem.ORTHOTICPRODUCTIMAGEs.AsNoTracking().FirstOrDefault(p => p.ORTHOTICIMAGEID == product.WEBPRODUCTID);
                orthotic.WebProductId = product.WEBPRODUCTID;
                // ORTHOTICTYPE is nullable, and reading its Value throws when the first row has
                // none.
                orthotic.OrthoticTypeId = product.ORTHOTICTYPE.Value;
                orthotic.OrthoticTypeDesc = product.ORTHOTICTYPEDESC;
                orthotic.PatientSelection = product.PATIENTSELECTION;
                orthotic.ShoeSelection = product.SHOESELECTION;
                orthotic.WebProductName = product.WEBPRODUCTNAME;
                orthotic.ThumbnailImage = image?.THUMBNAILIMAGE;
            }

            return orthotic;
        }
    }
}
