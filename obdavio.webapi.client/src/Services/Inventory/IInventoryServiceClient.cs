/*
 * Contract for inventory calls selected by an UpdateTargetType: fetching an update model as a
 * dictionary, fetching products for given ids, and returning ids confirmed for deletion; each call
 * takes an onError callback.
 */
using System;
using System.Collections.Generic;
using obdavio.webapi.shared.Models.Inventory;

namespace obdavio.webapi.client.Services.Inventory
{
    public interface IInventoryServiceClient
    {
        Dictionary<U, UD> GetUpdateModel<U, UD>(UpdateTargetType updateType, Action<string, Exception> onError, string lang = "");
        List<T> GetProductsForUpdate<T, U>(U[] ids, UpdateTargetType targetType, Action<string, Exception> onError, string lang = "");
        List<U> ConfirmProductsForDelete<U>(U[] ids, UpdateTargetType targetType, Action<string, Exception> onError, string lang = "");
    }
}
