/*
 * Opens an existing order for editing. Initialize loads the order by id through the order data
 * service and, when OnShowNewOrderDialog has a subscriber, raises it with the order and its
 * product kind.
 */
using OrderingSystem.Commands;
using OrderingSystem.Globals;
using OrderingSystem.Models;
using OrderingSystem.Services.Classes;
using OrderingSystem.Services.Interfaces;
using System;

namespace OrderingSystem.ViewModels {
  public class EditOrderViewModel : ViewModelBase,IOrderingSystemViewModel {
    private IOrderDataService _orderAccess;
    /// <summary>
    /// Subscriptions are discarded, so this event is never raised.
    /// </summary>
    public event EventHandler OnViewChange {
      add { }
      remove { }
    }

    public event EventHandler OnShowNewOrderDialog;
    public EditOrderViewModel()
    {
      _orderAccess = ServiceLocator.GetService<IOrderDataService>();
    }

    public bool Initialize(object o) {
      
      // o must be a boxed Guid, or the cast throws; the method returns true even when nothing is
      // subscribed.
      Guid orderId = (Guid)o;
      ORDER detail = _orderAccess.GetOrder(orderId.ToString());

      if(OnShowNewOrderDialog!=null)
      {
        NewOrderDialogArgs args=  new NewOrderDialogArgs();
        OrderEditArgs orderArgs = new OrderEditArgs();
        orderArgs.Order = detail;
        args.ProductKind = detail.ProductKind;
        args.args = orderArgs;
          OnShowNewOrderDialog(this, args);
      }
      return true;
    }
  }
}
