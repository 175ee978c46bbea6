/*
 * Reads and writes page arguments declared by properties marked with an HttpArgumentAttribute.
 * InitializeArguments decodes each such property from the current request and assigns non-null
 * results to the page. BuildUrl goes the other way: it chooses a base URL from the page type's
 * attributes, encodes the supplied values into a PageFreeUrlBuilder and checks that every
 * non-optional property received one. Both rely on GetAllProperties, which collects marked
 * properties across the whole type hierarchy and is recomputed on every call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Privobex.Web.PageFree;

namespace Privobex.Web.HttpArgs
{
    public static class HttpArgumentProvider
    {
        public static void InitializeArguments(Page page, HttpContext context)
        {
            if (page == null)
                throw new ArgumentNullException("page");
            if (context == null)
                throw new ArgumentNullException("context");

            var props = GetAllProperties(page.GetType());
            object value;
            foreach (var pair in props)
            {
                // Decode errors, such as a missing required value, propagate and stop
                // initialization; properties assigned earlier in the loop stay set.
                value = pair.Value.Decode(pair.Key.Name, pair.Key.PropertyType, context);
                if (value != null)
                    pair.Key.SetValue(page, value, null);
            }
        }

        public static string BuildUrl<TPage>() where TPage : Page, new()
        {
            return BuildUrl<TPage>(null);
        }
        public static string BuildUrl<TPage>(IEnumerable<KeyValuePair<string, object>> arguments) where TPage : Page, new()
        {
            string canonical;
            // CanonicalUrlAttribute takes precedence, RegexUrlAttribute's RootUrl is the fallback,
            // and a page with neither fails.
            CanonicalUrlAttribute canonicalUrlAttr = Util.GetCustomAttribute<CanonicalUrlAttribute>(typeof(TPage));
            if (canonicalUrlAttr == null)
            {
                RegexUrlAttribute regexUrlAttr = Util.GetCustomAttribute<RegexUrlAttribute>(typeof(TPage));
                if (regexUrlAttr == null)
                    throw new ArgumentException("Page does not have a canonical URL or a regex URL.");

                canonical = regexUrlAttr.RootUrl;
            }
            else
            {
                canonical = canonicalUrlAttr.CanonicalUrl;
            }

            return BuildUrl(typeof(TPage), canonical, arguments);
        }
        public static string BuildUrl<TPage>(string canonicalUrl, IEnumerable<KeyValuePair<string, object>> arguments) where TPage : Page, new()
        {
            return BuildUrl(typeof(TPage), canonicalUrl, arguments);
        }
        public static IEnumerable<KeyValuePair<string, Type>> GetArguments(Type pageType)
        {
            foreach (var p in GetAllProperties(pageType))
                yield return new KeyValuePair<string,Type>(p.Key.Name, p.Key.PropertyType);
        }

        private static string BuildUrl(Type pageType, string canonicalUrl, IEnumerable<KeyValuePair<string, object>> arguments)
        {
            // An empty string is rejected here too, also with ArgumentNullException.
            if (string.IsNullOrEmpty(canonicalUrl))
                throw new ArgumentNullException("canonicalUrl");

            var props = GetAllProperties(pageType);
            // required starts with every non-optional property, and each supplied argument removes
            // its own; whatever is left at the end was never supplied.
            var required = new List<PropertyInfo>(props.Count);
            var byName = new Dictionary<string, PropertyInfo>();
            foreach (var pair in props)
            {
                byName[pair.Key.Name] = pair.Key;
                if (!pair.Value.IsOptional)
                    required.Add(pair.Key);
            }

            var url = new PageFreeUrlBuilder(canonicalUrl);

            if (arguments != null)
            {
                PropertyInfo p;
                HttpArgumentAttribute attr;
                foreach (var pair in arguments)
                {
                    // Keys must equal property names exactly, case-sensitively; an unknown key is
                    // reported as HttpArgumentMissingException naming that key.
                    if (!byName.TryGetValue(pair.Key, out p))
                        throw new HttpArgumentMissingException(pair.Key);

                    attr = props[p];
                    attr.Encode(p.Name, pair.Value, url);
                    required.Remove(p);
                }
            }

            // Only the first unmet required property is reported.
            if (required.Count > 0)
                throw new HttpArgumentMissingException(required[0].Name);

            return url.ToString();
        }
        private static Dictionary<PropertyInfo, HttpArgumentAttribute> GetAllProperties(Type type)
        {
            var retVal = new Dictionary<PropertyInfo, HttpArgumentAttribute>(new PropertyInfoComparer());
            // Private properties declared on a base type are not returned when reflecting on a
            // derived type, so each level of the hierarchy is queried in turn, stopping before
            // object.
            for (; type != typeof(object) && type != null; type = type.BaseType)
            {
                var props = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                HttpArgumentAttribute argumentAttr;
                foreach (var p in props)
                {
                    argumentAttr = Util.GetCustomAttribute<HttpArgumentAttribute>(p);
                    if (argumentAttr != null)
                        retVal[p] = argumentAttr;
                }
            }
            return retVal;
        }

        /// <summary>
        /// PropertyInfo objects for the same property, obtained through different reflected types,
        /// compare equal here because only declaring type and name are compared; hashing by name
        /// alone stays consistent with that.
        /// </summary>
        private sealed class PropertyInfoComparer : IEqualityComparer<PropertyInfo>
        {
            public bool Equals(PropertyInfo x, PropertyInfo y)
            {
                if (x == null)
                    return y == null;
                else if (y == null)
                    return false;
                else
                    return x.DeclaringType == y.DeclaringType && x.Name == y.Name;
            }
            public int GetHashCode(PropertyInfo obj)
            {
                if (obj == null)
                    return 0;
                else
                    return obj.Name.GetHashCode();
            }
        }
    }
}
