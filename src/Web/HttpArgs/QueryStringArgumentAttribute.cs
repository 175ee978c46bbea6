/*
 * Maps a page property to a query-string parameter named after the property, with its first letter
 * lowercased. Decoding converts the raw string to the property type; for arrays it splits on
 * unescaped commas and converts each element. Encoding does the reverse and doubles any commas
 * inside elements. Empty values count as missing: they are ignored when IsOptional is set,
 * otherwise they raise HttpArgumentMissingException. ConvertFromString and ConvertToString are the
 * per-value hooks that subclasses override.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Privobex.Web.HttpArgs
{
    public class QueryStringArgumentAttribute : HttpArgumentAttribute
    {
        public QueryStringArgumentAttribute()
        {
        }

        protected virtual object ConvertFromString(Type targetType, string value)
        {
            // Convert.ChangeType cannot produce Nullable<T>, so a nullable target is converted to
            // its underlying type and then wrapped.
            Type underType = Nullable.GetUnderlyingType(targetType);
            if (underType == null)
            {
                return Convert.ChangeType(value, targetType);
            }
            else
            {
                Type genType = typeof(Nullable<>).MakeGenericType(new Type[] { underType });
                return Activator.CreateInstance(genType, new object[] { Convert.ChangeType(value, underType) });
            }
        }
        protected virtual string ConvertToString(object value)
        {
            // null becomes the empty string, which Encode then treats as missing.
            return (value ?? "").ToString();
        }

        protected internal sealed override object Decode(string argumentName, Type targetType, HttpContext context)
        {
            // Make the first letter lowercased
            if (Char.IsUpper(argumentName, 0))
                argumentName = Char.ToLower(argumentName[0]) + argumentName.Substring(1);

            string value = context.Request.QueryString[argumentName];

            if (string.IsNullOrEmpty(value))
            {
                if (IsOptional)
                    return null;
                else
                    throw new HttpArgumentMissingException(argumentName);
            }

            return this.ConvertFromStringInternal(targetType, value);
        }
        protected internal sealed override void Encode(string argumentName, object value, PageFreeUrlBuilder targetUrl)
        {
            string val = this.ConvertToStringInternal(value);
            if (string.IsNullOrEmpty(val))
            {
                if (IsOptional)
                    return;
                else
                    throw new HttpArgumentMissingException(argumentName);
            }

            // Make the first letter lowercased
            if (Char.IsUpper(argumentName, 0))
                argumentName = Char.ToLower(argumentName[0]) + argumentName.Substring(1);

            // Add throws if the same name was already encoded into this builder.
            targetUrl.QueryArguments.Add(argumentName, val);
        }

        private string ConvertToStringInternal(object value)
        {
            var array = value as Array;
            if (array != null)
            {
                var items = new List<string>(array.Length);
                foreach (object obj in array)
                    items.Add(this.ConvertToStringInternal(obj).Replace(",", ",,")); // escape ","
                return string.Join(",", items.ToArray());
            }

            return this.ConvertToString(value);
        }
        private object ConvertFromStringInternal(Type targetType, string value)
        {
            if (targetType.IsArray)
            {
                // Jagged arrays pass this check because they are rank one; their elements are
                // decoded recursively.
                if (targetType.GetArrayRank() != 1)
                    throw new ArgumentException("Only one-dimensional arrays are supported.");
                
                string[] data = QueryStringArgumentAttribute.Split(value);
                Type elementType = targetType.GetElementType();
                Array array = Array.CreateInstance(targetType.GetElementType(), data.Length);
                for (int i = 0; i < data.Length; i++)
                {
                    array.SetValue(ConvertFromStringInternal(elementType, data[i]), i);
                }

                return array;
            }

            return ConvertFromString(targetType, value);
        }

        private static string[] Split(string value)
        {
            if (value == null)
                return new string[0];

            var retVal = new List<string>();
            int lastIndex = 0;

            // Each run of commas is one match. An even-length run is only escaped commas; an
            // odd-length run ends with a separator. Tracing "a,,b,c": the run at index 1 (length
            // 2) is skipped, and the run at index 4 (length 1) closes "a,,b", which unescapes to
            // "a,b"; the tail then gives "c".
            var matches = Regex.Matches(value, ",+");
            foreach (Match match in matches)
            {
                if (match.Length % 2 != 0)
                {
                    // The substring drops only the run's last comma, so in a run of three the
                    // first two remain and unescape to one literal comma.
                    retVal.Add(value.Substring(lastIndex, match.Index + match.Length - 1 - lastIndex).Replace(",,", ","));
                    lastIndex = match.Index + match.Length;
                }
            }

            // When the input ends on a separator, no final empty element is added.
            if (lastIndex < value.Length)
                retVal.Add(value.Substring(lastIndex).Replace(",,", ","));

            return retVal.ToArray();
        }
    }
}
