/*
 * Finds where a value sits in a datapoint's AllowedValues. The comparison is ordinal string
 * equality, a missing value gives -1, and a null datapoint throws.
 */
using System;
using VALREVEX.Service.Data;

namespace VALREVEX.Service.Extensions
{
    public static class DatapointExtensions
    {
        public static int AllowedValueIndex(this IDatapoint dp, string value)
        {
            if (dp == null)
            {
                throw new ArgumentNullException("dp");
            }

            return Array.FindIndex(dp.AllowedValues, v => v == value);
        }
    }
}
