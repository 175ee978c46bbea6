/*
 * Query-string argument for bool and bool? properties written as "y" or "n". Decoding accepts
 * either letter in any case and rejects anything else; encoding maps true to "y" and false to "n".
 * A null value encodes as null, so Encode skips it when optional and otherwise reports it missing.
 */
using System;
#pragma warning disable
#pragma warning restore
using System.Web;

namespace Privobex.Web.HttpArgs
{
    public sealed class YNQueryStringArgumentAttribute : QueryStringArgumentAttribute
    {
        public YNQueryStringArgumentAttribute()
        {
        }

        protected override object ConvertFromString(Type targetType, string value)
        {
            // Other property types fail only when a value is decoded, not when the attribute is
            // applied.
            if (targetType != typeof(bool) && targetType != typeof(bool?))
                throw new ArgumentException("Can only convert to System.Boolean.");

            if (String.Equals(value, "y", StringComparison.OrdinalIgnoreCase))
                return (targetType != typeof(bool)) ? true : true;
            else if (String.Equals(value, "n", StringComparison.OrdinalIgnoreCase))
                return (targetType != typeof(bool)) ? false : false;
            else
                throw new ArgumentException("Must be either y or n.");
        }
        protected override string ConvertToString(object value)
        {
            if (value == null)
                return null;
            else if (value is bool)
                return (((bool)value) == false) ? "n" : "y";
            else if (value is bool?)
                return (((bool?)value).Value == false) ? "n" : "y";
            else
                throw new ArgumentException("Can only convert from System.Boolean.");
        }
    }
}
