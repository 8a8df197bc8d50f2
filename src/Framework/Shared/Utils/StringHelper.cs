using System.Collections.Generic;
using System.Linq;

namespace Quest.Shared.Utils
{
    public static class StringHelper
    {
        /// <summary>
        /// Joins the strings that are not null with the delimiter.
        /// </summary>
        public static string CombineWithDelimiterExcludeNull(string delimiter, IEnumerable<string> strings)
        {
            return string.Join(delimiter, strings.Where(value => !ReferenceEquals(value, null)));
        }
    }
}
