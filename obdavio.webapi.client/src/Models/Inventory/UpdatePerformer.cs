/*
 * Runs one sync step for a single update target. It downloads the server's update model, splits it
 * into update and insert keys, fetches the matching products, and for some target types confirms
 * which keys to delete. All of this then goes to the callback given at construction, with T as the
 * product type and U as the key type. A target with a Language goes through the language callback
 * and never deletes; one without goes through the plain callback. Result counts are logged through
 * onLog, and any exception is caught and passed to onError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using obdavio.webapi.client.Services.Inventory;
using obdavio.webapi.shared.Models.Inventory;

namespace obdavio.webapi.client.Models.Inventory
{
    class UpdatePerformer<T, U> : IUpdatePerformer
    {
        private readonly UpdateTarget<U> _updateTarget;
        /// <summary>
        /// Receives the update keys, the fetched update products, the fetched insert products and
        /// the confirmed delete keys, in that order.
        /// </summary>
        private readonly Action<IEnumerable<U>, List<T>, List<T>, IEnumerable<U>> _onApplyUpdate;
        /// <summary>
        /// Same arguments as _onApplyUpdate, followed by the target language.
        /// </summary>
        private readonly Action<IEnumerable<U>, List<T>, List<T>, IEnumerable<U>, string> _onApplyLanguageUpdate;

        /// <summary>
        /// Each constructor sets only one callback, so the target's Language must match the
        /// constructor used. An empty Language calls _onApplyUpdate and a non-empty one calls
        /// _onApplyLanguageUpdate; invoking the unset one throws, and ApplyUpdate's catch reports
        /// it through onError.
        /// </summary>
        public UpdatePerformer(UpdateTarget<U> updateTarget, Action<IEnumerable<U>, List<T>, List<T>, IEnumerable<U>> onApplyUpdate)
        {
            _updateTarget = updateTarget;
            _onApplyUpdate = onApplyUpdate;
            _onApplyLanguageUpdate = null;
        }

        public UpdatePerformer(UpdateTarget<U> updateTarget, Action<IEnumerable<U>, List<T>, List<T>, IEnumerable<U>, string> onApplyLanguageUpdate)
        {
            _updateTarget = updateTarget;
            _onApplyLanguageUpdate = onApplyLanguageUpdate;
            _onApplyUpdate = null;
        }

        public void ApplyUpdate(Action<string> onLog, Action<string, Exception> onError)
        {
            try
            {
                var dataCount = 0;
                var updateCount = 0;
                var insertCount = 0;
                var deleteCount = 0;

                // Resolved from AppState.NinjectKernel, so Bootstrapper.Init must have run before
                // any update is applied.
                var i = AppState.NinjectKernel.Get<IInventoryServiceClient>();
                // give time for server data writes to finish before executing sync
                if (_updateTarget.TargetType == UpdateTargetType.TecnosoftProduct || _updateTarget.TargetType == UpdateTargetType.TecnosoftPrices)
                {
                    System.Threading.Thread.Sleep(100);
                }
                onLog?.Invoke($"{_updateTarget.TargetType} -- Apply Update Start");

                if (!String.IsNullOrEmpty(_updateTarget.Language))
                {
                    var data = i.GetUpdateModel<U, string>(_updateTarget.TargetType, onError, _updateTarget.Language);
                    UpdateProductLanguage(data, i, ref updateCount, ref insertCount, ref deleteCount, ref dataCount, onError);
                }
                else
                {
                    var data = i.GetUpdateModel<U, string>(_updateTarget.TargetType, onError, _updateTarget.Language);
                    UpdateProduct(data, i, ref updateCount, ref insertCount, ref deleteCount, ref dataCount, onError);
                }

                // The counts stay 0 when the update model came back empty, because both update
                // methods return before assigning them.
                onLog?.Invoke($"{_updateTarget.TargetType} - Source: {dataCount} Update: {updateCount}, Insert: {insertCount}, Delete: {deleteCount}, Lang: {_updateTarget.Language}");
            }
            catch (Exception ex)
            {
                onError?.Invoke($"ApplyUpdate error: {ex.Message}", ex);
            }
        }

        private void UpdateProduct(Dictionary<U, string> data, IInventoryServiceClient client, ref int updateCount, ref int insertCount, ref int deleteCount, ref int dataCount, Action<string, Exception> onError)
        {
            if (data == null || !data.Any())
                return;

            var updateLogs = _updateTarget.GetUpdateLog(data);
            var insertLogs = _updateTarget.GetInsertLog(data);
            var products = client.GetProductsForUpdate<T, U>(updateLogs, _updateTarget.TargetType, onError);
            var insertProducts = client.GetProductsForUpdate<T, U>(insertLogs, _updateTarget.TargetType, onError);

            var deleteKeys = new List<U>();
            // Only these target types ask the server which keys may be deleted; for all others
            // deleteKeys stays empty.
            if (_updateTarget.TargetType == UpdateTargetType.BestNonStock
                || _updateTarget.TargetType == UpdateTargetType.Teclasions
                || _updateTarget.TargetType == UpdateTargetType.Cossie
                || _updateTarget.TargetType == UpdateTargetType.Cresco
                || _updateTarget.TargetType == UpdateTargetType.PPEWorkspace
                || _updateTarget.TargetType == UpdateTargetType.TobiiDynavox
                || _updateTarget.TargetType == UpdateTargetType.Orthotic)
            {
                var deleteLogs = _updateTarget.GetDeleteLog(data);
                deleteKeys = client.ConfirmProductsForDelete(deleteLogs, _updateTarget.TargetType, onError);
            }

            _onApplyUpdate(updateLogs, products, insertProducts, deleteKeys);

            // Counts are assigned after the callback; if the callback throws, ApplyUpdate's catch
            // handles it and the summary line is never logged.
            updateCount = products.Count;
            insertCount = insertProducts.Count();
            deleteCount = deleteKeys.Count();
            dataCount = data.Count;
        }

        private void UpdateProductLanguage(Dictionary<U, string> data, IInventoryServiceClient client, ref int updateCount, ref int insertCount, ref int deleteCount, ref int dataCount, Action<string, Exception> onError)
        {
            if (data == null || !data.Any())
                return;

            var updateLogs = _updateTarget.GetUpdateLog(data, _updateTarget.Language);
            var insertLogs = _updateTarget.GetInsertLog(data, _updateTarget.Language);
            var products = client.GetProductsForUpdate<T, U>(updateLogs, _updateTarget.TargetType, onError, _updateTarget.Language);
            var insertProducts = client.GetProductsForUpdate<T, U>(insertLogs, _updateTarget.TargetType, onError, _updateTarget.Language);

            // Language updates never delete, so the callback always receives an empty key list
            // here.
            var deleteKeys = new List<U>();

            _onApplyLanguageUpdate(updateLogs, products, insertProducts, deleteKeys, _updateTarget.Language);

            updateCount = products.Count;
            insertCount = insertProducts.Count();
            deleteCount = deleteKeys.Count();
            dataCount = data.Count;
        }
    }
}
