/*
 * Turns a ProcessRequestDelegate into a URL under BaseUrl, and on a later request turns that URL
 * back into a DelegatingHttpHandler that runs it. A static method is named in the path as encoded
 * assembly, type and method segments, and it resolves only after GetDelegateUrl has recorded it in
 * issuedStaticDelegates in this process. An instance delegate is kept in the HttpContext cache
 * under a new GUID, which becomes the single path segment.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Caching;

namespace Privobex.Web.Handlers
{
    internal sealed class DynamicDelegateHandler : Handler
    {
        internal static DynamicDelegateHandler Instance = new DynamicDelegateHandler();
        /// <summary>
        /// Instance delegates get URLs only while this is true; static ones need no flag.
        /// </summary>
        internal static bool EnableNonStaticDelegateHandling = false;
        /// <summary>
        /// "assembly/type/method" of each static delegate whose URL has been given out; only these are run.
        /// </summary>
        private static readonly HashSet<string> issuedStaticDelegates = new HashSet<string>();

        private DynamicDelegateHandler()
        {
            BaseUrl = "/0x44/";
        }

        internal static string BaseUrl { get; set; }

        internal static string GetDelegateUrl(ProcessRequestDelegate del)
        {
            if (del == null)
                throw new ArgumentNullException("del");

            if (!del.Method.IsStatic && !EnableNonStaticDelegateHandling)
                throw new ArgumentException(del.Method.Name + " is not a static delegate and NonStaticDelegateHandling is not enabled.");

            if (del.Method.IsStatic)
                return GetDelegateUrlStatic(del);
            else
                return GetDelegateUrlInstance(del);
        }
        private static string GetDelegateUrlStatic(ProcessRequestDelegate del)
        {
            // Every request shares this set and HashSet is not thread-safe, so each read and write
            // takes this lock.
            lock (issuedStaticDelegates)
                issuedStaticDelegates.Add(IssuedKey(del.Method.DeclaringType.Assembly.GetName().Name, del.Method.DeclaringType.FullName, del.Method.Name));

            // Example: with BaseUrl '/0x44/' and static method Run on type 'A.B' in assembly
            // 'Asm', the URL is '/0x44/Asm/A.B/Run'. A '/' or '_' inside a name would become
            // '_0x2f_' or '_0x5f_'.
            return string.Format("/{0}/{1}/{2}/{3}",
                BaseUrl.Trim('/'),
                PathEncoding.Encode(del.Method.DeclaringType.Assembly.GetName().Name),
                PathEncoding.Encode(del.Method.DeclaringType.FullName),
                PathEncoding.Encode(del.Method.Name));
        }
        private static string IssuedKey(string assemblyName, string typeName, string methodName)
        {
            return assemblyName + "/" + typeName + "/" + methodName;
        }
        private static string GetDelegateUrlInstance(ProcessRequestDelegate del)
        {
            var ctx = HttpContext.Current;
            if (ctx == null)
                throw new InvalidOperationException("No HttpContext Available");

            var guid = Guid.NewGuid().ToString();

            // Sliding expiration means the entry is dropped if it is not read within a minute.
            ctx.Cache.Add(guid, del, null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(1), CacheItemPriority.Normal, null);

            // BaseUrl is not trimmed here, so it needs its trailing slash for the GUID to form a
            // separate segment.
            return BaseUrl + guid;
        }

        public override IHttpHandler GetHttpHandler(GetHandlerParams args)
        {
            // Returns null for other URLs, so the enclosing HandlerList tries its next handler.
            // The prefix test is case-sensitive.
            if (!args.Url.StartsWith(BaseUrl))
                return null;

            var decoded = args.Url.Substring(BaseUrl.Length).Trim('/');

            ProcessRequestDelegate processRequestDelegate;

            var parts = decoded.Split('/');
            // One segment is a cached GUID and three or more name a static method, with extra
            // segments ignored. Two segments are rejected. An unknown GUID or a method that was
            // never issued yields null, and so the 404 below.
            if (parts.Length == 1)
                processRequestDelegate = this.GetProcessRequestDelegateInstance(args.Context, parts[0]);
            else if (parts.Length >= 3)
                processRequestDelegate = this.GetProcessRequestDelegateStatic(PathEncoding.Decode(parts[0]), PathEncoding.Decode(parts[1]), PathEncoding.Decode(parts[2]));
            else
                throw new InvalidOperationException("Invalid Delegate URL: " + args.Url);

            if (processRequestDelegate == null)
                throw new HttpException(404, "Delegate not found");

            // No licenseRequired argument is passed, so LicenseRequired falls back to checking the
            // delegate's method for LicenseNotRequiredAttribute.
            return new DelegatingHttpHandler(processRequestDelegate, false);
        }
        private ProcessRequestDelegate GetProcessRequestDelegateStatic(string assemblyName, string typeName, string methodName)
        {
            // The check uses the decoded names, which equal the recorded key because Decode
            // reverses Encode.
            lock (issuedStaticDelegates)
                if (!issuedStaticDelegates.Contains(IssuedKey(assemblyName, typeName, methodName)))
                    return null;

            var asmName = new System.Reflection.AssemblyName();
            asmName.Name = assemblyName;
            // Loads by simple name. A missing type throws because throwOnError is true, and
            // CreateDelegate throws for a method whose signature does not fit
            // ProcessRequestDelegate.
            var asm = System.Reflection.Assembly.Load(asmName);
            var type = asm.GetType(typeName, true);
            var method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic);
            if (method == null)
                throw new InvalidOperationException("Cannot find specified method");
            return (ProcessRequestDelegate)Delegate.CreateDelegate(typeof(ProcessRequestDelegate), method);
        }
        private ProcessRequestDelegate GetProcessRequestDelegateInstance(HttpContext ctx, string guid)
        {
            var del = ctx.Cache.Get(guid) as ProcessRequestDelegate;
            if (del == null)
                return null;
            // Removing the entry limits each instance URL to one request.
            ctx.Cache.Remove(guid);
            return del;
        }

        internal static bool IsDelegated(HttpContext ctx)
        {
            return ctx.Request.Path.StartsWith(BaseUrl);
        }

        private static class PathEncoding
        {
            private static Regex escapedRegex = new Regex(@" 0x(?<hex>[0-9a-f][0-9a-f]) ", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            private static char[] INVALID_CHARS = new char[] 
            { 
                '"', 
                '<', 
                '>', 
                '%', 
                '\\',
                '^',
                '[',
                ']',
                '`',
                '$',
                ';',
                '/',
                '?',
                ':',
                '@',
                '=',
                '&',
                '#',
                '*',
                '_'
            };

            /// <summary>
            /// Turns every '_' back into a space, then replaces each ' 0xhh ' run with its
            /// character: 'a_0x2f_b' becomes 'a 0x2f b' and then 'a/b'.
            /// </summary>
            public static string Decode(string val)
            {
                return escapedRegex.Replace(val.Replace('_', ' '), new System.Text.RegularExpressions.MatchEvaluator(DecodeMatch));
            }
            public static string Encode(string val)
            {
                // Text already shaped like an escape (space, '0x', two hex digits, space) is
                // rewritten before the character pass, and its hex digits are kept through the
                // ${hex} group.
                if (escapedRegex.IsMatch(val))
                {
                    val = escapedRegex.Replace(val, " 0 0x78 ${hex} ");
                }

                var sb = new StringBuilder();
                foreach (var chr in val)
                {
                    // '_' is in the list so that a real underscore is escaped and is not decoded
                    // as a space. Spaces become '_' and all other characters are copied.
                    var ind = new string(INVALID_CHARS).IndexOf(chr);
                    if (ind != -1)
                        sb.Append(EncodeChar(chr));
                    else if (chr == ' ')
                        sb.Append('_');
                    else
                        sb.Append(chr);
                }
                return sb.ToString();
            }

            private static string EncodeChar(char chr)
            {
                // Uses lowercase hex without padding. Every listed character is printable ASCII,
                // so this always gives two digits and matches escapedRegex.
                return string.Format("_0x{0}_", Convert.ToInt32(chr).ToString("x"));
            }
            private static string DecodeMatch(Match match)
            {
                var hex = Convert.ToInt32(match.Groups["hex"].Value, 16);
                return Convert.ToChar(hex).ToString();
            }
        }
    }
}
