/*
 * Contract for applying an update, reporting log messages and errors through callbacks the caller
 * supplies.
 */
using System;

namespace obdavio.webapi.client.Models.Inventory
{
    public interface IUpdatePerformer
    {
        void ApplyUpdate(Action<string> onLog, Action<string, Exception> onError);
    }
}
