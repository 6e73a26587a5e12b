/*
 * Brings a client-side product database in line with change sets produced by UpdateDirector for
 * AppMode.Client. Init stores the connection string, an optional connectivity check and a language
 * in static fields that every later call reads, so it has to run first. RunUpdate and RunUpate20
 * build the update targets, let each target compute its hash in parallel, and then route each
 * target by its TargetType to an UpdatePerformer bound to one of the Apply…Update methods. Each of
 * these methods receives the changed keys and the updated, inserted and deleted entries, opens its
 * own OBDAVIOServerDbContext, and writes the changes. Updated rows are replaced by removing the
 * stored row with the same key and adding the incoming one. Some tables also soft-delete rows by
 * setting TCSVISIBLE to "No" instead of removing them.
 */
using log4net;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using obdavio.entity.products;
using obdavio.webapi.shared.Models.Inventory;
using obdavio.webapi.shared.Services.Inventory;
using welvario.logger;
using Ninject;
using System.Collections.Generic;
using System.Data.Entity;
using Newtonsoft.Json;
using System.Text;
using obdavio.webapi.client.Models.Inventory;

namespace obdavio.webapi.client.Services.Inventory
{
    /// <summary>
    /// Static holder for the whole update run; its only state is the static fields below, which the
    /// parallel loops read from several threads at once, so they should not be reassigned while a
    /// run is in progress.
    /// </summary>
    public static class InventoryHelper
    {
        #region Fields

        private static ILog log = LogManager.GetLogger(
           MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Empty until Init runs; every Apply method and both target factories open their database
        /// access with this value.
        /// </summary>
        private static string _connectionString = string.Empty;
        /// <summary>
        /// Defaults to "en" when Init has not been called; it is only passed to UpdateDirector when
        /// the target lists are built.
        /// </summary>
        private static string _language = "en";
        private const string SqlColumnCast = " + COALESCE(Cast({0} AS varchar(1000)), '') ";
        /// <summary>
        /// Value written to TCSVISIBLE when a row is inserted or restored by the footwear product
        /// update.
        /// </summary>
        private const string OBDAVIO_VISIBLE_YES = "Yes";
        /// <summary>
        /// Value written to TCSVISIBLE for a soft delete; the row stays in the table and only this
        /// flag changes.
        /// </summary>
        private const string OBDAVIO_VISIBLE_NO = "No";

        #endregion

        #region Methods
        /// <summary>
        /// Optional connectivity probe. When it is null, no check is made; when it returns false,
        /// the run loops log a fatal error and call Break on the parallel state.
        /// </summary>
        public static Func<bool> OnQueryInternetConnection;

        /// <summary>
        /// Overwrites all three static settings in one call and does no validation, so a null or
        /// empty connection string only shows up later, when a context is opened.
        /// </summary>
        public static void Init(string connectionString, Func<bool> onQueryInternetConnection, string lang)
        {
            _connectionString = connectionString;
            OnQueryInternetConnection = onQueryInternetConnection;
            _language = lang;
        }

        /// <summary>
        /// ToList fixes the target objects, so the list that is hashed in parallel is the same list
        /// that is returned to the run loop. A target with OnUpdateHash uses it; otherwise
        /// OnUpdateLanguageHash is called with the target's own Language; a target with neither
        /// handler is returned without a hash.
        /// </summary>
        private static IEnumerable<UpdateTarget<Guid>> SetupGuidBasedUpdateTargets()
        {
            var updateTargets = UpdateDirector.GenerateGuidBasedUpdateScenario(_connectionString, AppMode.Client, _language).ToList();
            // The hash callbacks for different targets run concurrently, and Parallel.ForEach
            // returns only after all of them have finished, so every hash is set before the list
            // is returned.
            Parallel.ForEach(
                updateTargets,
                (updateTarget, state) =>
                {
                    if (updateTarget.OnUpdateHash != null)
                        updateTarget.OnUpdateHash(updateTarget);
                    else
                        updateTarget.OnUpdateLanguageHash?.Invoke(updateTarget, updateTarget.Language);
                });
            return updateTargets;
        }

        /// <summary>
        /// String-keyed counterpart of SetupGuidBasedUpdateTargets, with the same hashing rule:
        /// OnUpdateHash first, otherwise the language hash with the target's Language, otherwise
        /// nothing.
        /// </summary>
        private static IEnumerable<UpdateTarget<string>> SetupStringBasedUpdateTargets()
        {
            var updateTargets = UpdateDirector.GenerateStringBasedUpdateScenario(_connectionString, AppMode.Client, _language).ToList();
            Parallel.ForEach(
                updateTargets,
                (updateTarget, state) =>
                {
                    if (updateTarget.OnUpdateHash != null)
                        updateTarget.OnUpdateHash(updateTarget);
                    else
                        updateTarget.OnUpdateLanguageHash?.Invoke(updateTarget, updateTarget.Language);
                });
            return updateTargets;
        }

        /// <summary>
        /// Updates only the Guid-keyed tables; the string-keyed orthotic tables are left as they
        /// are.
        /// </summary>
        public static void RunUpdate()
        {
            RunGuidBasedUpdate();
        }

        /// <summary>
        /// Runs the Guid-keyed pass to completion first, because Parallel.ForEach blocks until
        /// every target is done, and only then starts the string-keyed pass with the
        /// OrthoticProducts20 mapping.
        /// </summary>
        public static void RunUpate20()
        {
            RunGuidBasedUpdate();
            RunStringBasedUpdate20();
        }

        /// <summary>
        /// Builds the Guid-keyed targets but acts only on those of type AddMods, one after another
        /// on the calling thread, each applied through ApplyAddModUpdate.
        /// </summary>
        public static void RunTest()
        {
            try
            {
                var updateTargets = SetupGuidBasedUpdateTargets();
                IUpdatePerformer performer = null;
                foreach (UpdateTarget<Guid> target in updateTargets)
                {
                    if (target.TargetType == UpdateTargetType.AddMods)
                    {
                        // The performer pairs the target with ApplyAddModUpdate, which is the
                        // method that finally writes the ADDMOD rows.
                        performer = new UpdatePerformer<ADDMOD, Guid>(target, ApplyAddModUpdate);
                        if ((OnQueryInternetConnection != null) && (!OnQueryInternetConnection()))
                        {
                            LoggerAsync.Current.LogFatalError(new Exception("InventoryHelper.RunGuidBasedUpdate: Cannot perform product update. No Internet connection is available"));
                        }
                        performer.ApplyUpdate(LoggerAsync.Current.LogInfo, LoggerAsync.Current.LogError);
                    }
                }
            }
            catch (Exception ex)
            {
                var m = ex.Message;
            }
        }

        /// <summary>
        /// Dispatches every Guid-keyed target to the Apply method for its table. A target type that
        /// has no case here leaves performer null and is skipped without any log entry.
        /// </summary>
        private static void RunGuidBasedUpdate()
        {
            try
            {
                // Each target runs in its own iteration, and every Apply method creates its own
                // context, so no DbContext instance is shared between threads.
                Parallel.ForEach(
                        SetupGuidBasedUpdateTargets(),
                        (updateTarget, state) =>
                        {
                            IUpdatePerformer performer = null;
                            // Each case binds the entity type, the Guid key type and the Apply
                            // method that handles that table; adding a new target type needs both
                            // a case here and a matching Apply method.
                            switch (updateTarget.TargetType)
                            {
                                case UpdateTargetType.AddMods:
                                    performer = new UpdatePerformer<ADDMOD, Guid>(updateTarget, ApplyAddModUpdate);
                                    break;
                                case UpdateTargetType.AddModLanguages:
                                    performer = new UpdatePerformer<ADDMODLANGUAGE, Guid>(updateTarget, ApplyAddModLanguageUpdate);
                                    break;
                                case UpdateTargetType.AddModCombinations:
                                    performer = new UpdatePerformer<ADDMODCOMBINATION, Guid>(updateTarget, ApplyAddModCombinationsUpdate);
                                    break;
                                case UpdateTargetType.FootwearProducts:
                                    performer = new UpdatePerformer<FOOTWEARPRODUCT, Guid>(updateTarget, ApplyFootwareProductUpdate);
                                    break;
                                case UpdateTargetType.FootwearProductLanguages:
                                    performer = new UpdatePerformer<FOOTWEARPRODUCTLANGUAGE, Guid>(updateTarget, ApplyFootwareProductLanguageUpdate);
                                    break;
                                case UpdateTargetType.FootwearProductImages:
                                    performer = new UpdatePerformer<FOOTWEARPRODUCTIMAGE, Guid>(updateTarget, ApplyFootwareProductImageUpdate);
                                    break;
                                case UpdateTargetType.FootwearBrandLogoImages:
                                    performer = new UpdatePerformer<FOOTWEARBRANDLOGOIMAGE, Guid>(updateTarget, ApplyFootwearBrandLogoImageUpdate);
                                    break;
                                case UpdateTargetType.OrthoticProductImages:
                                    performer = new UpdatePerformer<ORTHOTICPRODUCTIMAGE, Guid>(updateTarget, ApplyOrthoticProductImagesUpdate);
                                    break;
                                case UpdateTargetType.OrthoticTopCovers:
                                    performer = new UpdatePerformer<ORTHOTICTOPCOVER, Guid>(updateTarget, ApplyOrthoticTopCoversUpdate);
                                    break;
                                case UpdateTargetType.OrthoticTopCoverLanguages:
                                    performer = new UpdatePerformer<ORTHOTICTOPCOVERLANGUAGE, Guid>(updateTarget, ApplyOrthoticTopCoverLanguagesUpdate);
                                    break;
                                case UpdateTargetType.OrthoticTopcoverLengthImages:
                                    performer = new UpdatePerformer<ORTHOTICTOPCOVERLENGTHIMAGE, Guid>(updateTarget, ApplyOrthoticTopcoverLengthImageUpdate);
                                    break;
                                case UpdateTargetType.OtherProducts:
                                    performer = new UpdatePerformer<OTHERPRODUCT, Guid>(updateTarget, ApplyOtherProductsUpdate);
                                    break;
                                case UpdateTargetType.OtherProductLanguages:
                                    performer = new UpdatePerformer<OTHERPRODUCTLANGUAGE, Guid>(updateTarget, ApplyOtherProductLanguagesUpdate);
                                    break;
                                case UpdateTargetType.TorsaliaProductImages:
                                    performer = new UpdatePerformer<TORSALIAPRODUCTIMAGE, Guid>(updateTarget, ApplyTorsaliaProductImageUpdate);
                                    break;
                                case UpdateTargetType.TorsaliaProducts:
                                    performer = new UpdatePerformer<TORSALIAPRODUCT, Guid>(updateTarget, ApplyTorsaliaProductUpdate);
                                    break;
                                case UpdateTargetType.TorsaliaProductLanguages:
                                    performer = new UpdatePerformer<TORSALIAPRODUCTLANGUAGE, Guid>(updateTarget, ApplyTorsaliaProductLanguageUpdate);
                                    break;
                            }

                            // The connectivity check runs once for each target. Break stops the
                            // loop from starting iterations with higher indexes, while iterations
                            // with lower indexes still finish.
                            if ((OnQueryInternetConnection != null) && (!OnQueryInternetConnection()))
                            {
                                LoggerAsync.Current.LogFatalError(new Exception("InventoryHelper.RunGuidBasedUpdate: Cannot perform product update. No Internet connection is available"));
                                state.Break();
                            }

                            // A performer exception is logged as fatal for that target only, so
                            // the other targets keep running.
                            if (performer != null)
                            {
                                try
                                {
                                    // Info and error messages from the performer go to the shared
                                    // asynchronous logger.
                                    performer.ApplyUpdate(LoggerAsync.Current.LogInfo, LoggerAsync.Current.LogError);
                                }
                                catch (Exception ex)
                                {
                                    LoggerAsync.Current.LogFatalError(ex);
                                }
                            }
                        });

                using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString))
                {
                    obdavioContext.Configuration.AutoDetectChangesEnabled = true;
                    obdavioContext.Configuration.ValidateOnSaveEnabled = true;
                }
            }
            catch (Exception ex)
            {
                var m = ex.Message;
            }
        }

        private static void RunStringBasedUpdate()
        {
            Parallel.ForEach(
                    SetupStringBasedUpdateTargets(),
                    (updateTarget, state) =>
                    {
                        IUpdatePerformer performer = null;
                        switch (updateTarget.TargetType)
                        {
                            case UpdateTargetType.OrthoticProducts:
                                performer = new UpdatePerformer<ORTHOTICPRODUCT, String>(updateTarget, ApplyOrthoticProductUpdate);
                                break;
                            case UpdateTargetType.OrthoticProductLanguages:
                                performer = new UpdatePerformer<ORTHOTICPRODUCTLANGUAGE, String>(updateTarget, ApplyOrthoticProductLanguageUpdate);
                                break;
                            case UpdateTargetType.OrthoticAddMods:
                                performer = new UpdatePerformer<ORTHOTICADDMOD, String>(updateTarget, ApplyOrthoticAddModUpdate);
                                break;
                            case UpdateTargetType.OrthoticAddModLanguages:
                                performer = new UpdatePerformer<ORTHOTICADDMODLANGUAGE, String>(updateTarget, ApplyOrthoticAddModLanguageUpdate);
                                break;
                            case UpdateTargetType.OrthoticControlOptionImages:
                                performer = new UpdatePerformer<ORTHOTICCONTROLOPTIONIMAGE, String>(updateTarget, ApplyOrthoticControlOptionImagesUpdate);
                                break;
                        }

                        if ((OnQueryInternetConnection != null) && (!OnQueryInternetConnection()))
                        {
                            LoggerAsync.Current.LogFatalError(new Exception("InventoryHelper.RunGuidBasedUpdate: Cannot perform product update. No Internet connection is available"));
                            state.Break();
                        }

                        if (performer != null)
                        {
                            try
                            {
                                performer.ApplyUpdate(LoggerAsync.Current.LogInfo, LoggerAsync.Current.LogError);
                            }
                            catch (Exception ex)
                            {
                                LoggerAsync.Current.LogFatalError(ex);
                            }
                        }
                    });
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString))
            {
                obdavioContext.Configuration.AutoDetectChangesEnabled = true;
                obdavioContext.Configuration.ValidateOnSaveEnabled = true;
            }
        }

        /// <summary>
        /// String-keyed pass used by RunUpate20. It has the same structure as the Guid-keyed pass:
        /// pick a performer by TargetType, check connectivity, apply, and log any failure for the
        /// target.
        /// </summary>
        private static void RunStringBasedUpdate20()
        {
            Parallel.ForEach(
                    SetupStringBasedUpdateTargets(),
                    (updateTarget, state) =>
                    {
                        IUpdatePerformer performer = null;
                        switch (updateTarget.TargetType)
                        {
                            // In the 2.0 run, the OrthoticProducts20 target type feeds ORTHOTICPRODUCT. The
                            // plain OrthoticProducts case below deliberately builds no
                            // performer, so that target is skipped.
                            case UpdateTargetType.OrthoticProducts20:
                                performer = new UpdatePerformer<ORTHOTICPRODUCT, String>(updateTarget, ApplyOrthoticProductUpdate);
                                break;
                            // The remaining cases bind the orthotic language, add-mod, add-mod
                            // language and control-option image targets to their Apply methods
                            // with string keys.
                            case UpdateTargetType.OrthoticProductLanguages:
                                performer = new UpdatePerformer<ORTHOTICPRODUCTLANGUAGE, String>(updateTarget, ApplyOrthoticProductLanguageUpdate);
                                break;
                            case UpdateTargetType.OrthoticAddMods:
                                performer = new UpdatePerformer<ORTHOTICADDMOD, String>(updateTarget, ApplyOrthoticAddModUpdate);
                                break;
                            case UpdateTargetType.OrthoticAddModLanguages:
                                performer = new UpdatePerformer<ORTHOTICADDMODLANGUAGE, String>(updateTarget, ApplyOrthoticAddModLanguageUpdate);
                                break;
                            case UpdateTargetType.OrthoticControlOptionImages:
                                performer = new UpdatePerformer<ORTHOTICCONTROLOPTIONIMAGE, String>(updateTarget, ApplyOrthoticControlOptionImagesUpdate);
                                break;
                            case UpdateTargetType.OrthoticProducts:
                                break;
                        }

                        // Same connectivity handling as in the Guid-keyed pass: a false result is
                        // logged as fatal and Break stops the loop from starting later targets.
                        if ((OnQueryInternetConnection != null) && (!OnQueryInternetConnection()))
                        {
                            LoggerAsync.Current.LogFatalError(new Exception("InventoryHelper.RunGuidBasedUpdate: Cannot perform product update. No Internet connection is available"));
                            state.Break();
                        }

                        // OrthoticProducts targets and any unmapped types reach this point with a
                        // null performer and are skipped.
                        if (performer != null)
                        {
                            try
                            {
                                performer.ApplyUpdate(LoggerAsync.Current.LogInfo, LoggerAsync.Current.LogError);
                            }
                            catch (Exception ex)
                            {
                                LoggerAsync.Current.LogFatalError(ex);
                            }
                        }
                    });
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString))
            {
                obdavioContext.Configuration.AutoDetectChangesEnabled = true;
                obdavioContext.Configuration.ValidateOnSaveEnabled = true;
            }
        }

        private static bool BulkDelete<TEntity, TType>(this OBDAVIOServerDbContext source, string columnName, IEnumerable<TType> itemList, bool isSoftDel) where TEntity : new()
        {
            bool success = true;
            try
            {
                LoggerAsync.Current.LogInfo("BulkDelete: " + typeof(TEntity).Name + " start");
                var tType = typeof(TType);
                var tblName = typeof(TEntity).Name;
                var cmdText = isSoftDel ? string.Format("Update {0} Set TCSVISIBLE = '{1}'", tblName, OBDAVIO_VISIBLE_NO) : string.Format("Delete from {0}", tblName);
                string quotes = "";
                if (tType == typeof(string) || tType == typeof(Guid))
                {
                    quotes = "'";
                }
                Func<TType, object> toParameter = item => quotes.Length > 0 ? (object)Convert.ToString(item) : item;
                if (itemList.Count() > 0)
                {
                    int limit = 200;
                    if (itemList.Count() > limit)
                    {
                        int skip = 0;
                        var tempItems = itemList.Skip(skip).Take(limit).ToList();
                        while (tempItems.Count > 0 & success)
                        {
                            var whereClause = new StringBuilder();
                            var parameters = new List<object> { toParameter(tempItems.ElementAt(0)) };
                            whereClause.Append(string.Format("{0} where {1} in ({{0}}", cmdText, columnName));
                            if (itemList.Count() > 0)
                            {
                                for (int counter = 0; counter < tempItems.Count; counter++)
                                {
                                    whereClause.Append(string.Format(",{{{0}}}", parameters.Count));
                                    parameters.Add(toParameter(tempItems.ElementAt(counter)));
                                }
                            }
                            whereClause.Append(")");
                            var res = source.Database.ExecuteSqlCommand(whereClause.ToString(), parameters.ToArray());
                            success = (res >= 0) ? true : false;

                            skip = skip + limit;
                            tempItems = itemList.Skip(skip).Take(limit).ToList();
                        }
                    }
                    else
                    {
                        var whereClause = new StringBuilder();
                        var parameters = new List<object> { toParameter(itemList.ElementAt(0)) };
                        whereClause.Append(string.Format("{0} where {1} in ({{0}}", cmdText, columnName));
                        if (itemList.Count() > 1)
                        {
                            for (int counter = 1; counter < itemList.Count(); counter++)
                            {
                                whereClause.Append(string.Format(",{{{0}}}", parameters.Count));
                                parameters.Add(toParameter(itemList.ElementAt(counter)));
                            }
                        }
                        whereClause.Append(")");
                        int rows = source.Database.ExecuteSqlCommand(whereClause.ToString(), parameters.ToArray());
                        success = (rows >= 0) ? true : false;
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }

            return success;
        }

        /// <summary>
        /// Applies footwear product changes in three passes: updates, then inserts, then soft
        /// deletes. Each pass works in chunks of 100 keys or rows, and each chunk gets its own
        /// context that is saved and disposed before the next chunk starts. For example, 250
        /// updated ids are handled as items 0–99, 100–199 and 200–249; then Skip(300) yields
        /// nothing and the loop ends.
        /// </summary>
        public static void ApplyFootwareProductUpdate(IEnumerable<Guid> updatedItems, List<FOOTWEARPRODUCT> updateLog, IEnumerable<FOOTWEARPRODUCT> insertLog, IEnumerable<Guid> deleteLog)
        {
            var chunkLimit = 100;
            var skip = chunkLimit * 0;
            // Guid.ToString gives the lowercase hyphenated form, which is compared with stored
            // PRODUCTIDs after Trim and ToLower, so padding or upper case in the stored ids does
            // not prevent a match.
            var updatedItemsTemp = updatedItems.Skip(0).Take(chunkLimit).Select(p => p.ToString().ToLower());
            // updatedItemsTemp is a deferred query, so Count and the Contains below each enumerate
            // updatedItems again with the current skip value.
            while (updatedItemsTemp.Count() > 0)
            {
                using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
                {
                    // Contains over the local id chunk is turned into a SQL IN test, so only the
                    // stored rows of this chunk are loaded.
                    foreach (FOOTWEARPRODUCT clientProduct in obdavioContext.FOOTWEARPRODUCTs.Where(product => updatedItemsTemp.Contains(product.PRODUCTID.Trim().ToLower())).ToList())
                    {
                        // The replacement is looked up in updateLog by the same trimmed, lowercase
                        // key. A stored row with no entry in updateLog is left unchanged, and an
                        // updateLog entry with no stored row is not added in this pass.
                        var serverProduct = updateLog.FirstOrDefault(p => p.PRODUCTID.Trim().ToLower() == clientProduct.PRODUCTID.Trim().ToLower());
                        if (serverProduct != null)
                        {
                            // The stored row is marked for deletion and the server copy is added
                            // with TCSVISIBLE set to "Yes", so SaveChanges swaps the whole row
                            // instead of copying individual fields.
                            obdavioContext.FOOTWEARPRODUCTs.Remove(clientProduct);
                            serverProduct.TCSVISIBLE = OBDAVIO_VISIBLE_YES;
                            obdavioContext.FOOTWEARPRODUCTs.Add(serverProduct);
                        }
                        serverProduct = null;
                    }
                    obdavioContext.SaveChanges();
                    obdavioContext.Dispose();
                }
                GC.Collect();
                skip = skip + chunkLimit;
                updatedItemsTemp = updatedItems.Skip(skip).Take(chunkLimit).Select(p => p.ToString().Trim().ToLower());
            }

            chunkLimit = 100;
            skip = chunkLimit * 0;
            // Inserts are chunked the same way; insertItems is re-evaluated from insertLog at
            // every Count and at every foreach.
            var insertItems = insertLog.Skip(skip).Take(chunkLimit);
            while (insertItems.Count() > 0) {
                using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
                {
                    foreach (FOOTWEARPRODUCT insertProduct in insertItems)
                    {
                        // One database lookup for each incoming product, matching PRODUCTID after
                        // Trim and ToLower.
                        var serverProduct = obdavioContext.FOOTWEARPRODUCTs.FirstOrDefault(p => p.PRODUCTID.Trim().ToLower() == insertProduct.PRODUCTID.Trim().ToLower());
                        // If the product already exists, only its visibility is reset to "Yes" and
                        // its other stored fields are kept; the incoming object is added only when
                        // no stored row matches.
                        if (serverProduct != null)
                        {
                            serverProduct.TCSVISIBLE = OBDAVIO_VISIBLE_YES;
                            obdavioContext.Entry(serverProduct).State = EntityState.Modified;
                        }
                        else
                        {
                            insertProduct.TCSVISIBLE = OBDAVIO_VISIBLE_YES;
                            obdavioContext.FOOTWEARPRODUCTs.Add(insertProduct);
                        }
                    }

                    obdavioContext.SaveChanges();
                    obdavioContext.Dispose();
                }
                GC.Collect();
                skip = skip + chunkLimit;
                insertItems = insertLog.Skip(skip).Take(chunkLimit);
            }

            chunkLimit = 100;
            skip = chunkLimit * 0;
            // The delete ids are lowercased here, and they are trimmed and lowercased again inside
            // the query below.
            var deleteIds = deleteLog.Skip(skip).Take(chunkLimit).Select(p => p.ToString().Trim().ToLower());
            while (deleteIds.Count() > 0)
            {
                using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
                {
                    foreach (var guid in deleteIds.ToList())
                    {
                        // Rows that are already "No" are not matched, so they are not marked
                        // Modified and saved again; a missing product is ignored.
                        var serverProduct = obdavioContext.FOOTWEARPRODUCTs.FirstOrDefault(p => p.PRODUCTID.Trim().ToLower() == guid.Trim().ToLower() && p.TCSVISIBLE != OBDAVIO_VISIBLE_NO);
                        if (serverProduct != null)
                        {
                            serverProduct.TCSVISIBLE = OBDAVIO_VISIBLE_NO;
                            obdavioContext.Entry(serverProduct).State = EntityState.Modified;
                        }
                    }
                    obdavioContext.SaveChanges();
                    obdavioContext.Dispose();
                }
                GC.Collect();
                skip = skip + chunkLimit;
                deleteIds = deleteLog.Skip(skip).Take(chunkLimit).Select(p => p.ToString().Trim().ToLower());
            }
        }

        /// <summary>
        /// Replaces footwear product language rows in one context. Whether the update step runs
        /// depends only on updatedItems being non-empty, but the rows that are removed and re-added
        /// come from updateLog. The replacements are added only if the removal helper reports
        /// success. Inserted rows are added without checking for existing ones.
        /// </summary>
        public static void ApplyFootwareProductLanguageUpdate(IEnumerable<Guid> updatedItems, List<FOOTWEARPRODUCTLANGUAGE> updateLog, IEnumerable<FOOTWEARPRODUCTLANGUAGE> insertLog, IEnumerable<Guid> deleteLog, string lang)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (FootwareProductLanguageBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.FOOTWEARPRODUCTLANGUAGEs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    obdavioContext.FOOTWEARPRODUCTLANGUAGEs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Removes at most one stored row for each incoming item, the first one whose
        /// FOOTWEARPRODUCTID and FOOTWEARPRODUCTLANGUAGEID both match after Trim and ToLower. The
        /// removals are saved here, before the caller adds the replacements, so delete and re-add
        /// are two separate saves. Any exception is logged as fatal and reported as false.
        /// </summary>
        private static bool FootwareProductLanguageBulkDelete(OBDAVIOServerDbContext obdavioContext, List<FOOTWEARPRODUCTLANGUAGE> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.FOOTWEARPRODUCTLANGUAGEs.FirstOrDefault(oi => oi.FOOTWEARPRODUCTID.Trim().ToLower() == o.FOOTWEARPRODUCTID.Trim().ToLower() && oi.FOOTWEARPRODUCTLANGUAGEID.Trim().ToLower() == o.FOOTWEARPRODUCTLANGUAGEID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.FOOTWEARPRODUCTLANGUAGEs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Footwear product images: updated images replace stored ones matched by color id, once
        /// the removal has been saved; inserted images are added directly.
        /// </summary>
        private static void ApplyFootwareProductImageUpdate(IEnumerable<Guid> updatedItems, List<FOOTWEARPRODUCTIMAGE> updateLog, IEnumerable<FOOTWEARPRODUCTIMAGE> insertLog, IEnumerable<Guid> deleteLog)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (FootwareProductImageBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.FOOTWEARPRODUCTIMAGEs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    obdavioContext.FOOTWEARPRODUCTIMAGEs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Matches stored images only by WEBPRODUCTCOLORID, so each incoming image removes at most
        /// one stored image with that color id, the first one returned.
        /// </summary>
        private static bool FootwareProductImageBulkDelete(OBDAVIOServerDbContext obdavioContext, List<FOOTWEARPRODUCTIMAGE> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.FOOTWEARPRODUCTIMAGEs.FirstOrDefault(oi => oi.WEBPRODUCTCOLORID.Trim().ToLower() == o.WEBPRODUCTCOLORID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.FOOTWEARPRODUCTIMAGEs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Brand logo images follow the same replace-then-insert sequence, keyed by the brand id.
        /// </summary>
        private static void ApplyFootwearBrandLogoImageUpdate(IEnumerable<Guid> updatedItems, List<FOOTWEARBRANDLOGOIMAGE> updateLog, IEnumerable<FOOTWEARBRANDLOGOIMAGE> insertLog, IEnumerable<Guid> deleteLog)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (FootwearBrandLogoImageBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.FOOTWEARBRANDLOGOIMAGEs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    obdavioContext.FOOTWEARBRANDLOGOIMAGEs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Each incoming logo removes the first stored logo whose FOOTWEARBRANDID matches after
        /// Trim and ToLower; the removals are saved before returning.
        /// </summary>
        private static bool FootwearBrandLogoImageBulkDelete(OBDAVIOServerDbContext obdavioContext, List<FOOTWEARBRANDLOGOIMAGE> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.FOOTWEARBRANDLOGOIMAGEs.FirstOrDefault(oi => oi.FOOTWEARBRANDID.Trim().ToLower() == o.FOOTWEARBRANDID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.FOOTWEARBRANDLOGOIMAGEs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Updated and inserted orthotic products both go through delete-then-add on the key
        /// (PRODUCTID, THICKNESSTYPE), so an insert of a product that is already stored replaces it
        /// instead of adding a second row. Deletes are soft: the rows stay and are flagged "No".
        /// </summary>
        private static void ApplyOrthoticProductUpdate(IEnumerable<String> updatedItems, List<ORTHOTICPRODUCT> updateLog, List<ORTHOTICPRODUCT> insertLog, IEnumerable<String> deleteLog)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (OrthoticProductBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.ORTHOTICPRODUCTs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    if (OrthoticProductBulkDelete(obdavioContext, insertLog))
                    {
                        obdavioContext.ORTHOTICPRODUCTs.AddRange(insertLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (deleteLog.Any())
                {
                    // Each delete key holds the PRODUCTID in its first 36 characters, the length
                    // of a hyphenated Guid, and the thickness in any characters after that. A
                    // 37-character key ending in "2" gives THICKNESSTYPE 2, while a key of exactly
                    // 36 characters gives null. A key shorter than 36 characters, or a suffix that
                    // is not a number, throws here, outside the helper's try block.
                    var toBeDeleted = deleteLog.Select(o => new ORTHOTICPRODUCT { PRODUCTID = o.Substring(0, 36), THICKNESSTYPE = (o.Length > 36) ? int.Parse(o.Substring(36)) : (int?)null }).ToList();
                    // The soft-delete call ignores the helper's result, so a failed soft delete
                    // shows up only in the fatal log.
                    OrthoticProductBulkDelete(obdavioContext, toBeDeleted, true);
                }
            }
        }

        /// <summary>
        /// With softDelete set, a matching row gets TCSVISIBLE "No" and is marked Modified;
        /// otherwise it is removed. Items with no stored match are ignored in both modes, and all
        /// changes are saved together at the end.
        /// </summary>
        private static bool OrthoticProductBulkDelete(OBDAVIOServerDbContext obdavioContext, List<ORTHOTICPRODUCT> deleteItems, bool softDelete = false)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    // The match requires the trimmed, lowercase PRODUCTID and an equal
                    // THICKNESSTYPE, so the same product with a different thickness is a separate
                    // row.
                    var tmpItem = obdavioContext.ORTHOTICPRODUCTs.FirstOrDefault(oi => oi.PRODUCTID.Trim().ToLower() == o.PRODUCTID.Trim().ToLower() && oi.THICKNESSTYPE == o.THICKNESSTYPE);
                    if (softDelete && tmpItem != null)
                    {
                        tmpItem.TCSVISIBLE = OBDAVIO_VISIBLE_NO;
                        obdavioContext.Entry(tmpItem).State = EntityState.Modified;
                    }
                    else 
                    {
                        if (tmpItem != null)
                        {
                            obdavioContext.ORTHOTICPRODUCTs.Remove(tmpItem);
                        }
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Unlike most other methods, the language rows from updateLog are added even when the
        /// removal helper fails; its result is not checked.
        /// </summary>
        private static void ApplyOrthoticProductLanguageUpdate(IEnumerable<String> updatedItems, List<ORTHOTICPRODUCTLANGUAGE> updateLog, List<ORTHOTICPRODUCTLANGUAGE> insertLog, IEnumerable<String> deleteLog, string lang)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    OrthoticProductLanguageBulkDelete(obdavioContext, updateLog);
                    obdavioContext.ORTHOTICPRODUCTLANGUAGEs.AddRange(updateLog);
                    obdavioContext.SaveChanges();
                }

                if (insertLog.Any())
                {
                    obdavioContext.ORTHOTICPRODUCTLANGUAGEs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Matches on PRODUCTID, THICKNESSTYPE and ORTHOTICPRODUCTLANGUAGEID, and removes at most
        /// one stored row for each incoming item.
        /// </summary>
        private static bool OrthoticProductLanguageBulkDelete(OBDAVIOServerDbContext obdavioContext, List<ORTHOTICPRODUCTLANGUAGE> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.ORTHOTICPRODUCTLANGUAGEs.FirstOrDefault(oi => oi.PRODUCTID.Trim().ToLower() == o.PRODUCTID.Trim().ToLower() && oi.THICKNESSTYPE == o.THICKNESSTYPE && oi.ORTHOTICPRODUCTLANGUAGEID.Trim().ToLower() == o.ORTHOTICPRODUCTLANGUAGEID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.ORTHOTICPRODUCTLANGUAGEs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Orthotic add-mods: updated rows are removed and then added, whatever the helper returns;
        /// inserted rows are added directly.
        /// </summary>
        private static void ApplyOrthoticAddModUpdate(IEnumerable<String> updatedItems, List<ORTHOTICADDMOD> updateLog, IEnumerable<ORTHOTICADDMOD> insertLog, IEnumerable<String> deleteLog)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    OrthoticAddModBulkDelete(obdavioContext, updateLog);
                    obdavioContext.ORTHOTICADDMODs.AddRange(updateLog);
                    obdavioContext.SaveChanges();
                }

                if (insertLog.Any())
                {
                    obdavioContext.ORTHOTICADDMODs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// The stored row must match on TOPCOVERLENGTHID and ADDMODID, compared after Trim and
        /// ToLower, and on an exactly equal ID.
        /// </summary>
        private static bool OrthoticAddModBulkDelete(OBDAVIOServerDbContext obdavioContext, List<ORTHOTICADDMOD> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.ORTHOTICADDMODs.FirstOrDefault(oi => oi.TOPCOVERLENGTHID.Trim().ToLower() == o.TOPCOVERLENGTHID.Trim().ToLower() && oi.ADDMODID.Trim().ToLower() == o.ADDMODID.Trim().ToLower() && oi.ID == o.ID);
                    if (tmpItem != null)
                    {
                        obdavioContext.ORTHOTICADDMODs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Orthotic add-mod language rows are replaced only after the removal helper succeeds;
        /// inserted rows are added directly.
        /// </summary>
        private static void ApplyOrthoticAddModLanguageUpdate(IEnumerable<String> updatedItems, List<ORTHOTICADDMODLANGUAGE> updateLog, IEnumerable<ORTHOTICADDMODLANGUAGE> insertLog, IEnumerable<String> deleteLog, string lang)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (OrthoticAddModLanguageBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.ORTHOTICADDMODLANGUAGEs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    obdavioContext.ORTHOTICADDMODLANGUAGEs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// The key is TOPCOVERLENGTHID plus ADDMODID, both compared after Trim and ToLower, plus an
        /// exactly equal ORTHOTICADDMODLANGUAGEID.
        /// </summary>
        private static bool OrthoticAddModLanguageBulkDelete(OBDAVIOServerDbContext obdavioContext, List<ORTHOTICADDMODLANGUAGE> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.ORTHOTICADDMODLANGUAGEs.FirstOrDefault(oi => oi.TOPCOVERLENGTHID.Trim().ToLower() == o.TOPCOVERLENGTHID.Trim().ToLower() && oi.ADDMODID.Trim().ToLower() == o.ADDMODID.Trim().ToLower() && oi.ORTHOTICADDMODLANGUAGEID == o.ORTHOTICADDMODLANGUAGEID);
                    if (tmpItem != null)
                    {
                        obdavioContext.ORTHOTICADDMODLANGUAGEs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Orthotic product images are replaced after a successful removal by image id; inserted
        /// images are added as they come.
        /// </summary>
        private static void ApplyOrthoticProductImagesUpdate(IEnumerable<Guid> updatedItems, List<ORTHOTICPRODUCTIMAGE> updateLog, IEnumerable<ORTHOTICPRODUCTIMAGE> insertLog, IEnumerable<Guid> deleteLog)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (OrthoticProductImagesBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.ORTHOTICPRODUCTIMAGEs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    obdavioContext.ORTHOTICPRODUCTIMAGEs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Each incoming image removes the first stored image whose ORTHOTICIMAGEID matches after
        /// Trim and ToLower.
        /// </summary>
        private static bool OrthoticProductImagesBulkDelete(OBDAVIOServerDbContext obdavioContext, List<ORTHOTICPRODUCTIMAGE> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.ORTHOTICPRODUCTIMAGEs.FirstOrDefault(oi => oi.ORTHOTICIMAGEID.Trim().ToLower() == o.ORTHOTICIMAGEID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.ORTHOTICPRODUCTIMAGEs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Add-mods use delete-then-add for both updates and inserts, so re-sending a stored
        /// add-mod replaces it, and they soft-delete the removed ids.
        /// </summary>
        public static void ApplyAddModUpdate(IEnumerable<Guid> updatedItems, List<ADDMOD> updateLog, IEnumerable<ADDMOD> insertLog, IEnumerable<Guid> deleteLog)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (AddModBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.ADDMODs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    // insertLog is copied into a List because the removal helper takes a List; the
                    // original sequence is then added.
                    if (AddModBulkDelete(obdavioContext, insertLog.ToList()))
                    {
                        obdavioContext.ADDMODs.AddRange(insertLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (deleteLog.Any())
                {
                    foreach (var deleteItem in deleteLog)
                    {
                        var deleteItemStr = deleteItem.ToString();
                        // The delete match lowercases both sides but does not trim the stored
                        // ADDMODID, so a stored id with padding does not match the Guid string.
                        var tmpItem = obdavioContext.ADDMODs.FirstOrDefault(o => o.ADDMODID.ToLower() == deleteItemStr.ToLower());
                        if (tmpItem != null)
                        {
                            tmpItem.TCSVISIBLE = OBDAVIO_VISIBLE_NO;
                            obdavioContext.Entry(tmpItem).State = EntityState.Modified;
                        }
                    }
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Removes the first stored add-mod whose ADDMODID matches after Trim and ToLower, for each
        /// incoming add-mod.
        /// </summary>
        private static bool AddModBulkDelete(OBDAVIOServerDbContext obdavioContext, List<ADDMOD> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.ADDMODs.FirstOrDefault(oi => oi.ADDMODID.Trim().ToLower() == o.ADDMODID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.ADDMODs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Add-mod language rows are replaced only after a successful removal; inserted rows are
        /// added without checking for existing ones.
        /// </summary>
        public static void ApplyAddModLanguageUpdate(IEnumerable<Guid> updatedItems, List<ADDMODLANGUAGE> updateLog, IEnumerable<ADDMODLANGUAGE> insertLog, IEnumerable<Guid> deleteLog, string lang)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (AddModLanguageBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.ADDMODLANGUAGEs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    obdavioContext.ADDMODLANGUAGEs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// The key is the pair ADDMODID and ADDMODLANGUAGEID, both compared after Trim and ToLower.
        /// </summary>
        private static bool AddModLanguageBulkDelete(OBDAVIOServerDbContext obdavioContext, List<ADDMODLANGUAGE> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.ADDMODLANGUAGEs.FirstOrDefault(oi => oi.ADDMODID.Trim().ToLower() == o.ADDMODID.Trim().ToLower() && oi.ADDMODLANGUAGEID.Trim().ToLower() == o.ADDMODLANGUAGEID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.ADDMODLANGUAGEs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Add-mod combinations are replaced by combination id after a successful removal; inserted
        /// combinations are added directly.
        /// </summary>
        public static void ApplyAddModCombinationsUpdate(IEnumerable<Guid> updatedItems, List<ADDMODCOMBINATION> updateLog, IEnumerable<ADDMODCOMBINATION> insertLog, IEnumerable<Guid> deleteLog)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (AddModCombinationsBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.ADDMODCOMBINATIONs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    obdavioContext.ADDMODCOMBINATIONs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Each incoming combination removes at most one stored row with the same
        /// ADDMODCOMBINATIONID.
        /// </summary>
        private static bool AddModCombinationsBulkDelete(OBDAVIOServerDbContext obdavioContext, List<ADDMODCOMBINATION> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.ADDMODCOMBINATIONs.FirstOrDefault(oi => oi.ADDMODCOMBINATIONID.Trim().ToLower() == o.ADDMODCOMBINATIONID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.ADDMODCOMBINATIONs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Top covers use delete-then-add for updates and inserts, and soft-delete the removed ids.
        /// The soft-delete step has its own try block, so a failure there is logged and does not
        /// propagate to the performer.
        /// </summary>
        private static void ApplyOrthoticTopCoversUpdate(IEnumerable<Guid> updatedItems, List<ORTHOTICTOPCOVER> updateLog, IEnumerable<ORTHOTICTOPCOVER> insertLog, IEnumerable<Guid> deleteLog)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (OrthoticTopCoversBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.ORTHOTICTOPCOVERs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    if (OrthoticTopCoversBulkDelete(obdavioContext, insertLog.ToList()))
                    {
                        obdavioContext.ORTHOTICTOPCOVERs.AddRange(insertLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (deleteLog.Any())
                {
                    try
                    {
                        deleteLog.ToList().ForEach(o =>
                        {
                            var guidString = o.ToString();
                            // The Guid string is compared with the stored ORTHOTICTOPCOVERID after
                            // Trim and ToLower on both sides.
                            var tmpItem = obdavioContext.ORTHOTICTOPCOVERs.FirstOrDefault(tempOrthoticTopCover => guidString.Trim().ToLower() == tempOrthoticTopCover.ORTHOTICTOPCOVERID.Trim().ToLower());
                            if (tmpItem != null) 
                            {
                                tmpItem.TCSVISIBLE = OBDAVIO_VISIBLE_NO;
                                obdavioContext.Entry(tmpItem).State = EntityState.Modified;
                            }
                        });
                        obdavioContext.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        LoggerAsync.Current.LogFatalError(ex);
                    }                   
                }
            }
        }

        /// <summary>
        /// Each incoming top cover removes the first stored row with the same ORTHOTICTOPCOVERID.
        /// </summary>
        private static bool OrthoticTopCoversBulkDelete(OBDAVIOServerDbContext obdavioContext, List<ORTHOTICTOPCOVER> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.ORTHOTICTOPCOVERs.FirstOrDefault(oi => oi.ORTHOTICTOPCOVERID.Trim().ToLower() == o.ORTHOTICTOPCOVERID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.ORTHOTICTOPCOVERs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Top cover language rows are replaced only after a successful removal; inserted rows are
        /// added directly.
        /// </summary>
        private static void ApplyOrthoticTopCoverLanguagesUpdate(IEnumerable<Guid> updatedItems, List<ORTHOTICTOPCOVERLANGUAGE> updateLog, IEnumerable<ORTHOTICTOPCOVERLANGUAGE> insertLog, IEnumerable<Guid> deleteLog, string lang)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (OrthoticTopCoverLanguagesBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.ORTHOTICTOPCOVERLANGUAGEs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    obdavioContext.ORTHOTICTOPCOVERLANGUAGEs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// The key is the pair ORTHOTICTOPCOVERID and ORTHOTICTOPCOVERLANGUAGEID.
        /// </summary>
        private static bool OrthoticTopCoverLanguagesBulkDelete(OBDAVIOServerDbContext obdavioContext, List<ORTHOTICTOPCOVERLANGUAGE> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.ORTHOTICTOPCOVERLANGUAGEs.FirstOrDefault(oi => oi.ORTHOTICTOPCOVERID.Trim().ToLower() == o.ORTHOTICTOPCOVERID.Trim().ToLower() && oi.ORTHOTICTOPCOVERLANGUAGEID.Trim().ToLower() == o.ORTHOTICTOPCOVERLANGUAGEID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.ORTHOTICTOPCOVERLANGUAGEs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Top-cover-length images are replaced by length id after a successful removal; inserted
        /// images are added directly.
        /// </summary>
        private static void ApplyOrthoticTopcoverLengthImageUpdate(IEnumerable<Guid> updatedItems, List<ORTHOTICTOPCOVERLENGTHIMAGE> updateLog, IEnumerable<ORTHOTICTOPCOVERLENGTHIMAGE> insertLog, IEnumerable<Guid> deleteLog)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (OrthoticTopcoverLengthImageBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.ORTHOTICTOPCOVERLENGTHIMAGEs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    obdavioContext.ORTHOTICTOPCOVERLENGTHIMAGEs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Each incoming image removes the first stored image whose TOPCOVERLENGTHID matches after
        /// Trim and ToLower.
        /// </summary>
        private static bool OrthoticTopcoverLengthImageBulkDelete(OBDAVIOServerDbContext obdavioContext, List<ORTHOTICTOPCOVERLENGTHIMAGE> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.ORTHOTICTOPCOVERLENGTHIMAGEs.FirstOrDefault(oi => oi.TOPCOVERLENGTHID.Trim().ToLower() == o.TOPCOVERLENGTHID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.ORTHOTICTOPCOVERLENGTHIMAGEs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// The logs arrive as IList, so updateLog is copied into a List for the removal helper.
        /// Control-option images are replaced by ID after a successful removal; inserted images are
        /// added directly.
        /// </summary>
        private static void ApplyOrthoticControlOptionImagesUpdate(IEnumerable<String> updatedItems, IList<ORTHOTICCONTROLOPTIONIMAGE> updateLog, IList<ORTHOTICCONTROLOPTIONIMAGE> insertLog, IEnumerable<String> deleteLog)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (OrthoticControlOptionImagesBulkDelete(obdavioContext, updateLog.ToList()))
                    {
                        obdavioContext.ORTHOTICCONTROLOPTIONIMAGEs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    obdavioContext.ORTHOTICCONTROLOPTIONIMAGEs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Matches stored images on an exactly equal ID, with no trimming or case folding.
        /// </summary>
        private static bool OrthoticControlOptionImagesBulkDelete(OBDAVIOServerDbContext obdavioContext, List<ORTHOTICCONTROLOPTIONIMAGE> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.ORTHOTICCONTROLOPTIONIMAGEs.FirstOrDefault(oi => oi.ID == o.ID);
                    if (tmpItem != null)
                    {
                        obdavioContext.ORTHOTICCONTROLOPTIONIMAGEs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Torsalia products use delete-then-add for updates and inserts, and soft-delete the
        /// removed ids inside their own try block, which logs any failure.
        /// </summary>
        private static void ApplyTorsaliaProductUpdate(IEnumerable<Guid> updatedItems, List<TORSALIAPRODUCT> updateLog, List<TORSALIAPRODUCT> insertLog, IEnumerable<Guid> deleteLog)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (TorsaliaProductBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.TORSALIAPRODUCTs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    if (TorsaliaProductBulkDelete(obdavioContext, insertLog))
                    {
                        obdavioContext.TORSALIAPRODUCTs.AddRange(insertLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (deleteLog.Any())
                {
                    try
                    {
                        deleteLog.ToList().ForEach(o =>
                        {
                            var torsaliaString = o.ToString();
                            // A stored row with a null PRODUCTID is compared as an empty string,
                            // so it never matches the non-empty Guid string.
                            var tmpItem = obdavioContext.TORSALIAPRODUCTs.FirstOrDefault(tempTorsaliaTopCover => torsaliaString.Trim().ToLower() == (tempTorsaliaTopCover.PRODUCTID == null ? "" : tempTorsaliaTopCover.PRODUCTID.Trim().ToLower()));
                            if (tmpItem != null) 
                            {
                                tmpItem.TCSVISIBLE = OBDAVIO_VISIBLE_NO;
                                obdavioContext.Entry(tmpItem).State = EntityState.Modified;
                            }
                        });
                        obdavioContext.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        LoggerAsync.Current.LogFatalError(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Each incoming product removes the first stored row with the same PRODUCTID, compared
        /// after Trim and ToLower.
        /// </summary>
        private static bool TorsaliaProductBulkDelete(OBDAVIOServerDbContext obdavioContext, List<TORSALIAPRODUCT> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.TORSALIAPRODUCTs.FirstOrDefault(oi => oi.PRODUCTID.Trim().ToLower() == o.PRODUCTID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.TORSALIAPRODUCTs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// The lang argument is passed to the removal helper, so the rows that are replaced are
        /// chosen by that language and not by the language stored on each incoming row.
        /// </summary>
        private static void ApplyTorsaliaProductLanguageUpdate(IEnumerable<Guid> updatedItems, List<TORSALIAPRODUCTLANGUAGE> updateLog, List<TORSALIAPRODUCTLANGUAGE> insertLog, IEnumerable<Guid> deleteLog, string lang)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (TorsaliaProductLanguageBulkDelete(obdavioContext, updateLog, lang))
                    {
                        obdavioContext.TORSALIAPRODUCTLANGUAGEs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    obdavioContext.TORSALIAPRODUCTLANGUAGEs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Removes, for each incoming item, the stored row with the same PRODUCTID whose LANG
        /// equals lang. For example, with lang "de" each updated product loses only its stored "de"
        /// row before the new rows are added.
        /// </summary>
        private static bool TorsaliaProductLanguageBulkDelete(OBDAVIOServerDbContext obdavioContext, List<TORSALIAPRODUCTLANGUAGE> deleteItems, string lang)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.TORSALIAPRODUCTLANGUAGEs.FirstOrDefault(oi => oi.PRODUCTID.Trim().ToLower() == o.PRODUCTID.Trim().ToLower() && oi.LANG.Trim().ToLower() == lang.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.TORSALIAPRODUCTLANGUAGEs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Torsalia product images are replaced only after a successful removal; inserted images
        /// are added without checking for existing ones.
        /// </summary>
        private static void ApplyTorsaliaProductImageUpdate(IEnumerable<Guid> updatedItems, List<TORSALIAPRODUCTIMAGE> updateLog, List<TORSALIAPRODUCTIMAGE> insertLog, IEnumerable<Guid> deleteLog)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (TorsaliaProductImageBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.TORSALIAPRODUCTIMAGEs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    obdavioContext.TORSALIAPRODUCTIMAGEs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Each incoming image removes at most one stored image; the removals are saved before the
        /// caller adds the replacements.
        /// </summary>
        private static bool TorsaliaProductImageBulkDelete(OBDAVIOServerDbContext obdavioContext, List<TORSALIAPRODUCTIMAGE> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    // Torsalia images are keyed by TORSALIACOLORID alone.
                    var tmpItem = obdavioContext.TORSALIAPRODUCTIMAGEs.FirstOrDefault(oi => oi.TORSALIACOLORID.Trim().ToLower() == o.TORSALIACOLORID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.TORSALIAPRODUCTIMAGEs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Other products use delete-then-add for updates and inserts, and soft-delete the removed
        /// ids. A null stored PRODUCTID is treated as an empty string, so such a row never matches.
        /// </summary>
        private static void ApplyOtherProductsUpdate(IEnumerable<Guid> updatedItems, List<OTHERPRODUCT> updateLog, List<OTHERPRODUCT> insertLog, IEnumerable<Guid> deleteLog)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (OtherProductsBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.OTHERPRODUCTs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    if (OtherProductsBulkDelete(obdavioContext, insertLog))
                    {
                        obdavioContext.OTHERPRODUCTs.AddRange(insertLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (deleteLog.Any())
                {
                    try
                    {
                        deleteLog.ToList().ForEach(o =>
                        {
                            var otherProductString = o.ToString();
                            var tmpItem = obdavioContext.OTHERPRODUCTs.FirstOrDefault(tempOtherProduct => otherProductString.Trim().ToLower() == (tempOtherProduct.PRODUCTID==null? "" : tempOtherProduct.PRODUCTID.Trim().ToLower()));
                            if (tmpItem != null) 
                            {
                                tmpItem.TCSVISIBLE = OBDAVIO_VISIBLE_NO;
                                obdavioContext.Entry(tmpItem).State = EntityState.Modified;
                            }
                        });
                        obdavioContext.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        LoggerAsync.Current.LogFatalError(ex);
                    }
                }
            }
        }

        /// <summary>
        /// A stored row is removed only if both PRODUCTID and WEBPRODUCTID match after Trim and
        /// ToLower.
        /// </summary>
        private static bool OtherProductsBulkDelete(OBDAVIOServerDbContext obdavioContext, List<OTHERPRODUCT> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.OTHERPRODUCTs.FirstOrDefault(oi => oi.PRODUCTID.Trim().ToLower() == o.PRODUCTID.Trim().ToLower() && oi.WEBPRODUCTID.Trim().ToLower() == o.WEBPRODUCTID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.OTHERPRODUCTs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }

        /// <summary>
        /// Other-product language rows are replaced only after a successful removal; inserted rows
        /// are added directly.
        /// </summary>
        private static void ApplyOtherProductLanguagesUpdate(IEnumerable<Guid> updatedItems, List<OTHERPRODUCTLANGUAGE> updateLog, List<OTHERPRODUCTLANGUAGE> insertLog, IEnumerable<Guid> deleteLog, string lang)
        {
            using (var obdavioContext = new OBDAVIOServerDbContext(_connectionString, false))
            {
                if (updatedItems.Any())
                {
                    if (OtherProductLanguagesBulkDelete(obdavioContext, updateLog))
                    {
                        obdavioContext.OTHERPRODUCTLANGUAGEs.AddRange(updateLog);
                        obdavioContext.SaveChanges();
                    }
                }

                if (insertLog.Any())
                {
                    obdavioContext.OTHERPRODUCTLANGUAGEs.AddRange(insertLog);
                    obdavioContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// The key is the pair PRODUCTID and OTHERPRODUCTLANGUAGEID; at most one stored row is
        /// removed for each incoming item.
        /// </summary>
        private static bool OtherProductLanguagesBulkDelete(OBDAVIOServerDbContext obdavioContext, List<OTHERPRODUCTLANGUAGE> deleteItems)
        {
            bool success = true;
            try
            {
                deleteItems.ForEach(o =>
                {
                    var tmpItem = obdavioContext.OTHERPRODUCTLANGUAGEs.FirstOrDefault(oi => oi.PRODUCTID.Trim().ToLower() == o.PRODUCTID.Trim().ToLower() && oi.OTHERPRODUCTLANGUAGEID.Trim().ToLower() == o.OTHERPRODUCTLANGUAGEID.Trim().ToLower());
                    if (tmpItem != null)
                    {
                        obdavioContext.OTHERPRODUCTLANGUAGEs.Remove(tmpItem);
                    }
                });
                obdavioContext.SaveChanges();
            }
            catch (Exception ex)
            {
                success = false;
                LoggerAsync.Current.LogFatalError(ex);
            }
            return success;
        }
        #endregion
    }
}
