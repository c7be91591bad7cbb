using System.Collections.Generic;
using System.Text;

namespace ElvaRen.Framework.CSPSolver
{
    public class Solution
    {
        readonly int[] values;

        /// <summary>
        /// Internal constructor to hold a solution.
        /// </summary>
        /// <param name="values">An array of integer values representing a variable's values within its domain.</param>
        internal Solution(int[] values)
        {
            // Holds the array as passed, with one domain index per variable in variable order.
            this.values = values;
        }

        public IEnumerable<int> Values {
            get {
                return values;
            }
        }

        public override string ToString()
        {
            var results = new StringBuilder(values.Length * 3);

            for(int i = 0; i < values.Length; i++)
            {
                results.Append(values[i] + ",");
            }

            // Drops the trailing comma. With an empty solution the length becomes -1 and ToString
            // throws.
            return results.ToString(0, results.Length - 1);
        }
    }
}
