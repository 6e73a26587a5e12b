using System.Collections;
using System.Collections.Generic;
using OrderingSystem.Models;
using System.Windows.Threading;
using System;
using OrderingSystem.Globals;
using System.Linq;

namespace OrderingSystem.Compares
{
    /// <summary>
    /// Represents a class to sort the summary description in the Order summary prview 
    /// </summary>
    public class OrderSummarySortCompare : IComparer
    {
        /// <summary>
        /// Compares the specified a.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public int Compare(object a, object b)
        {
            // Both items must be OrderSummaryDetail. Anything else becomes null here, and the
            // comparison throws.
            OrderSummaryDetail filterA = a as OrderSummaryDetail;
            OrderSummaryDetail filterB = b as OrderSummaryDetail;

            // The sort keys are OwnerWizardId, then Index, then SortBy, all ascending.
            if (filterA.OwnerWizardId < filterB.OwnerWizardId)
            {
                return -1;
            }
            if (filterA.OwnerWizardId > filterB.OwnerWizardId)
            {
                return 1;
            }

            if (filterA.Index < filterB.Index)
            {
                return -1;
            }
            if (filterA.Index > filterB.Index)
            {
                return 1;
            }
            // The comparison is culture-sensitive, and a null SortBy sorts first.
            return string.Compare(filterA.SortBy, filterB.SortBy);
        }
    }
}
