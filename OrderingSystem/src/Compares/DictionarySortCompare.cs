using OrderingSystem.Globals;
using OrderingSystem.Models;
using System.Collections;

namespace OrderingSystem.Compares
{
    /// <summary>
    /// Represents a class to sort by from the value of the key
    /// </summary>
    public class DictionarySortCompare : IComparer
    {
        /// <summary>
        /// Compares the specified a.
        /// </summary>
        /// <param name="a">The key item 1.</param>
        /// <param name="b">The key item 2.</param>
        /// <returns>The sort result</returns>
        public int Compare(object a, object b)
        {
            // Both items must be OrderFilter. Anything else becomes null and throws below.
            OrderFilter filterA = a as OrderFilter;
            OrderFilter filterB = b as OrderFilter;

            if (filterA.Id < filterB.Id)
            {
                return -1;
            }
            if (filterA.Id > filterB.Id)
            {
                return 1;
            }
            // Equal Ids return 0, so their relative order is left to the sort routine.
            return 0;
        }
    }
}
