/*
 * Builds a URL query string from an object's public properties by reflection. Each non-null
 * property becomes name=value, with the value escaped by Uri.EscapeDataString. A collection that
 * is not a string gives one pair for each non-null item. The pairs are joined by & and the
 * trailing one is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace QuadaNia.Portal.Shared
{
    public class QueryStringConverter
    {
        public static string ConvertToQueryString(object obj)
        {
            // A null object gives an empty string, and so does one whose properties are all null
            // or hold empty collections.
            if (obj == null)
            {
                return string.Empty;
            }

            // Pairs come in GetProperties order, which .NET does not promise to match declaration
            // order.
            var properties = obj.GetType().GetProperties();
            var queryStringBuilder = new StringBuilder();

            foreach (var property in properties)
            {
                var propertyValue = property.GetValue(obj, null);

                if (propertyValue != null)
                {
                    var propertyName = property.Name;

                    string queryStringValue;
                    // Strings are excluded because they are enumerable chars and must stay one
                    // pair. For example, Ids = [1, 2] gives "Ids=1&Ids=2".
                    if (propertyValue is IEnumerable enumerable && !(propertyValue is string))
                    {
                        // Handling IEnumerable but excluding strings; null items add no pair.
                        queryStringValue = string.Join("&", enumerable.Cast<object>().Where(item => item != null).Select(item => propertyName + "=" + Uri.EscapeDataString(item.ToString())));
                    }
                    else
                    {
                        // Only the value is escaped; the property name is written as it is. For
                        // example, Name = "a b" gives "Name=a%20b".
                        queryStringValue = propertyName + "=" + Uri.EscapeDataString(propertyValue.ToString());
                    }

                    // A collection without items adds nothing, not even its "&".
                    if (queryStringValue.Length == 0)
                        continue;

                    // Append the formatted query string.
                    queryStringBuilder.Append(queryStringValue);
                    // Every pair gets a trailing &, and only the last one is dropped below.
                    queryStringBuilder.Append("&");
                }
            }

            // Trim the trailing ampersand if any properties were processed.
            if (queryStringBuilder.Length > 0)
            {
                // For example, { Ids = [1, 2], Name = "a b", Skip = null } builds
                // "Ids=1&Ids=2&Name=a%20b&", and this line cuts the final &.
                queryStringBuilder.Length--;
            }

            return queryStringBuilder.ToString();
        }
    }
}
