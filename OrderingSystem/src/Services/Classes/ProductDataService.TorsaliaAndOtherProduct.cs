/*
 * Reads one Torsalia product or one other product from the ProductServiceSystem context and
 * overlays texts from its language table for AppSettings.ActiveLanguage. Each query joins product
 * rows to language rows, and AsEnumerable then switches to in-memory LINQ. Each localized field
 * takes the language value when it is non-empty and otherwise keeps the base column.
 * GetTherafrimProduct returns the entity and also fills an out Torsalia with its fields and an
 * image row. Both GetOtherProduct overloads project the same fields into an OtherProductItem and
 * differ only in the key they filter on.
 */
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using Model;
using TeltaTec.Extensions;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {

        /// <summary>
        /// This methods return torsalia product with bundle Check
        /// </summary>
        public TORSALIAPRODUCT GetTherafrimProduct(string productId, out Torsalia torsalia)
        {
            // AsNoTracking means the context does not track these entities, so the text overlay
            // below changes only the returned objects.
            var torsaLiaProducts = EntityContext.ProductServiceSystem.TORSALIAPRODUCTs.AsNoTracking();
            // The SelectMany over the whole language table plus the Where on PRODUCTID and LANG
            // acts as an inner join, so a product with no row for the active language yields
            // nothing and the method returns null. The productId filter is not part of this
            // database query; it is applied after AsEnumerable, so joined rows are read and
            // overlaid in memory until FirstOrDefault meets the requested product.
            var torsaliaProduct = torsaLiaProducts.SelectMany(lang =>
                    EntityContext.ProductServiceSystem.TORSALIAPRODUCTLANGUAGEs, (tf, tfLang) => new { TorsaliaProd = tf, tfLang })
                .Where(tf => tf.TorsaliaProd.PRODUCTID == tf.tfLang.PRODUCTID && tf.tfLang.LANG == AppSettings.ActiveLanguage)
                .AsEnumerable()
                .Select(tf =>
                {
                    {
                        // A field keeps its base value unless the language row holds a non-null,
                        // non-empty text; for example a null language WEBPRODUCT leaves the base
                        // WEBPRODUCT as it was.
                        tf.TorsaliaProd.WEBPRODUCT = !string.IsNullOrEmpty(tf.tfLang?.WEBPRODUCT)
                                                          ? tf.tfLang.WEBPRODUCT
                                                          : tf.TorsaliaProd.WEBPRODUCT;
                        tf.TorsaliaProd.PRODUCTGENDERDESC = !string.IsNullOrEmpty(tf.tfLang?.PRODUCTGENDERDESC)
                                                                 ? tf.tfLang.PRODUCTGENDERDESC
                                                                 : tf.TorsaliaProd.PRODUCTGENDERDESC;
                        tf.TorsaliaProd.COLORNAMEDESC = !string.IsNullOrEmpty(tf.tfLang?.COLORNAMEDESC)
                                                             ? tf.tfLang.COLORNAMEDESC
                                                             : tf.TorsaliaProd.COLORNAMEDESC;
                        tf.TorsaliaProd.PRODUCTGENDERDESC = !string.IsNullOrEmpty(tf.tfLang?.PRODUCTGENDERDESC)
                                                                 ? tf.tfLang.PRODUCTGENDERDESC
                                                                 : tf.TorsaliaProd.PRODUCTGENDERDESC;
                        tf.TorsaliaProd.PRODUCTDESC = !string.IsNullOrEmpty(tf.tfLang?.PRODUCTDESC)
                                                           ? tf.tfLang.PRODUCTDESC
                                                           : tf.TorsaliaProd.PRODUCTDESC;
                        tf.TorsaliaProd.TORSALIADESCRIPTION = !string.IsNullOrEmpty(tf.tfLang?.TORSALIADESCRIPTION)
                                                                    ? tf.tfLang.TORSALIADESCRIPTION
                                                                    : tf.TorsaliaProd.TORSALIADESCRIPTION;
                        tf.TorsaliaProd.SUPPORTNAMEDESC = !string.IsNullOrEmpty(tf.tfLang?.SUPPORTNAMEDESC)
                                                               ? tf.tfLang.SUPPORTNAMEDESC
                                                               : tf.TorsaliaProd.SUPPORTNAMEDESC;

                        // The mutated base entity is returned rather than a new object, so callers
                        // get a TORSALIAPRODUCT carrying the localized texts.
                        return tf.TorsaliaProd;
                    }
                })
                .AsQueryable();

            // AsQueryable wraps the in-memory sequence, so this predicate runs as LINQ to Objects
            // and gives null when no joined row has that PRODUCTID.
            var product = torsaliaProduct.FirstOrDefault(f => f.PRODUCTID == productId);
            // The out value is always a new Torsalia, even when no product is found; its fields
            // then keep their defaults.
            torsalia = new Torsalia();
            if (product != null)
            {
                // The descriptive fields are read from the already overlaid entity, so Gender,
                // ColorName, ProductDesc, TorsaliaDesc and SupportName carry active-language texts
                // where they exist.
                torsalia.WebProductId = product.WEBPRODUCTID;
                torsalia.WebProductName = product.WEBPRODUCT;
                // GetValueOrDefault turns a null nullable column into its type's default, for
                // example 0 for a null numeric COLORNAME; GenderId, SizeId and SupportId follow
                // the same rule.
                torsalia.ColorNo = product.COLORNAME.GetValueOrDefault();
                torsalia.ColorName = product.COLORNAMEDESC;
                torsalia.CRSColorDesc = product.CRSCOLORDESC;
                torsalia.Gender = product.PRODUCTGENDERDESC;
                torsalia.GenderId = product.PRODUCTGENDER.GetValueOrDefault();
                torsalia.ProductDesc = product.PRODUCTDESC;
                torsalia.TorsaliaDesc = product.TORSALIADESCRIPTION;
                torsalia.ProductNumber = product.PRODUCTNUMBER;
                torsalia.QtyStatus = product.QTYSTATUS;
                torsalia.SizeId = product.SIZE.GetValueOrDefault();
                torsalia.Size = product.SIZEDESC;

                // The image is matched on the product's WEBPRODUCTCOLORID against TORSALIACOLORID,
                // not on PRODUCTID; if several rows match, FirstOrDefault picks one without an
                // explicit order.
                TORSALIAPRODUCTIMAGE image = EntityContext.ProductServiceSystem.TORSALIAPRODUCTIMAGEs.AsNoTracking().FirstOrDefault(o => o.TORSALIACOLORID == product.WEBPRODUCTCOLORID);
                // With no image row, ThumbnailImage and DetailImage keep their defaults from the
                // new Torsalia.
                if (image != null)
                {
                    torsalia.ThumbnailImage = image.THUMBNAILIMAGE;
                    torsalia.DetailImage = image.DETAILIMAGE;
                }
                torsalia.SupportId = product.SUPPORTNAME.GetValueOrDefault();
                torsalia.SupportName = product.SUPPORTNAMEDESC;
                torsalia.SupportSize = product.SUPPORTSIZE;

                // Both flags are set to false on the returned entity after the out object is
                // filled, and they are not copied into torsalia.
                product.SetCheckValue(false);
                product.SetSelectValue(false);
            }

            // Null when the product is missing or has no row in the active language; torsalia is
            // then an object with only default values.
            return product;
        }

        /// <summary>
        /// Looks up an other product by PRODUCTID; unlike GetTherafrimProduct, both the filter and
        /// the join run in the database before AsEnumerable.
        /// </summary>
        public OtherProductItem GetOtherProduct(string productId)
        {
            var otherProds = EntityContext.ProductServiceSystem.OTHERPRODUCTs.AsNoTracking().Where(p => p.PRODUCTID == productId);
            var otherLangs = EntityContext.ProductServiceSystem.OTHERPRODUCTLANGUAGEs.Where(l => l.LANG == AppSettings.ActiveLanguage);
            // GroupJoin followed by SelectMany with DefaultIfEmpty is a left outer join: a product
            // without a language row still yields one item with opLang null, which is why each
            // localized field uses opLang?. and falls back to the base column. A product with
            // several language rows for the active language yields several items.
            var otherProducts = otherProds.GroupJoin(otherLangs, op => op.PRODUCTID,
                      opl => opl.PRODUCTID, (op, opl) => new { OtherProd = op, Langs = opl })
                .SelectMany(x => x.Langs.DefaultIfEmpty(), (op, opLang) => new { OtherProd = op.OtherProd, opLang })
                .AsEnumerable()
                .Select(op => new OtherProductItem
                {
                    WebProductId = op.OtherProd.WEBPRODUCTID,
                    ProductDesc = !string.IsNullOrEmpty(op.opLang?.OTHERPRODUCTDESCRIPTION)
                                       ? op.opLang.OTHERPRODUCTDESCRIPTION
                                       : op.OtherProd.OTHERPRODUCTDESCRIPTION,
                    WebProductName = op.OtherProd.WEBPRODUCT,
                    PRODUCTID = op.OtherProd.PRODUCTID,
                    CategoryId = op.OtherProd.CATEGORY.Value,
                    Category = !string.IsNullOrEmpty(op.opLang?.CATEGORYDESC)
                                    ? op.opLang.CATEGORYDESC
                                    : op.OtherProd.CATEGORYDESC,
                    ColorDesc = !string.IsNullOrEmpty(op.opLang?.COLORNAMEDESC)
                                    ? op.opLang.COLORNAMEDESC
                                    : op.OtherProd.COLORNAMEDESC,
                    SizeDesc = !string.IsNullOrEmpty(op.opLang?.SIZEDESC)
                                   ? op.opLang.SIZEDESC
                                   : op.OtherProd.SIZEDESC,
                    WidthDesc = !string.IsNullOrEmpty(op.opLang?.WIDTHNAMEDESC)
                                    ? op.opLang.WIDTHNAMEDESC
                                    : op.OtherProd.WIDTHNAMEDESC,

                    ThumbnailImage = op.OtherProd.THUMBNAILIMAGE1 ?? LocByteArrayExtension.GetLocalizedValue("TCS_supplies_default"),
                    SmallThumbnailImage = op.OtherProd.THUMBNAILIMAGE2,
                    DetailImage = op.OtherProd.DETAILIMAGE,
                    PDFId = op.OtherProd.FILEDOWNLOAD
                });

            // Returns null when no row matches, otherwise the first projected item. Because the
            // projection is lazy, CATEGORY.Value throws InvalidOperationException here for a null
            // CATEGORY. A null THUMBNAILIMAGE1 is replaced by whatever GetLocalizedValue returns
            // for the supplies default key.
            return otherProducts.FirstOrDefault();
        }

        /// <summary>
        /// Builds the same projection as the string overload, but selects the product by its
        /// WebProductId rather than by PRODUCTID.
        /// </summary>
        public OtherProductItem GetOtherProduct(Product product)
        {
            // This overload calls CreateProductServiceSystemContext before building its queries,
            // while the string overload uses EntityContext.ProductServiceSystem as it is.
            EntityContext.CreateProductServiceSystemContext();
            // Several OTHERPRODUCT rows can share a WEBPRODUCTID, and with no OrderBy the row that
            // the final FirstOrDefault returns is left to the database.
            var otherProds = EntityContext.ProductServiceSystem.OTHERPRODUCTs.AsNoTracking().Where(p => p.WEBPRODUCTID == product.WebProductId);
            var otherLangs = EntityContext.ProductServiceSystem.OTHERPRODUCTLANGUAGEs.Where(l => l.LANG == AppSettings.ActiveLanguage);
            var otherProducts = otherProds.GroupJoin(otherLangs, op => op.PRODUCTID,
                      opl => opl.PRODUCTID, (op, opl) => new { OtherProd = op, Langs = opl })
                .SelectMany(x => x.Langs.DefaultIfEmpty(), (op, opLang) => new { OtherProd = op.OtherProd, opLang })
                .AsEnumerable()
                .Select(op => new OtherProductItem
                {
                    WebProductId = op.OtherProd.WEBPRODUCTID,
                    ProductDesc = !string.IsNullOrEmpty(op.opLang?.OTHERPRODUCTDESCRIPTION)
                                       ? op.opLang.OTHERPRODUCTDESCRIPTION
                                       : op.OtherProd.OTHERPRODUCTDESCRIPTION,
                    WebProductName = op.OtherProd.WEBPRODUCT,
                    PRODUCTID = op.OtherProd.PRODUCTID,
                    CategoryId = op.OtherProd.CATEGORY.Value,
                    Category = !string.IsNullOrEmpty(op.opLang?.CATEGORYDESC)
                                    ? op.opLang.CATEGORYDESC
                                    : op.OtherProd.CATEGORYDESC,
                    ColorDesc = !string.IsNullOrEmpty(op.opLang?.COLORNAMEDESC)
                                    ? op.opLang.COLORNAMEDESC
                                    : op.OtherProd.COLORNAMEDESC,
                    SizeDesc = !string.IsNullOrEmpty(op.opLang?.SIZEDESC)
                                   ? op.opLang.SIZEDESC
                                   : op.OtherProd.SIZEDESC,
                    WidthDesc = !string.IsNullOrEmpty(op.opLang?.WIDTHNAMEDESC)
                                    ? op.opLang.WIDTHNAMEDESC
                                    : op.OtherProd.WIDTHNAMEDESC,

                    ThumbnailImage = op.OtherProd.THUMBNAILIMAGE1 ?? LocByteArrayExtension.GetLocalizedValue("TCS_supplies_default"),
                    SmallThumbnailImage = op.OtherProd.THUMBNAILIMAGE2,
                    DetailImage = op.OtherProd.DETAILIMAGE,
                    PDFId = op.OtherProd.FILEDOWNLOAD
                });

            // Null when no row has that WebProductId; a null CATEGORY throws here, just as in the
            // other overload.
            return otherProducts.FirstOrDefault();
        }
    }
}
