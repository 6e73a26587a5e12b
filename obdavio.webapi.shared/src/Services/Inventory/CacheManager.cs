/*
 * Builds per-row SHA-1 fingerprints of catalogue tables so that two copies of a table can be
 * compared key by key. Each public Get...UpdateTarget method opens its own OBDAVIOServerDbContext
 * from the static ConnectionString and loads one table, often only TCSVISIBLE "Yes" rows or the
 * rows of one language. It turns each row into an ObdavioHashPair whose Value hashes the row's
 * normalised text, and image tables also add at most the first 298 bytes of each image.
 * GetOrthoticProductsUpdateTarget has SQL Server compute the hash through the reflection-built
 * GetHashForEntity, and every other public method hashes in memory with HashBytes or the byte-part
 * CalculateHash. BuildInventoryHash puts the pairs into target.InventoryHash, and
 * BuildInventoryLanguageHash puts them into one inner table per language in
 * target.InventoryLanguageHash. In both, a key that is seen again goes to target.Duplicates and
 * the first hash stays.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using obdavio.entity.products;
using obdavio.webapi.shared.Models.Inventory;
using obdavio.webapi.shared.Utils;

namespace obdavio.webapi.shared.Services.Inventory
{
    /// <summary>
    /// Fills UpdateTarget fingerprint tables for each catalogue table: one SHA-1 hash per row,
    /// keyed by product id, plus a per-language table for translation rows. Rows are compared only
    /// through these hashes, so any change to the fields, their order or their normalisation
    /// changes every hash for that table.
    /// </summary>
    public static class CacheManager
    {
        /// <summary>
        /// Must be set before any Get...UpdateTarget call, because every method opens its own
        /// context with it.
        /// </summary>
        public static string ConnectionString;
        /// <summary>
        /// Read only by the language overload of GetHashForEntity. In Client mode that query is
        /// limited to one language.
        /// </summary>
        public static AppMode Mode;

        /// <summary>
        /// SQL text for one column in the server-side concatenation. IsNull turns a NULL column
        /// into '', because a NULL anywhere in a SQL string concatenation would make the whole
        /// value NULL. C# string + already treats null as "", so both sides see the same text.
        /// </summary>
        private const string SqlColumnCast = " + IsNull(Cast({0} AS Nvarchar(MAX)), '') ";
        /// <summary>
        /// Byte columns are cast to text and cut with Substring, so only their leading part feeds
        /// the hash.
        /// </summary>
        private const string SqlByteColumnCast = " + Substring(IsNull(Cast({0} AS Nvarchar(MAX)), '') , 0, 150)";

        /// <summary>
        /// Id fields are trimmed and upper-cased before hashing, but names and descriptions are
        /// hashed as stored. So a change in the letter case of a name changes the hash, while a
        /// change in the case or padding of an id does not.
        /// </summary>
        public static void GetFootwearProductsUpdateTarget(UpdateTarget<Guid> target)
        {
            // Every Get method creates a new context and disposes it when its using block ends, so
            // no connection or tracked entity is shared between two calls.
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                // ToList loads the rows while the context is open. Only rows with TCSVISIBLE "Yes"
                // and a product id are fingerprinted.
                var footwearProducts = wrapper.FOOTWEARPRODUCTs.Where(o => o.TCSVISIBLE == "Yes" && o.PRODUCTID != null).ToList();
                // All pairs are built before anything is written to target. If Guid.Parse fails on
                // any row, the exception ends the method before BuildInventoryHash runs, and
                // target gets nothing from this table.
                var hashPairs = new List<ObdavioHashPair<Guid>>();
                // Guid.Parse throws on text that is not a GUID, which ends the whole build. Id
                // fields are trimmed and upper-cased, so case and padding differences in the
                // stored id do not change the hash. Null text fields add "".
                footwearProducts.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid>
                {
                    Key1 = Guid.Parse(o.PRODUCTID),
                    
                    Value = HashBytes(
                        (string.IsNullOrEmpty(o.WEBPRODUCTID) ? "" : o.WEBPRODUCTID.Trim().ToUpper()) +
                        o.WEBPRODUCTNAME +
                        o.PRODUCTYEAR + 
                        o.PRODUCTYEARDESC +
                        (string.IsNullOrEmpty(o.WEBPRODUCTBRANDID) ? "" : o.WEBPRODUCTBRANDID.Trim().ToUpper()) +
                        o.WEBPRODUCTBRANDIDNAME +
                        o.FIT +
                        o.FITDESC +
                        (string.IsNullOrEmpty(o.WEBPRODUCTMODELID) ? "" : o.WEBPRODUCTMODELID.Trim().ToUpper()) +
                        o.PRODUCTMODELIDNAME +
                        o.FULLSIZEONLY +
                        o.FULLSIZEONLYDESC +
                        o.FEATURES +
                        (string.IsNullOrEmpty(o.ORTHOTICID) ? "" : o.ORTHOTICID.Trim().ToUpper()) +
                        o.ORTHOTICTYPEDESC +
                        o.LIMITEDQTYAVAILABLE +
                        o.LIMITEDQTYAVAILABLEDESC +
                        o.FOOTWEARCATEGORY +
                        o.FOOTWEARCATEGORYDESC +
                        o.PRODUCTGENDER +
                        o.PRODUCTGENDERDESC +
                        (string.IsNullOrEmpty(o.WEBPRODUCTCOLORID) ? "" : o.WEBPRODUCTCOLORID.Trim().ToUpper()) +
                        o.COLORNAME +
                        o.COLORNAMEDESC +
                        o.DEFAULTCOLOR +
                        o.DEFAULTCOLORDESC +
                        (string.IsNullOrEmpty(o.PRODUCTWIDTHID) ? "" : o.PRODUCTWIDTHID.Trim().ToUpper()) +
                        o.WIDTHNAME +
                        o.WIDTHNAMEDESC +
                        (string.IsNullOrEmpty(o.PRODUCTSIZEID) ? "" : o.PRODUCTSIZEID.Trim().ToUpper()) +
                        o.SIZE +
                        o.SIZEDESC +
                        o.SIZETYPE +
                        o.SIZETYPEDESC +
                        o.SIZEGENDER +
                        o.SIZEGENDERDESC +
                        (string.IsNullOrEmpty(o.PRODUCTID) ? "" : o.PRODUCTID.Trim().ToUpper()) +
                        o.PRODUCTDESC +
                        o.PRODUCTNUMBER +
                        (!o.SHOESIZEID.HasValue ? "": o.SHOESIZEID.Value.ToString()) +
                        o.USSIZE +
                        o.EURSIZE
                        )                 
                }));

                // Rows that repeat a product id keep the first hash; the others go to Duplicates.
                BuildInventoryHash(target, hashPairs);
            }
        }

        /// <summary>
        /// CREATEDDATE and ISACTIVE are part of the hashed text, so re-saving or deactivating a
        /// translation changes its fingerprint even when none of the translated text changes.
        /// </summary>
        public static void GetFootwearProductLanguagesUpdateTarget(UpdateTarget<Guid> target, string lang)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                // The filter is an exact match on LANG, so "en" and "EN" are different languages.
                var footwearProducts = wrapper.FOOTWEARPRODUCTLANGUAGEs.Where(o => o.LANG == lang).ToList();
                var hashPairs = new List<ObdavioHashPair<Guid, string>>();
                // Key2 is the raw LANG value, and it also becomes the key of the language table.
                footwearProducts.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid, string>
                {
                    Key1 = Guid.Parse(o.FOOTWEARPRODUCTID),
                    Key2 = o.LANG,
                    
                    Value = HashBytes(
                        (string.IsNullOrEmpty(o.FOOTWEARPRODUCTLANGUAGEID) ? "" : o.FOOTWEARPRODUCTLANGUAGEID.Trim().ToUpper()) +
                        (string.IsNullOrEmpty(o.FOOTWEARPRODUCTID) ? "" : o.FOOTWEARPRODUCTID.Trim().ToUpper()) +
                        o.LANG +
                        ConvertDateToString(o.CREATEDDATE) +
                        o.ISACTIVE +
                        o.WEBPRODUCTNAME +
                        o.WEBPRODUCTBRANDIDNAME +
                        o.PRODUCTMODELIDNAME +                        
                        o.ORTHOTICTYPEDESC +                  
                        o.FOOTWEARCATEGORYDESC +
                        o.PRODUCTGENDERDESC +
                        o.COLORNAMEDESC +
                        o.WIDTHNAMEDESC +
                        o.SIZEDESC +
                        o.SIZETYPEDESC +
                        o.PRODUCTDESC +
                        o.FEATURES
                        )
                }));

                // Because of the LANG filter, every pair has Key2 equal to lang, so this call
                // fills at most one inner table. An empty result creates no table for lang, and a
                // later call with another language adds a second table to the same target.
                BuildInventoryLanguageHash(target, hashPairs);
            }
        }

        /// <summary>
        /// Rows are keyed by WEBPRODUCTCOLORID, so a second image row for the same colour id is
        /// listed in Duplicates and its hash is dropped.
        /// </summary>
        public static void GetFootwearProductImagesUpdateTarget(UpdateTarget<Guid> target)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                // No filter is applied here, so every image row must have a parseable
                // WEBPRODUCTCOLORID.
                var footwearProducts = wrapper.FOOTWEARPRODUCTIMAGEs.ToList();
                var hashPairs = new List<ObdavioHashPair<Guid>>();
                // A null image adds no bytes, and Take(298) on an empty array also adds none, so a
                // null image and a zero-length image give the same hash. Bytes after the 298th
                // never reach the hash.
                footwearProducts.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid>
                {
                    Key1 = Guid.Parse(o.WEBPRODUCTCOLORID),

                    Value = CalculateHash(
                        (o.WEBPRODUCTCOLORID.Trim().ToUpper()) + o.THUMBNAILIMAGE1PATH + o.THUMBNAILIMAGE2PATH + o.DETAILIMAGEPATH + o.LARGEIMAGEPATH,
                        o.THUMBNAILIMAGE1 == null ? new byte[0] : o.THUMBNAILIMAGE1.Take(298),
                        o.THUMBNAILIMAGE2 == null ? new byte[0] : o.THUMBNAILIMAGE2.Take(298),
                        o.DETAILIMAGE == null ? new byte[0] : o.DETAILIMAGE.Take(298),
                        o.LARGEIMAGE == null ? new byte[0] : o.LARGEIMAGE.Take(298)
                        )
                }));

                BuildInventoryHash(target, hashPairs);
            }
        }

        /// <summary>
        /// The two image parts are hashed in the order plain logo, then colour logo, so swapping
        /// the two images between those columns changes the hash even though the same bytes are
        /// present.
        /// </summary>
        public static void GetFootwearBrandLogoImagesUpdateTarget(UpdateTarget<Guid> target)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                // No row is filtered out, so a null or non-GUID FOOTWEARBRANDID in any row makes
                // Guid.Parse throw and stops the whole build.
                var footwearBrands = wrapper.FOOTWEARBRANDLOGOIMAGEs.ToList();
                var hashPairs = new List<ObdavioHashPair<Guid>>();
                footwearBrands.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid>
                {
                    Key1 = Guid.Parse(o.FOOTWEARBRANDID),

                    Value = CalculateHash(
                        (o.FOOTWEARBRANDID.Trim().ToUpper()) + o.BRANDNAME + o.BRANDLOGOPATH + o.BRANDLOGOCOLOR,
                        o.BRANDLOGOIMAGE == null ? new byte[0] : o.BRANDLOGOIMAGE.Take(298),
                        o.BRANDLOGOCOLORIMAGE == null ? new byte[0] : o.BRANDLOGOCOLORIMAGE.Take(298)
                        )
                }));

                BuildInventoryHash(target, hashPairs);
            }
        }

        // Cache algorithms

        private static byte[] HashBytes(string input)
        {
            // SHA-1 over UTF-16LE bytes (Encoding.Unicode), the byte form of nvarchar in SQL
            // Server. A HASHBYTES over the same nvarchar text gives the same 20 bytes.
            var sha1Managed = new SHA1Managed();
            // Returns the raw 20-byte digest. The text stored in target comes later from the
            // pair's ValueAsString.
            return sha1Managed.ComputeHash(Encoding.Unicode.GetBytes(input));
        }

        /// <summary>
        /// Hashes the text followed by each byte part, in argument order. Reordering the arguments
        /// changes the hash.
        /// </summary>
        private static byte[] CalculateHash(string input, params IEnumerable<byte>[] parts)
        {
            var sha1Managed = new SHA1Managed();
            // Example: the text "AB" gives 4 UTF-16LE bytes. With two image parts of 298 bytes
            // each, 4 + 298 + 298 = 600 bytes are hashed.
            IEnumerable<byte> bytes = Encoding.Unicode.GetBytes(input);
            // Parts are appended without separators, so only the joined bytes are compared.
            foreach (var part in parts)
            {
                // Concat is lazy, so nothing is copied here. ToArray below walks the whole chain
                // once to build the single buffer that ComputeHash takes.
                bytes = bytes.Concat(part);
            }
            return sha1Managed.ComputeHash(bytes.ToArray());
        }

        /// <summary>
        /// In-memory version of the orthotic product hash, keyed by PRODUCTID + THICKNESSTYPE.
        /// </summary>
        public static void GetOrthoticProducts20UpdateTarget(UpdateTarget<string> target)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                // The filter keeps rows where either part of the key is present.
                var orthotics = wrapper.ORTHOTICPRODUCTs.Where(o => o.TCSVISIBLE == "Yes" && (o.PRODUCTID != null || o.THICKNESSTYPE != null)).ToList();
                var hashPairs = new List<ObdavioHashPair<string>>();
                // Key1 is trimmed but keeps its letter case. A row with a null PRODUCTID gets
                // THICKNESSTYPE alone as its key. The two parts are joined with no separator, so
                // id "A" with type "12" and id "A1" with type "2" both give "A12", and the second
                // row is listed as a duplicate.
                orthotics.ForEach(o => hashPairs.Add(new ObdavioHashPair<string>
                {
                    Key1 = (o.PRODUCTID == null ? "" : o.PRODUCTID.Trim()) + o.THICKNESSTYPE,

                    Value = HashBytes(
                        (string.IsNullOrEmpty(o.WEBPRODUCTID) ? "" : o.WEBPRODUCTID.Trim().ToUpper()) +
                        o.WEBPRODUCTNAME +
                        o.ORTHOTICTYPE +
                        o.ORTHOTICTYPEDESC +
                        o.DISPLAYORDER +
                        o.SHOESELECTION +
                        o.SPECIALFEATURES +
                        o.PATIENTSELECTION +
                        (string.IsNullOrEmpty(o.PRODUCTTOPCOVERID) ? "" : o.PRODUCTTOPCOVERID.Trim().ToUpper()) +
                        o.TOPCOVERNAME +
                        o.TOPCOVERDESCRIPTION +
                        (string.IsNullOrEmpty(o.TOPCOVERLENGTHID) ? "" : o.TOPCOVERLENGTHID.Trim().ToUpper()) +
                        o.TOPCOVERLENGTHNAME +
                        o.TOPCOVERLENGTHNAMEDESC +
                        o.THICKNESSNAME +
                        o.THICKNESSTYPE +
                        o.THICKNESSTYPEDESC +
                        o.TOPCOVERCOMBNAME +
                        (string.IsNullOrEmpty(o.PRODUCTID) ? "" : o.PRODUCTID.Trim().ToUpper()) +
                        o.PRODUCTNUMBER +
                        o.PRODUCTDESC +
                        o.CONTROLOPTIONID)
                }));

                BuildInventoryHash(target, hashPairs);
            }
        }

        /// <summary>
        /// Orthotic product fingerprints computed by SQL Server instead of in memory.
        /// </summary>
        public static void GetOrthoticProductsUpdateTarget(UpdateTarget<string> target)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                // Builds the key expression PRODUCTID + THICKNESSTYPE in SQL. Replace("+", "")
                // strips the leading plus from the first term so the expression does not start
                // with an operator. For this entity GetHashForEntity lower-cases the key.
                var hashPairs = wrapper.GetHashForEntity<ORTHOTICPRODUCT, string>(string.Format(SqlColumnCast.Replace("+", ""), "PRODUCTID") +
                                                                           string.Format(SqlColumnCast, "THICKNESSTYPE"), true);
                // hashPairs already holds the query results, so this reads no more from the
                // database. Example: PRODUCTID 'P1' with a NULL THICKNESSTYPE gives Key1 'p1',
                // because IsNull turns the NULL into '' before lower() runs.
                BuildInventoryHash(target, hashPairs);
            }
        }

        /// <summary>
        /// Key1 is PRODUCTID trimmed and upper-cased, followed by THICKNESSTYPE as stored. Only
        /// translation text, the id fields, LANG, CREATEDDATE and ISACTIVE feed the hash.
        /// </summary>
        public static void GetOrthoticProductLanguagesUpdateTarget(UpdateTarget<string> target, string lang)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                var orthoticProducts = wrapper.ORTHOTICPRODUCTLANGUAGEs.Where(o => o.LANG == lang).ToList();
                var hashPairs = new List<ObdavioHashPair<string, string>>();
                // Key1 calls Trim on PRODUCTID with no null check, unlike the hashed text below. A
                // row with a null PRODUCTID therefore throws NullReferenceException and ends the
                // build for this language.
                orthoticProducts.ForEach(o => hashPairs.Add(new ObdavioHashPair<string, string>
                {
                    Key1 = o.PRODUCTID.Trim().ToUpper() + o.THICKNESSTYPE,
                    Key2 = o.LANG,

                    Value = HashBytes(
                        (string.IsNullOrEmpty(o.ORTHOTICPRODUCTLANGUAGEID) ? "" : o.ORTHOTICPRODUCTLANGUAGEID.Trim().ToUpper()) +
                        (string.IsNullOrEmpty(o.PRODUCTID) ? "" : o.PRODUCTID.Trim().ToUpper()) +
                        o.THICKNESSTYPE +
                        o.LANG +
                        ConvertDateToString(o.CREATEDDATE) +
                        o.ISACTIVE +
                        o.WEBPRODUCTNAME +
                        o.ORTHOTICTYPEDESC +
                        o.SHOESELECTION +
                        o.SPECIALFEATURES +
                        o.PATIENTSELECTION +
                        o.TOPCOVERNAME +
                        o.TOPCOVERDESCRIPTION +
                        o.TOPCOVERLENGTHNAMEDESC +
                        o.THICKNESSNAME +
                        o.THICKNESSTYPEDESC +
                        o.TOPCOVERCOMBNAME +
                        o.PRODUCTDESC)
                }));

                BuildInventoryLanguageHash(target, hashPairs);
            }
        }

        /// <summary>
        /// Formats a date the way SQL Server's default datetime-to-nvarchar cast does ("mon dd yyyy
        /// hh:miAM"), with space-padded day and hour. The hash text is then the same whether it is
        /// built here or from a Cast on the server. The AM/PM designator comes from the current
        /// culture.
        /// </summary>
        private static string ConvertDateToString(DateTime date)
        {
            // Example: 5 Jan 2020 15:07 gives "Jan 05 2020 03:07PM" here. After the two steps
            // below it becomes "Jan  5 2020  3:07PM".
            var dateString = date.ToString("MMM dd yyyy hh:mmtt");
            // Index 4 is the first digit of the day. "Jan 05" becomes "Jan  5" and the string
            // keeps its length, so index 12 below still points at the hour.
            if (dateString.Substring(4, 1) == "0")
            {
                // Only a leading zero in the day is replaced, so days 10 to 31 keep both digits:
                // "Jan 15" stays "Jan 15".
                dateString = dateString.Substring(0, 4) + " " + dateString.Substring(5);
            }

            // Index 12 is the first digit of the hour, after "MMM dd yyyy " (12 characters).
            if (dateString.Substring(12, 1) == "0")
            {
                // Example: 09:30 in the morning gives "09:30AM" from index 12, which becomes "
                // 9:30AM". Under hh, midnight and noon format as 12, so their hour is never
                // padded.
                dateString = dateString.Substring(0, 12) + " " + dateString.Substring(13); ;
            }
            // The fixed indices 4 and 12 assume a three-letter month and a two-digit day. MMM and
            // tt both come from the current culture, so under another culture the text, and with
            // it every hash that uses a date, can differ.
            return dateString;
        }

        /// <summary>
        /// The key is built from the top-cover length id, the add-mod id and an optional detail id.
        /// All three are trimmed and lower-cased in the key but upper-cased in the hashed text.
        /// </summary>
        public static void GetOrthoticAddModsUpdateTarget(UpdateTarget<string> target)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                var addMods = wrapper.ORTHOTICADDMODs.ToList();
                var hashPairs = new List<ObdavioHashPair<string>>();
                // TOPCOVERLENGTHID and ADDMODID are trimmed without a null check, so either one
                // being null throws. Only ADDMODDETAILID may be null or empty, and then it adds
                // nothing. Example: " L1 ", "M2" and null give the key "l1m2".
                addMods.ForEach(o => hashPairs.Add(new ObdavioHashPair<string>
                {
                    Key1 = o.TOPCOVERLENGTHID.Trim().ToLower() + o.ADDMODID.Trim().ToLower() + (string.IsNullOrEmpty(o.ADDMODDETAILID)? "": o.ADDMODDETAILID.Trim().ToLower()),

                    Value = HashBytes(
                        (string.IsNullOrEmpty(o.TOPCOVERLENGTHID) ? "" : o.TOPCOVERLENGTHID.Trim().ToUpper()) +
                        (string.IsNullOrEmpty(o.ADDMODID) ? "" : o.ADDMODID.Trim().ToUpper()) +
                        (string.IsNullOrEmpty(o.ADDMODDETAILID) ? "" : o.ADDMODDETAILID.Trim().ToUpper()) +
                        o.DEFAULTTYPE +
                        o.DEFAULTTYPEDESC +
                        o.COMMENT +
                        o.VALUE +
                        o.CATEGORY +
                        o.CATEGORYDESC +
                        o.VALUETYPE +
                        o.VALUETYPEDESC +
                        o.LABDESCRETIONDEFAULT + 
                        o.NOADDSMODSDEFAULT +
                        o.VALUEDISPLAYORDER
                        )
                }));

                BuildInventoryHash(target, hashPairs);
            }
        }

        /// <summary>
        /// Key1 here is upper-cased, so " l1 ", "m2" and "" give "L1M2". The inner per-language
        /// dictionary compares string keys by exact case.
        /// </summary>
        public static void GetOrthoticAddModLanguagesUpdateTarget(UpdateTarget<string> target, string lang)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                var addMods = wrapper.ORTHOTICADDMODLANGUAGEs.Where(o => o.LANG == lang).ToList();
                var hashPairs = new List<ObdavioHashPair<string, string>>();

                // The same null rules as the base add-mod key apply: a null TOPCOVERLENGTHID or
                // ADDMODID throws, and a null ADDMODDETAILID adds nothing.
                addMods.ForEach(o => hashPairs.Add(new ObdavioHashPair<string, string>
                {
                    Key1 = o.TOPCOVERLENGTHID.Trim().ToUpper() + o.ADDMODID.Trim().ToUpper() + (string.IsNullOrEmpty(o.ADDMODDETAILID) ? "" : o.ADDMODDETAILID.Trim().ToUpper()),
                    Key2 = o.LANG,
                    Value = HashBytes(
                        (string.IsNullOrEmpty(o.ORTHOTICADDMODLANGUAGEID) ? "" : o.ORTHOTICADDMODLANGUAGEID.Trim().ToUpper()) +
                        (string.IsNullOrEmpty(o.TOPCOVERLENGTHID) ? "" : o.TOPCOVERLENGTHID.Trim().ToUpper()) +
                        (string.IsNullOrEmpty(o.ADDMODID) ? "" : o.ADDMODID.Trim().ToUpper()) +
                        (string.IsNullOrEmpty(o.ADDMODDETAILID) ? "" : o.ADDMODDETAILID.Trim().ToUpper()) +
                        o.LANG +
                        ConvertDateToString(o.CREATEDDATE) +
                        o.ISACTIVE +
                        o.DEFAULTTYPEDESC +
                        o.COMMENT + 
                        o.VALUE +
                        o.CATEGORYDESC +
                        o.VALUETYPEDESC

                        )
                }));

                BuildInventoryLanguageHash(target, hashPairs);
            }
        }

        /// <summary>
        /// Rows are keyed by ORTHOTICIMAGEID. After the id and the four paths, each of the four
        /// images adds at most 298 bytes.
        /// </summary>
        public static void GetOrthoticProductImagesUpdateTarget(UpdateTarget<Guid> target)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                // All rows are loaded. The initializer sets Key1 first, so a null or non-GUID
                // ORTHOTICIMAGEID throws in Guid.Parse before any hashing starts.
                var orthoticProducts = wrapper.ORTHOTICPRODUCTIMAGEs.ToList();
                var hashPairs = new List<ObdavioHashPair<Guid>>();
                orthoticProducts.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid>
                {
                    Key1 = Guid.Parse(o.ORTHOTICIMAGEID),

                    Value = CalculateHash(
                        (o.ORTHOTICIMAGEID.Trim().ToUpper()) + o.SMALLTHUMBNAILIMAGEPATH + o.THUMBNAILIMAGEPATH + o.DETAILIMAGEPATH + o.LARGEIMAGEPATH,
                        o.SMALLTHUMBNAILIMAGE == null ? new byte[0] : o.SMALLTHUMBNAILIMAGE.Take(298),
                        o.THUMBNAILIMAGE == null ? new byte[0] : o.THUMBNAILIMAGE.Take(298),
                        o.DETAILIMAGE == null ? new byte[0] : o.DETAILIMAGE.Take(298),
                        o.LARGEIMAGE == null ? new byte[0] : o.LARGEIMAGE.Take(298)
                        )
                }));

                BuildInventoryHash(target, hashPairs);
            }
        }

        /// <summary>
        /// The non-null filter on ORTHOTICTOPCOVERID protects the Trim and Guid.Parse calls below.
        /// Text that is not a GUID still throws.
        /// </summary>
        public static void GetOrthoticTopCoversUpdateTarget(UpdateTarget<Guid> target)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                var orthoticTopCovers = wrapper.ORTHOTICTOPCOVERs.Where(o => o.TCSVISIBLE == "Yes" && o.ORTHOTICTOPCOVERID != null).ToList();
                var hashPairs = new List<ObdavioHashPair<Guid>>();
                // The image parts come in the order thumbnail, detail, large, small thumbnail,
                // while the small thumbnail path comes last in the text. Both orders are fixed
                // parts of the hash.
                orthoticTopCovers.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid>
                {
                    Key1 = Guid.Parse(o.ORTHOTICTOPCOVERID),

                    Value = CalculateHash(
                        (o.ORTHOTICTOPCOVERID.Trim().ToUpper()) + o.TOPCOVERNAME + o.TOPCOVERDESCRIPTION + o.THUMBNAILIMAGEPATH + o.DETAILIMAGEPATH + o.LARGEIMAGEPATH + o.SMALLTHUMBNAILIMAGEPATH,
                        o.THUMBNAILIMAGE == null ? new byte[0] : o.THUMBNAILIMAGE.Take(298),
                        o.DETAILIMAGE == null ? new byte[0] : o.DETAILIMAGE.Take(298),
                        o.LARGEIMAGE == null ? new byte[0] : o.LARGEIMAGE.Take(298),
                        o.SMALLTHUMBNAILIMAGE == null ? new byte[0] : o.SMALLTHUMBNAILIMAGE.Take(298)
                        )
                }));

                BuildInventoryHash(target, hashPairs);
            }
        }

        /// <summary>
        /// Only the two id fields, LANG, CREATEDDATE, ISACTIVE, TOPCOVERNAME and
        /// TOPCOVERDESCRIPTION feed the hash. A change to any column not listed here leaves the
        /// fingerprint unchanged.
        /// </summary>
        public static void GetOrthoticTopCoverLanguagesUpdateTarget(UpdateTarget<Guid> target, string lang)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                var orthoticTopCovers = wrapper.ORTHOTICTOPCOVERLANGUAGEs.Where(o => o.LANG == lang).ToList();
                var hashPairs = new List<ObdavioHashPair<Guid, string>>();
                orthoticTopCovers.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid, string>
                {
                    Key1 = Guid.Parse(o.ORTHOTICTOPCOVERID),
                    Key2 = o.LANG,

                    Value = HashBytes(
                        (string.IsNullOrEmpty(o.ORTHOTICTOPCOVERLANGUAGEID) ? "" : o.ORTHOTICTOPCOVERLANGUAGEID.Trim().ToUpper()) +
                        (string.IsNullOrEmpty(o.ORTHOTICTOPCOVERID) ? "" : o.ORTHOTICTOPCOVERID.Trim().ToUpper()) +
                        o.LANG +
                        ConvertDateToString(o.CREATEDDATE) +
                        o.ISACTIVE +
                        o.TOPCOVERNAME +
                        o.TOPCOVERDESCRIPTION
                        )
                }));

                BuildInventoryLanguageHash(target, hashPairs);
            }
        }

        /// <summary>
        /// Rows are keyed by TOPCOVERLENGTHID. Ten image columns each add at most 298 bytes, so at
        /// most 2,980 image bytes follow the text in the hashed input.
        /// </summary>
        public static void GetOrthoticTopcoverLengthImagesUpdateTarget(UpdateTarget<Guid> target)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                var orthoticTopCoverLengths = wrapper.ORTHOTICTOPCOVERLENGTHIMAGEs.ToList();
                var hashPairs = new List<ObdavioHashPair<Guid>>();
                orthoticTopCoverLengths.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid>
                {
                    Key1 = Guid.Parse(o.TOPCOVERLENGTHID),

                    Value = CalculateHash(
                        (o.TOPCOVERLENGTHID.Trim().ToUpper()) + o.THUMBNAILSIDEIMAGEPATH + o.THUMBNAILTOPIMAGEPATH + o.THUMBNAILIMAGEPATH + o.DETAILIMAGEPATH + o.DETAILSIDEIMAGEPATH + o.DETAILTOPIMAGEPATH + o.LARGEIMAGEPATH + o.LARGESIDEIMAGEPATH + o.LARGETOPIMAGEPATH + o.TINYIMAGEPATH,
                        o.THUMBNAILSIDEIMAGE == null ? new byte[0] : o.THUMBNAILSIDEIMAGE.Take(298),
                        o.THUMBNAILTOPIMAGE == null ? new byte[0] : o.THUMBNAILTOPIMAGE.Take(298),
                        o.THUMBNAILIMAGE == null ? new byte[0] : o.THUMBNAILIMAGE.Take(298),
                        o.DETAILIMAGE == null ? new byte[0] : o.DETAILIMAGE.Take(298),
                        o.DETAILSIDEIMAGE == null ? new byte[0] : o.DETAILSIDEIMAGE.Take(298),
                        o.DETAILTOPIMAGE == null ? new byte[0] : o.DETAILTOPIMAGE.Take(298),
                        o.LARGEIMAGE == null ? new byte[0] : o.LARGEIMAGE.Take(298),
                        o.LARGESIDEIMAGE == null ? new byte[0] : o.LARGESIDEIMAGE.Take(298),
                        o.LARGETOPIMAGE == null ? new byte[0] : o.LARGETOPIMAGE.Take(298),
                        o.TINYIMAGE == null ? new byte[0] : o.TINYIMAGE.Take(298)
                        )
                }));

                BuildInventoryHash(target, hashPairs);
            }
        }

        /// <summary>
        /// The key is a string because Key1 is the ToString text of ID. The same text starts the
        /// hashed input, followed by THICKNESSNAME, the thumbnail path and at most 298 bytes of the
        /// thumbnail.
        /// </summary>
        public static void GetOrthoticControlOptionImagesUpdateTarget(UpdateTarget<string> target)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                var orthoticControlOptionImages = wrapper.ORTHOTICCONTROLOPTIONIMAGEs.ToList();
                var hashPairs = new List<ObdavioHashPair<string>>();
                orthoticControlOptionImages.ForEach(o => hashPairs.Add(new ObdavioHashPair<string>
                {
                    Key1 = (o.ID.ToString()),

                    Value = CalculateHash(o.ID.ToString() + o.THICKNESSNAME + o.THUMBNAILIMAGEPATH,
                        o.THUMBNAILIMAGE == null ? new byte[0] : o.THUMBNAILIMAGE.Take(298)
                        )
                }));

                BuildInventoryHash(target, hashPairs);
            }
        }

        /// <summary>
        /// The final byte part holds ADDSMODSSTATUS and BILATDEFAULTON as UTF-16LE text. It comes
        /// after the four image parts, so a change in either value changes the hash even when
        /// nothing else changes.
        /// </summary>
        public static void GetAddModsUpdateTarget(UpdateTarget<Guid> target)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                // Only visible add-mods with an id are included.
                var addMods = wrapper.ADDMODs.Where(o => o.TCSVISIBLE == "Yes" && o.ADDMODID != null).ToList();
                var hashPairs = new List<ObdavioHashPair<Guid>>();
                // The filter has already removed rows with a null ADDMODID, so Trim and Guid.Parse
                // fail here only on text that is not a GUID.
                addMods.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid>
                {
                    Key1 = Guid.Parse(o.ADDMODID),

                    Value = CalculateHash(
                        (o.ADDMODID.Trim().ToUpper()) +
                        o.ADDMODNAME +
                        o.THUMBNAILIMAGEPATH +
                        o.SMALLTHUMBNAILIMAGEPATH +
                        o.DETAILIMAGEPATH +
                        o.LARGEIMAGEPATH +
                        o.DESCRIPTION +
                        o.FORUSEDESC +
                        o.LABRECOMMENDATION +
                        o.CONTRAINDICATION +
                        o.ADDMODTYPE +
                        o.FOOTAREA +
                        o.FOOTAREADESC +
                        o.IMPORTANCELEVEL,

                        o.THUMBNAILIMAGE == null ? new byte[0] : o.THUMBNAILIMAGE.Take(298),
                        o.SMALLTHUMBNAILIMAGE == null ? new byte[0] : o.SMALLTHUMBNAILIMAGE.Take(298),
                        o.DETAILIMAGE == null ? new byte[0] : o.DETAILIMAGE.Take(298),
                        o.LARGEIMAGE == null ? new byte[0] : o.LARGEIMAGE.Take(298),

                        Encoding.Unicode.GetBytes(o.ADDSMODSSTATUS.ToString() + o.BILATDEFAULTON.ToString())

                        )
                }));

                BuildInventoryHash(target, hashPairs);
            }
        }

        /// <summary>
        /// No id filter is applied, so a null or non-GUID ADDMODID in any row of this language
        /// makes Guid.Parse throw.
        /// </summary>
        public static void GetAddModLanguagesUpdateTarget(UpdateTarget<Guid> target, string lang)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                var addMods = wrapper.ADDMODLANGUAGEs.Where(o => o.LANG == lang).ToList();
                var hashPairs = new List<ObdavioHashPair<Guid, string>>();
                addMods.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid, string>
                {
                    Key1 = Guid.Parse(o.ADDMODID),
                    Key2 = o.LANG,

                    Value = HashBytes(
                        (string.IsNullOrEmpty(o.ADDMODLANGUAGEID) ? "" : o.ADDMODLANGUAGEID.Trim().ToUpper()) +
                        (string.IsNullOrEmpty(o.ADDMODID) ? "" : o.ADDMODID.Trim().ToUpper()) +
                        o.LANG +
                        ConvertDateToString(o.CREATEDDATE) +
                        o.ISACTIVE +
                        o.ADDMODNAME +
                        o.DESCRIPTION +
                        o.FORUSEDESC +
                        o.LABRECOMMENDATION +
                        o.CONTRAINDICATION)
                }));

                BuildInventoryLanguageHash(target, hashPairs);
            }
        }

        /// <summary>
        /// All three ids are trimmed without null checks, so a null combination id, first id or
        /// second id throws. The combination id must also parse as a GUID.
        /// </summary>
        public static void GetAddModCombinationsUpdateTarget(UpdateTarget<Guid> target)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                var addModCombinations = wrapper.ADDMODCOMBINATIONs.ToList();
                var hashPairs = new List<ObdavioHashPair<Guid>>();
                // FIRSTADDMODID and SECONDADDMODID are hashed in that order, so the pair (A, B)
                // and the pair (B, A) give different hashes.
                addModCombinations.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid>
                {
                    Key1 = Guid.Parse(o.ADDMODCOMBINATIONID),

                    Value = HashBytes(o.ADDMODCOMBINATIONID.Trim().ToUpper() +
                                      o.FIRSTADDMODID.Trim().ToUpper() +
                                      o.SECONDADDMODID.Trim().ToUpper() +
                                      o.DEFAULTTYPE +
                                      o.DEFAULTTYPEDESC +
                                      o.COMMENT)
                }));

                BuildInventoryHash(target, hashPairs);
            }
        }

        /// <summary>
        /// Torsalia rows are hashed from text only with HashBytes, and no image bytes are included.
        /// Only visible rows with a PRODUCTID are used.
        /// </summary>
        public static void GetTorsaliaProductsUpdateTarget(UpdateTarget<Guid> target)
        {

            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                var torsaliaProducts = wrapper.TORSALIAPRODUCTs.Where(o => o.TCSVISIBLE == "Yes" && o.PRODUCTID != null).ToList();
                var hashPairs = new List<ObdavioHashPair<Guid>>();
                torsaliaProducts.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid>
                {
                    Key1 = Guid.Parse(o.PRODUCTID),

                    Value = HashBytes(
                        (string.IsNullOrEmpty(o.WEBPRODUCTID) ? "" : o.WEBPRODUCTID.Trim().ToUpper()) +
                        o.WEBPRODUCT +
                        o.TORSALIADESCRIPTION +
                        o.PRODUCTGENDER +
                        o.PRODUCTGENDERDESC +
                        o.SUPPORTNAME +
                        o.SUPPORTIMAGE +
                        o.SUPPORTSIZE +
                        o.SUPPORTNAMEDESC +
                        (string.IsNullOrEmpty(o.WEBPRODUCTCOLORID) ? "" : o.WEBPRODUCTCOLORID.Trim().ToUpper()) +
                        o.COLORNAME +
                        o.COLORNAMEDESC +
                        o.DEFAULTCOLOR +
                        o.DEFAULTCOLORDESC +
                        o.SIZE +
                        o.SIZEDESC +
                        (string.IsNullOrEmpty(o.PRODUCTID) ? "" : o.PRODUCTID.Trim().ToUpper()) +
                        o.PRODUCTDESC +
                        o.PRODUCTNUMBER)

                }));

                BuildInventoryHash(target, hashPairs);
            }
        }

        /// <summary>
        /// No id filter is applied, so a null or non-GUID PRODUCTID throws in Guid.Parse before
        /// that row's hash is built.
        /// </summary>
        public static void GetTorsaliaProductLanguagesUpdateTarget(UpdateTarget<Guid> target, string lang)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                var torsaliaProducts = wrapper.TORSALIAPRODUCTLANGUAGEs.Where(o => o.LANG == lang).ToList();
                var hashPairs = new List<ObdavioHashPair<Guid, string>>();
                torsaliaProducts.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid, string>
                {
                    Key1 = Guid.Parse(o.PRODUCTID),
                    Key2 = o.LANG,

                    Value = HashBytes(
                        (string.IsNullOrEmpty(o.TORSALIAPRODUCTLANGUAGEID) ? "" : o.TORSALIAPRODUCTLANGUAGEID.Trim().ToUpper()) +
                        (string.IsNullOrEmpty(o.PRODUCTID) ? "" : o.PRODUCTID.Trim().ToUpper()) +
                        o.LANG +
                        ConvertDateToString(o.CREATEDDATE) +
                        o.ISACTIVE +
                        o.WEBPRODUCT +
                        o.TORSALIADESCRIPTION +
                        o.PRODUCTGENDERDESC +
                        o.SUPPORTNAMEDESC +
                        o.COLORNAMEDESC +
                        o.PRODUCTDESC)
                }));

                BuildInventoryLanguageHash(target, hashPairs);
            }
        }

        /// <summary>
        /// Every row needs a TORSALIACOLORID that parses as a GUID. A second row with the same
        /// colour id is listed as a duplicate.
        /// </summary>
        public static void GetTorsaliaProductImagesUpdateTarget(UpdateTarget<Guid> target)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                var torsaliaProducts = wrapper.TORSALIAPRODUCTIMAGEs.ToList();
                var hashPairs = new List<ObdavioHashPair<Guid>>();
                torsaliaProducts.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid>
                {
                    Key1 = Guid.Parse(o.TORSALIACOLORID),

                    Value = CalculateHash(
                        (o.TORSALIACOLORID.Trim().ToUpper()) + o.THUMBNAILIMAGEPATH + o.DETAILIMAGEPATH + o.LARGEIMAGEPATH + o.SMALLTHUMBNAILIMAGEPATH,
                        o.THUMBNAILIMAGE == null ? new byte[0] : o.THUMBNAILIMAGE.Take(298),
                        o.DETAILIMAGE == null ? new byte[0] : o.DETAILIMAGE.Take(298),
                        o.LARGEIMAGE == null ? new byte[0] : o.LARGEIMAGE.Take(298),
                        o.SMALLTHUMBNAILIMAGE == null ? new byte[0] : o.SMALLTHUMBNAILIMAGE.Take(298)
                        )
                }));

                BuildInventoryHash(target, hashPairs);
            }
        }

        /// <summary>
        /// The input is the descriptive text and image paths, then four images of at most 298 bytes
        /// each, then the product id, number and description as a final byte part.
        /// </summary>
        public static void GetOtherProductsUpdateTarget(UpdateTarget<Guid> target)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                // Only visible rows with a product id are included.
                var otherProducts = wrapper.OTHERPRODUCTs.Where(o => o.TCSVISIBLE == "Yes" && o.PRODUCTID != null).ToList();
                var hashPairs = new List<ObdavioHashPair<Guid>>();                
                otherProducts.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid>
                {
                    Key1 = Guid.Parse(o.PRODUCTID),
              
                    Value = CalculateHash(
                        (string.IsNullOrEmpty(o.WEBPRODUCTID) ? "" : o.WEBPRODUCTID.Trim().ToUpper()) +
                        o.WEBPRODUCT +
                        o.OTHERPRODUCTDESCRIPTION +
                        o.CATEGORY +
                        o.CATEGORYDESC +
                        o.SIZEDESC +
                        o.COLORNAMEDESC +
                        o.WIDTHNAMEDESC +
                        o.THUMBNAILIMAGE1PATH +
                        o.THUMBNAILIMAGE2PATH +
                        o.DETAILIMAGEPATH +
                        o.LARGEIMAGEPATH +
                        o.FILEDOWNLOAD,

                        o.THUMBNAILIMAGE1 == null ? new byte[0] : o.THUMBNAILIMAGE1.Take(298),
                        o.THUMBNAILIMAGE2 == null ? new byte[0] : o.THUMBNAILIMAGE2.Take(298),
                        o.DETAILIMAGE == null ? new byte[0] : o.DETAILIMAGE.Take(298),
                        o.LARGEIMAGE == null ? new byte[0] : o.LARGEIMAGE.Take(298),

                        Encoding.Unicode.GetBytes(
                            (string.IsNullOrEmpty(o.PRODUCTID) ? "" : o.PRODUCTID.Trim().ToUpper()) +
                            o.PRODUCTNUMBER +
                            o.PRODUCTDESC
                            ))
                }));

                BuildInventoryHash(target, hashPairs);
            }
        }

        /// <summary>
        /// Key1 is PRODUCTID parsed as a Guid, so letter case in the stored id does not split one
        /// product into two keys in the language table.
        /// </summary>
        public static void GetOtherProductLanguagesUpdateTarget(UpdateTarget<Guid> target, string lang)
        {
            using (var wrapper = new OBDAVIOServerDbContext(ConnectionString))
            {
                var otherProducts = wrapper.OTHERPRODUCTLANGUAGEs.Where(o => o.LANG == lang).ToList();
                var hashPairs = new List<ObdavioHashPair<Guid, string>>();
                otherProducts.ForEach(o => hashPairs.Add(new ObdavioHashPair<Guid, string>
                {
                    Key1 = Guid.Parse(o.PRODUCTID),
                    Key2 = o.LANG,

                    Value = HashBytes(
                        (string.IsNullOrEmpty(o.OTHERPRODUCTLANGUAGEID) ? "" : o.OTHERPRODUCTLANGUAGEID.Trim().ToUpper()) +
                        (string.IsNullOrEmpty(o.PRODUCTID) ? "" : o.PRODUCTID.Trim().ToUpper()) +
                        o.LANG +
                        ConvertDateToString(o.CREATEDDATE) +
                        o.ISACTIVE +
                        o.OTHERPRODUCTDESCRIPTION +
                        o.CATEGORYDESC +
                        o.SIZEDESC +
                        o.COLORNAMEDESC +
                        o.WIDTHNAMEDESC +
                        o.PRODUCTDESC)
                }));

                BuildInventoryLanguageHash(target, hashPairs);
            }
        }

        // Cache utility functions
        private static void BuildInventoryHash<T>(UpdateTarget<T> target, IEnumerable<ObdavioHashPair<T>> hashPairs)
        {

            // Example: the keys K1, K2, K1, K1 give an InventoryHash with K1 and K2, where K1
            // keeps its first hash, and a Duplicates list with K1 once.
            foreach (var hashPair in hashPairs)
            {
                // Keys that are already in target from an earlier call also count. Calling the
                // same Get method twice with one target lists every key of that table as a
                // duplicate.
                if (!target.InventoryHash.ContainsKey(hashPair.Key1))
                {
                    target.InventoryHash.Add(hashPair.Key1, hashPair.ValueAsString);
                }
                else
                {
                    // The Contains check keeps each duplicate key in the list once, however often
                    // it repeats.
                    if (!target.Duplicates.Contains(hashPair.Key1))
                    {
                        target.Duplicates.Add(hashPair.Key1);
                    }
                }
            }
        }

        /// <summary>
        /// T is the type of Key1, and the language key is always the string Key2.
        /// </summary>
        private static void BuildInventoryLanguageHash<T>(UpdateTarget<T> target, IEnumerable<ObdavioHashPair<T, string>> hashPairs)
        {
            // Makes sure a deferred source is enumerated only once, since a SqlQuery result would
            // otherwise hit the database again.
            var hashPairsList = hashPairs as IList<ObdavioHashPair<T, string>> ?? hashPairs.ToList();
     
            foreach (var hashPair in hashPairsList)
            {                
                // Creates the per-language table the first time a language is seen.
                if (!target.InventoryLanguageHash.ContainsKey(hashPair.Key2))
                {
                    // The inner dictionary uses the default comparer, so for string keys "ABC" and
                    // "abc" are separate entries.
                    target.InventoryLanguageHash.Add(hashPair.Key2, new Dictionary<T, string>());
                }

                if (!target.InventoryLanguageHash[hashPair.Key2].ContainsKey(hashPair.Key1))
                {
                    target.InventoryLanguageHash[hashPair.Key2].Add(hashPair.Key1, hashPair.ValueAsString);
                }
                else
                {
                    // Duplicates is shared across languages and holds only Key1, so a repeat in
                    // any language marks that id.
                    if (!target.Duplicates.Contains(hashPair.Key1))
                    {
                        target.Duplicates.Add(hashPair.Key1);
                    }
                }
            }
        }

        /// <summary>
        /// Same as GetHashForEntity, except that lower-casing the key depends on whether TKey1 is
        /// Guid, and no properties are skipped by name.
        /// </summary>
        private static IEnumerable<ObdavioHashPair<TKey1>> GetHashForEntity20<TEntity, TKey1>(this DbContext dbContext, string key1Name, bool hasOBDAVIOVisible = false) where TEntity : new()
        {
            var entity = new TEntity();
            Type entityType = entity.GetType();
            IList<PropertyInfo> props = new List<PropertyInfo>(entityType.GetProperties());

            var stringBuilder = new StringBuilder();
            // The test compares the type's simple name. Any type named Guid gets the key as
            // stored, and every other key type, such as string, is wrapped in lower().
            if (typeof (TKey1).Name == "Guid")
            {
                stringBuilder.Append("Select ");
                stringBuilder.Append(key1Name);
                stringBuilder.Append(" As [Key1]");
                stringBuilder.Append(", HASHBYTES('SHA1', ");
            }
            else
            {
                stringBuilder.Append("Select lower(");
                stringBuilder.Append(key1Name);
                stringBuilder.Append(") As [Key1]");
                stringBuilder.Append(", HASHBYTES('SHA1', ");
            }

            var first = true;
            // Unlike GetHashForEntity, IsAccounted alone decides which columns are used, and no
            // property is skipped by name.
            foreach (var prop in props.Where(propertyInfo => propertyInfo.IsAccounted(entityType.Name)))
            {
                stringBuilder.Append(" ");
                stringBuilder.Append(prop.PropertyType == typeof(byte[])
                    ? String.Format(first ? SqlByteColumnCast.Replace("+", "") : SqlByteColumnCast, prop.Name)
                    : String.Format(first ? SqlColumnCast.Replace("+", "") : SqlColumnCast, prop.Name));
                stringBuilder.Append(" ");
                first = false;
            }

            stringBuilder.Append(" ");
            stringBuilder.Append(") AS [Value] ");
            stringBuilder.Append(" ");
            stringBuilder.Append(" from ");
            stringBuilder.Append(entityType.Name);
            stringBuilder.Append(" ");
            
            // When the flag is set, the query keeps only visible rows whose key expression is not
            // null, as in the other overload.
            if (hasOBDAVIOVisible)
            {
                stringBuilder.Append(string.Format(" where {0} is not null AND TCSVISIBLE = 'Yes' ", key1Name));
            }

            stringBuilder.Append(" ");

            // SqlQuery fills ObdavioHashPair properties from result columns with the same names,
            // so the aliases must stay exactly Key1 and Value.
            return dbContext.Database.SqlQuery<ObdavioHashPair<TKey1>>(stringBuilder.ToString()).ToList();
        }

        /// <summary>
        /// Builds one SQL statement that returns, for each row of the table named after TEntity,
        /// the key and HASHBYTES('SHA1', ...) over every property that passes IsAccounted, cast to
        /// nvarchar and joined in property order. TEntity needs a parameterless constructor only so
        /// the type can be read by reflection.
        /// </summary>
        private static IEnumerable<ObdavioHashPair<TKey1>> GetHashForEntity<TEntity, TKey1>(this DbContext dbContext, string key1Name, bool hasOBDAVIOVisible = false) where TEntity : new()
        {
            var entity = new TEntity();
            Type entityType = entity.GetType();
            // The loop below appends columns in the order GetProperties returns them, and that
            // order decides the concatenated text and so the hash.
            IList<PropertyInfo> props = new List<PropertyInfo>(entityType.GetProperties());

            var stringBuilder = new StringBuilder();
            // Only these two entities get a lower-cased key, to match the lower-case keys used for
            // them elsewhere.
            if (entityType.Name == "ORTHOTICPRODUCT" || entityType.Name == "ORTHOTICADDMOD")
            {
                stringBuilder.Append("Select lower(");
                stringBuilder.Append(key1Name);
                stringBuilder.Append(") As [Key1]");
                stringBuilder.Append(", HASHBYTES('SHA1', ");
            }
            else
            {
                stringBuilder.Append("Select ");
                stringBuilder.Append(key1Name);
                stringBuilder.Append(" As [Key1]");
                stringBuilder.Append(", HASHBYTES('SHA1', ");
            }

            // Example with a text column A followed by a byte column B: "HASHBYTES('SHA1',
            // IsNull(Cast(A AS Nvarchar(MAX)), '') + Substring(IsNull(Cast(B AS Nvarchar(MAX)),
            // '') , 0, 150) ) AS [Value]".
            var first = true;
            // IsAccounted is given the entity name, so the set of counted columns can differ from
            // table to table.
            foreach (var prop in props.Where(propertyInfo => propertyInfo.IsAccounted(entityType.Name)))
            {
                // This property is left out of the orthotic product hash even when IsAccounted
                // lets it through.
                if (entityType.Name == "ORTHOTICPRODUCT" && prop.Name == "OrthoticThicknessId")
                {
                    continue;
                }
                
                // The first column gets no leading "+". Every later column adds one, which gives a
                // valid SQL concatenation.
                stringBuilder.Append(" ");
                // With a start of 0, SQL Server's Substring counts the position before the first
                // character, so a byte column adds at most its first 149 characters.
                stringBuilder.Append(prop.PropertyType == typeof(byte[])
                    ? String.Format(first ? SqlByteColumnCast.Replace("+", "") : SqlByteColumnCast, prop.Name)
                    : String.Format(first ? SqlColumnCast.Replace("+", "") : SqlColumnCast, prop.Name));
                stringBuilder.Append(" ");
                first = false;
            }

            // If no property passes the filter, HASHBYTES gets no argument after "SHA1", and SQL
            // Server rejects the statement when it runs.
            stringBuilder.Append(" ");
            stringBuilder.Append(") AS [Value] ");
            stringBuilder.Append(" ");
            stringBuilder.Append(" from ");
            // The table name is taken from the CLR type name, so the entity class must be named
            // exactly as its table.
            stringBuilder.Append(entityType.Name);
            stringBuilder.Append(" ");

            // Mirrors the TCSVISIBLE = "Yes" and non-null key filter used by the in-memory
            // versions.
            if (hasOBDAVIOVisible)
            {
                // key1Name goes into the SQL text as it is, so it can be a whole expression. For
                // the orthotic key, IsNull makes the expression never NULL, so only the TCSVISIBLE
                // test removes rows.
                stringBuilder.Append(string.Format(" where {0} is not null AND TCSVISIBLE = 'Yes' ", key1Name));
            }            

            stringBuilder.Append(" ");

            // ToList runs the query at once, while the DbContext from the caller's using block is
            // still open.
            return dbContext.Database.SqlQuery<ObdavioHashPair<TKey1>>(stringBuilder.ToString()).ToList();
        }

        /// <summary>
        /// Variant for translation tables that returns a second key.
        /// </summary>
        private static IEnumerable<ObdavioHashPair<TKey1, TKey2>> GetHashForEntity<TEntity, TKey1, TKey2>(this DbContext dbContext, string key1Name, string key2Name, string lang) where TEntity : new()
        {
            var entity = new TEntity();
            Type entityType = entity.GetType();
            IList<PropertyInfo> props = new List<PropertyInfo>(entityType.GetProperties());

            var stringBuilder = new StringBuilder();
            stringBuilder.Append("Select ");
            stringBuilder.Append(key1Name);
            stringBuilder.Append(" As [Key1], ");
            stringBuilder.Append(key2Name);
            stringBuilder.Append(" As [Key2]");
            stringBuilder.Append(", HASHBYTES('SHA1', ");

            var first = true;
            // This overload calls IsAccounted without the entity name and skips no property by
            // name.
            foreach (var prop in props.Where(propertyInfo => propertyInfo.IsAccounted()))
            {                
                // AppendLine puts each column term on its own line. The line breaks are whitespace
                // in the SQL and do not enter the hashed value.
                stringBuilder.AppendLine(prop.PropertyType == typeof(byte[])
                    ? String.Format(first ? SqlByteColumnCast.Replace("+", "") : SqlByteColumnCast, prop.Name)
                    : String.Format(first ? SqlColumnCast.Replace("+", "") : SqlColumnCast, prop.Name));
                first = false;
            }

            stringBuilder.AppendLine(") AS [Value] ");
            stringBuilder.Append(" from ");
            stringBuilder.Append(entityType.Name);

            // Outside Client mode, every language is returned, and BuildInventoryLanguageHash then
            // builds one inner table for each distinct Key2.
            var parameters = new List<object>();
            // Only Client mode filters by language. The language goes in as a parameter, and null
            // becomes an empty string.
            if (Mode == AppMode.Client)
            {
                stringBuilder.AppendLine(" Where Lang = @lang");
                parameters.Add(new SqlParameter("@lang", lang ?? string.Empty));
            }

            // Returns a deferred query. It runs when enumerated, so it must be enumerated before
            // the context is disposed.
            return dbContext.Database.SqlQuery<ObdavioHashPair<TKey1, TKey2>>(stringBuilder.ToString(), parameters.ToArray());
        }

        /// <summary>
        /// Older MD5 fingerprint over the IsAccounted property values as UTF-8 text. It gives a
        /// different result from the SHA-1 hashes above.
        /// </summary>
        [Obsolete]
        private static string CalculateHash(object product)
        {
            // The runtime type is read, so an instance of a derived class adds its own public
            // properties as well.
            var entityType = product.GetType();
            IList<PropertyInfo> props = new List<PropertyInfo>(entityType.GetProperties());

            var stringBuilder = new StringBuilder();
            foreach (var prop in props.Where(propertyInfo => propertyInfo.IsAccounted()))
            {
                // A null property value appends nothing, and values are joined without separators,
                // so only the combined text matters: "AB" then "C" hashes the same as "A" then
                // "BC".
                stringBuilder.Append(prop.GetValue(product, null));
            }

            var hash = MD5.Create();
            var hashBytes = hash.ComputeHash(Encoding.UTF8.GetBytes(stringBuilder.ToString()));

            stringBuilder.Clear();
            // "X2" writes each byte as two upper-case hex digits, so 16 MD5 bytes become 32
            // characters.
            foreach (byte hashByte in hashBytes)
            {
                stringBuilder.Append(hashByte.ToString("X2"));
            }

            return stringBuilder.ToString();
        }
    }
}
