/*
 * View model contract: untyped Initialize returning a flag, plus two events.
 */
using System;

namespace OrderingSystem.Services.Interfaces
{
    public interface IOrderingSystemViewModel
    {
        event EventHandler OnViewChange;

        event EventHandler OnShowNewOrderDialog;

        bool Initialize(object o);
    }
}
