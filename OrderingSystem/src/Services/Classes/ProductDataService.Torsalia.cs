/*
 * Loads the variant rows of one web product from TORSALIAPRODUCT and turns them into Torsalia
 * items plus comma-separated colour, size and support summaries. Both methods open the product
 * service context first. They cross-join the variant rows with TORSALIAPRODUCTLANGUAGE and keep
 * only pairs whose PRODUCTID matches and whose LANG equals AppSettings.ActiveLanguage, so a
 * variant with no row in that language is dropped. Localized text then overwrites the base text in
 * memory wherever it is non-empty. GetTorsalia skips hidden variants and picks a default-colour
 * item with images, while GetTorsaliaDescription builds a text-only item from the first row.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Model;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;

namespace OrderingSystem.Services.Classes
{
    public partial class ProductDataService : IProductDataService
    {
        public Torsalia GetTorsalia(string webProductId,
            out ObservableCollection<TORSALIAPRODUCT> torsaliaProductsWithAll,
            out ObservableCollection<Torsalia> torsaliasWithColor, out string colors, out string sizes, out string supports)
        {
            // This must run before the query below, which reads
            // EntityContext.ProductServiceSystem.
            EntityContext.CreateProductServiceSystemContext();
            
            // The filter keeps rows whose TCSVISIBLE is anything other than exactly "No".
            // AsEnumerable ends the database part of the query, so the statement lambda in Select
            // runs in memory over the joined pairs.
            var productsIqueryable = EntityContext.ProductServiceSystem.TORSALIAPRODUCTs.AsNoTracking()
                .Where(f => f.WEBPRODUCTID.Equals(webProductId) && f.TCSVISIBLE != "No").OrderByDescending(f => f.COLORNAME)
                .SelectMany(lang => EntityContext.ProductServiceSystem.TORSALIAPRODUCTLANGUAGEs,
                    (tf, tfLang) => new {TorsaliaProd = tf, tfLang})
                .Where(tf => tf.TorsaliaProd.PRODUCTID.Equals(tf.tfLang.PRODUCTID) && tf.tfLang.LANG.Equals(AppSettings.ActiveLanguage))
                .AsEnumerable()
                .Select(tf =>
                {
                    // Each field takes the language row's value when it is non-empty and keeps the
                    // base value otherwise. For example, an empty COLORNAMEDESC in the language
                    // row leaves the base colour name in place. The rows were loaded with
                    // AsNoTracking, so the context does not track these edits.
                    tf.TorsaliaProd.WEBPRODUCT = !string.IsNullOrEmpty(tf.tfLang?.WEBPRODUCT)
                        ? tf.tfLang?.WEBPRODUCT
                        : tf.TorsaliaProd.WEBPRODUCT;
                    tf.TorsaliaProd.PRODUCTGENDERDESC = !string.IsNullOrEmpty(tf.tfLang?.PRODUCTGENDERDESC)
                        ? tf.tfLang?.PRODUCTGENDERDESC
                        : tf.TorsaliaProd.PRODUCTGENDERDESC;
                    tf.TorsaliaProd.COLORNAMEDESC = !string.IsNullOrEmpty(tf.tfLang?.COLORNAMEDESC)
                        ? tf.tfLang?.COLORNAMEDESC
                        : tf.TorsaliaProd.COLORNAMEDESC;
                    tf.TorsaliaProd.PRODUCTGENDERDESC = !string.IsNullOrEmpty(tf.tfLang?.PRODUCTGENDERDESC)
                        ? tf.tfLang?.PRODUCTGENDERDESC
                        : tf.TorsaliaProd.PRODUCTGENDERDESC;
                    tf.TorsaliaProd.PRODUCTDESC = !string.IsNullOrEmpty(tf.tfLang?.PRODUCTDESC)
                        ? tf.tfLang?.PRODUCTDESC
                        : tf.TorsaliaProd.PRODUCTDESC;
                    tf.TorsaliaProd.TORSALIADESCRIPTION = !string.IsNullOrEmpty(tf.tfLang?.TORSALIADESCRIPTION)
                        ? tf.tfLang?.TORSALIADESCRIPTION
                        : tf.TorsaliaProd.TORSALIADESCRIPTION;
                    tf.TorsaliaProd.SUPPORTNAMEDESC = !string.IsNullOrEmpty(tf.tfLang?.SUPPORTNAMEDESC)
                        ? tf.tfLang?.SUPPORTNAMEDESC
                        : tf.TorsaliaProd.SUPPORTNAMEDESC;

                    return tf.TorsaliaProd;
                }).AsQueryable().ToArray();

            // Every visible, localized row goes to the caller unfiltered. The loop below only
            // resets the check and select flags on these same objects.
            torsaliaProductsWithAll = new ObservableCollection<TORSALIAPRODUCT>(productsIqueryable);

            torsaliasWithColor = new ObservableCollection<Torsalia>();
            // isDetailable turns true once a DEFAULTCOLOR row has been found, and torsaliaObj is
            // the item returned. colorOld holds the previous row's COLORNAME and is -1 before the
            // first row.
            var isDetailable = false;
            Torsalia torsaliaObj = null;
            int colorOld = -1;

            foreach (var p in productsIqueryable)
            {
                Torsalia t = new Torsalia()
                {
                    WebProductId = p.WEBPRODUCTID,
                    WebProductName = p.WEBPRODUCT,
                    ColorNo = p.COLORNAME ?? default,
                    ColorName = p.COLORNAMEDESC,
                    CRSColorDesc = p.CRSCOLORDESC,
                    Gender = p.PRODUCTGENDERDESC,
                    GenderId = p.PRODUCTGENDER ?? default,
                    ProductDesc = p.PRODUCTDESC,
                    TorsaliaDesc = p.TORSALIADESCRIPTION,
                    ProductNumber = p.PRODUCTNUMBER,
                    QtyStatus = p.QTYSTATUS,
                    SizeId = p.SIZE ?? default,
                    Size = p.SIZEDESC,
                    SupportId = p.SUPPORTNAME ?? default,
                    SupportName = p.SUPPORTNAMEDESC,
                    SupportSize = p.SUPPORTSIZE
                };

                // Clears the entity's check and select state, so the objects in
                // torsaliaProductsWithAll start unchecked and unselected.
                p.SetCheckValue(false);
                p.SetSelectValue(false);

                // The first row with DEFAULTCOLOR equal to 1 becomes the returned item, replacing
                // any fallback set earlier. It gets the image stored for its WEBPRODUCTCOLORID,
                // and later default rows are ignored.
                if (!isDetailable)
                {
                    if (p.DEFAULTCOLOR == 1)
                    {
                        torsaliaObj = t;

                        var image =
                            EntityContext.ProductServiceSystem.TORSALIAPRODUCTIMAGEs.AsNoTracking()
                                .FirstOrDefault(o => o.TORSALIACOLORID.Equals(p.WEBPRODUCTCOLORID));

                        if (image != null)
                        {
                            t.ThumbnailImage = image.THUMBNAILIMAGE;
                            t.DetailImage = image.DETAILIMAGE;
                        }

                        isDetailable = true;
                    }
                }

                // Until a default-colour row is seen, the first row serves as the returned item.
                // With no default row it stays the first row, and with no rows the method returns
                // null.
                if (torsaliaObj == null)
                {
                    torsaliaObj = t;
                }

                // Adds one item per run of equal COLORNAME values, with null treated as 0. For
                // COLORNAME values 5, 5, 3, rows one and three are added. A colour that reappears
                // after a different one is added again, so this depends on rows arriving grouped
                // by colour.
                if (colorOld == -1 || colorOld != (p.COLORNAME ?? default))
                {
                    var image =
                        EntityContext.ProductServiceSystem.TORSALIAPRODUCTIMAGEs.AsNoTracking()
                            .FirstOrDefault(o => o.TORSALIACOLORID.Equals(p.WEBPRODUCTCOLORID));

                    if (image != null)
                    {
                        t.ThumbnailImage = image.THUMBNAILIMAGE;
                        t.DetailImage = image.DETAILIMAGE;
                    }

                    torsaliasWithColor.Add(t);
                }

                colorOld = p.COLORNAME ?? default;
            }

            // Colour names come from the per-colour items, sorted by their localized name text
            // rather than by colour number. Unlike sizes and supports, they are not deduplicated.
            var colorStringArray = torsaliasWithColor.OrderBy(c => c.ColorName).Select(f => f.ColorName).ToArray();
            colors = string.Join(", ", colorStringArray);

            // Sizes are sorted by the SIZE id and then repeated descriptions are removed, and
            // supports below are handled the same way using SUPPORTSIZE. With no rows, all three
            // strings are empty.
            var sizeStringArray = torsaliaProductsWithAll.OrderBy(c => c.SIZE).Select(f => f.SIZEDESC).Distinct().ToArray();
            sizes = string.Join(", ", sizeStringArray);

            var supportStringArray = torsaliaProductsWithAll.OrderBy(c => c.SUPPORTSIZE).Select(f => f.SUPPORTNAMEDESC).Distinct().ToArray();
            supports = string.Join(", ", supportStringArray);

            return torsaliaObj;
        }

        /// <summary>
        /// Unlike GetTorsalia, this does not filter on TCSVISIBLE. Hidden variants still appear in
        /// the colour, size and support summaries. Only the first row fills the returned item. With
        /// no rows it returns null and empty summaries.
        /// </summary>
        public Models.Torsalia GetTorsaliaDescription(string webProductId, out string colors, out string sizes,
            out string supports)
        {
            EntityContext.CreateProductServiceSystemContext();

            // Uses the same language join and in-memory text overlay as GetTorsalia.
            var productsIqueryable = EntityContext.ProductServiceSystem.TORSALIAPRODUCTs.AsNoTracking()
                .Where(f => f.WEBPRODUCTID.Equals(webProductId)).OrderByDescending(f => f.COLORNAME)
                .SelectMany(lang => EntityContext.ProductServiceSystem.TORSALIAPRODUCTLANGUAGEs,
                    (tf, tfLang) => new { TorsaliaProd = tf, tfLang })
                .Where(tf => tf.TorsaliaProd.PRODUCTID.Equals(tf.tfLang.PRODUCTID) && tf.tfLang.LANG.Equals(AppSettings.ActiveLanguage))
                .AsEnumerable()
                .Select(tf =>
                {
                    tf.TorsaliaProd.WEBPRODUCT = !string.IsNullOrEmpty(tf.tfLang?.WEBPRODUCT)
                        ? tf.tfLang?.WEBPRODUCT
                        : tf.TorsaliaProd.WEBPRODUCT;
                    tf.TorsaliaProd.PRODUCTGENDERDESC = !string.IsNullOrEmpty(tf.tfLang?.PRODUCTGENDERDESC)
                        ? tf.tfLang?.PRODUCTGENDERDESC
                        : tf.TorsaliaProd.PRODUCTGENDERDESC;
                    tf.TorsaliaProd.COLORNAMEDESC = !string.IsNullOrEmpty(tf.tfLang?.COLORNAMEDESC)
                        ? tf.tfLang?.COLORNAMEDESC
                        : tf.TorsaliaProd.COLORNAMEDESC;
                    tf.TorsaliaProd.PRODUCTGENDERDESC = !string.IsNullOrEmpty(tf.tfLang?.PRODUCTGENDERDESC)
                        ? tf.tfLang?.PRODUCTGENDERDESC
                        : tf.TorsaliaProd.PRODUCTGENDERDESC;
                    tf.TorsaliaProd.PRODUCTDESC = !string.IsNullOrEmpty(tf.tfLang?.PRODUCTDESC)
                        ? tf.tfLang?.PRODUCTDESC
                        : tf.TorsaliaProd.PRODUCTDESC;
                    tf.TorsaliaProd.TORSALIADESCRIPTION = !string.IsNullOrEmpty(tf.tfLang?.TORSALIADESCRIPTION)
                        ? tf.tfLang?.TORSALIADESCRIPTION
                        : tf.TorsaliaProd.TORSALIADESCRIPTION;
                    tf.TorsaliaProd.SUPPORTNAMEDESC = !string.IsNullOrEmpty(tf.tfLang?.SUPPORTNAMEDESC)
                        ? tf.tfLang?.SUPPORTNAMEDESC
                        : tf.TorsaliaProd.SUPPORTNAMEDESC;

                    return tf.TorsaliaProd;
                }).AsQueryable().ToArray();

            Torsalia torsaliaObj = null;

            foreach (var p in productsIqueryable)
            {
                // Only the text fields are copied, so colour, size, support and image fields keep
                // their defaults.
                Torsalia t = new Torsalia()
                {
                    WebProductId = p.WEBPRODUCTID,
                    WebProductName = p.WEBPRODUCT,
                    Gender = p.PRODUCTGENDERDESC,
                    GenderId = p.PRODUCTGENDER?? default,
                    ProductDesc = p.PRODUCTDESC,
                    TorsaliaDesc = p.TORSALIADESCRIPTION,
                };

                // Because of the break below, only the first row's flags are reset.
                p.SetCheckValue(false);
                p.SetSelectValue(false);

                // The loop stops after the first row, so the row order from the query decides
                // which variant supplies the text.
                torsaliaObj = t;
                break;
            }

            // Unlike GetTorsalia, colours here are taken from all rows, ordered by COLORNAME
            // number and deduplicated by description.
            var colorStringArray = productsIqueryable.OrderBy(c => c.COLORNAME).Select(f => f.COLORNAMEDESC).Distinct().ToArray();
            colors = string.Join(", ", colorStringArray);

            var sizeStringArray = productsIqueryable.OrderBy(c => c.SIZE).Select(f => f.SIZEDESC).Distinct().ToArray();
            sizes = string.Join(", ", sizeStringArray);

            var supportStringArray = productsIqueryable.OrderBy(c => c.SUPPORTSIZE).Select(f => f.SUPPORTNAMEDESC).Distinct().ToArray();
            supports = string.Join(", ", supportStringArray);

            return torsaliaObj;
        }
    }
}
