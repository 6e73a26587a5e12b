/*
 * Event data carrying a wizard id, a WizardContext and one OrderSummaryDetail.
 */
using OrderingSystem.Models;
using System;

namespace OrderingSystem.Globals
{
    public class SummaryDetailArgs : EventArgs
    {
		public int WizardId
		{
			get;
			set;
		}

		public WizardContext Context
		{
			get;
			set;
		}

		public OrderSummaryDetail SummaryDetail
		{
			get;
			set;
		}
	}
}
