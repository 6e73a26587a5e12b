/*
 * Event data pairing a product category with an untyped argument object.
 */
using System;

namespace OrderingSystem.Globals
{
	public class NewOrderDialogArgs : EventArgs
	{
		public ProductCategorys ProductKind
		{
			get;
			set;
		}

		public object args
		{
			get;
			set;
		}
	}
}
