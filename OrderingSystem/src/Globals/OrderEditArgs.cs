/*
 * Event data carrying an ORDER together with an observable collection of OrderSummaryDetail items.
 */
using OrderingSystem.Models;
using System;
using System.Collections.ObjectModel;

namespace OrderingSystem.Globals
{
    public class OrderEditArgs : EventArgs
    {
		public ORDER Order
		{
			get;
			set;
		}

		public ObservableCollection<OrderSummaryDetail> OrderSummaryList
		{
			get;
			set;
		}
    }
}
