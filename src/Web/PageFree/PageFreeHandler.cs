/*
 * Routes request URLs to page types that declare their URLs through attributes in an assembly. The
 * constructor scans the assembly, checks the attributes in debug builds, and fills three static
 * tables that every instance shares. GetHttpHandler then tries, in order, an exact canonical
 * match, an exact alternate match that either serves the page or redirects, and the regex patterns
 * in registration order, returning null when nothing matches. Each match creates a fresh page
 * instance through its parameterless constructor.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Privobex.Web.Handlers;

namespace Privobex.Web.PageFree
{
    public sealed class PageFreeHandler : Handler
    {
        /// <summary>
        /// Static, so registrations from every constructed handler land in the same table. Keys
        /// compare case-sensitively, and Add throws ArgumentException if a URL is already present.
        /// </summary>
        private static readonly Dictionary<string, Type> canonicalHandlers = new Dictionary<string, Type>(StringComparer.Ordinal);
        private static readonly Dictionary<string, AlternateUrlInfo> alternateHandlers = new Dictionary<string, AlternateUrlInfo>(StringComparer.Ordinal);
        /// <summary>
        /// A list rather than a dictionary because order matters: GetHttpHandler returns the first
        /// pattern that matches, so earlier-registered pages win.
        /// </summary>
        private static readonly List<RegexHandlerInfo> regexHandlers = new List<RegexHandlerInfo>();

        public PageFreeHandler(Assembly asm)
        {
            // The lazy sequence is enumerated again by each pass over it, so validation and the
            // loop below each rescan the assembly's types.
            var pageFreePages = FindAllPageFreePages(asm);
            PageFreeHandler.ValidateAttributes(pageFreePages);

            foreach (var p in pageFreePages)
            {
                if (p.CanonicalUrlAttribute != null)
                    canonicalHandlers.Add(p.CanonicalUrlAttribute.CanonicalUrl, p.PageType);

                foreach (var attr in p.AlternateUrlAttributes)
                {
                    // Keyed by the alternate URL alone, with the page's canonical URL copied in so
                    // that a redirect knows its target.
                    alternateHandlers.Add(attr.AlternateUrl, new AlternateUrlInfo()
                    {
                        PageType = p.PageType,
                        RedirectType = attr.RedirectType,
                        CanonicalUrl = (p.CanonicalUrlAttribute == null ? string.Empty : p.CanonicalUrlAttribute.CanonicalUrl)
                    });
                }

                foreach (var attr in p.RegexUrlAttributes)
                {
                    regexHandlers.Add(
                        new RegexHandlerInfo()
                        {
                            MatchExpression = new Regex(attr.FullExpression, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant),
                            PageType = p.PageType
                        }
                    );
                }
            }
        }

        public override IHttpHandler GetHttpHandler(GetHandlerParams args)
        {
            // direct match
            var ch = TryGetCanonicalHandler(args.Url);
            if (ch != null) return ch;

            // redirect match
            if (alternateHandlers.ContainsKey(args.Url))
            {
                var ah = alternateHandlers[args.Url];
                // None serves the page at the alternate URL itself. Any other value redirects to
                // the canonical URL, where Permanent passes true to RedirectHandler and Temporary
                // passes false.
                if (ah.RedirectType == AlternateUrlAttribute.RedirectTypes.None)
                    return (IHttpHandler)Activator.CreateInstance(alternateHandlers[args.Url].PageType);
                else
                    return new RedirectHandler(ah.CanonicalUrl, ah.RedirectType == AlternateUrlAttribute.RedirectTypes.Permanent).GetHttpHandler(args);
            }

            // regex match
            foreach (var r in regexHandlers)
            {
                if (r.MatchExpression.IsMatch(args.Url))
                {
                    return (IHttpHandler)Activator.CreateInstance(r.PageType);
                }
            }

            // no match
            return null;
        }

        private static IHttpHandler TryGetCanonicalHandler(string url)
        {
            Type t;
            if (!canonicalHandlers.TryGetValue(url, out t))
                return null;

            return (IHttpHandler)Activator.CreateInstance(t);
        }

        private static IEnumerable<PageFreePageInfo> FindAllPageFreePages(Assembly assembly)
        {
            var asmTypes = assembly.GetTypes();
            foreach (var t in asmTypes)
            {
                // Abstract types are skipped because Activator.CreateInstance cannot build them.
                if (t.IsAbstract)
                    continue;

                var p = new PageFreePageInfo()
                {
                    PageType = t,
                    CanonicalUrlAttribute = (CanonicalUrlAttribute)t.GetCustomAttributes(typeof(CanonicalUrlAttribute), false).FirstOrDefault(),
                    AlternateUrlAttributes = t.GetCustomAttributes(typeof(AlternateUrlAttribute), false).Cast<AlternateUrlAttribute>().ToArray(),
                    RegexUrlAttributes = t.GetCustomAttributes(typeof(RegexUrlAttribute), false).Cast<RegexUrlAttribute>().ToArray()
                };

                // Only types that carry at least one of the three attributes are yielded, and all
                // others are ignored.
                if (p.CanonicalUrlAttribute != null || p.AlternateUrlAttributes.Length > 0 || p.RegexUrlAttributes.Length > 0)
                    yield return p;
            }
        }

        /// <summary>
        /// When DEBUG is undefined, the compiler drops the call from the constructor entirely, so
        /// release builds skip these checks.
        /// </summary>
        [Conditional("DEBUG")]
        private static void ValidateAttributes(IEnumerable<PageFreePageInfo> pages)
        {
            // no duplicates!
            var canonicalHandlers = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            foreach (var p in pages.Where(p => p.CanonicalUrlAttribute != null))
            {
                canonicalHandlers.Add(p.CanonicalUrlAttribute.CanonicalUrl, p.PageType);
            }

            // alternate URLs must not be registered twice
            {
                var alternateHandlers = new Dictionary<string, PageFreePageInfo>(StringComparer.OrdinalIgnoreCase);
                foreach (var p in pages)
                {
                    foreach (var attr in p.AlternateUrlAttributes)
                    {
                        alternateHandlers.Add(attr.AlternateUrl, p);
                    }
                }
            }

            // ensure regex matches are valid
            {
                foreach (var p in pages)
                {
                    foreach (var attr in p.RegexUrlAttributes)
                    {
                        try
                        {
                            // Built without the runtime options only to surface a parse error, and
                            // the instance is then discarded.
                            new Regex(attr.FullExpression);
                        }
                        catch (Exception ex)
                        {
                            // Wraps the parse error with the page type and the full pattern so the
                            // faulty attribute can be located.
                            throw new ArgumentException("Invalid regex URL on " + p.PageType.FullName + ": " + attr.FullExpression, ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds the result of scanning one type. The arrays are empty, never null, when the type
        /// has none of that attribute.
        /// </summary>
        private struct PageFreePageInfo
        {
            public Type PageType;
            public CanonicalUrlAttribute CanonicalUrlAttribute;
            public AlternateUrlAttribute[] AlternateUrlAttributes;
            public RegexUrlAttribute[] RegexUrlAttributes;
        }

        private struct RegexHandlerInfo
        {
            public Regex MatchExpression { get; set; }
            public Type PageType { get; set; }
        }

        private struct AlternateUrlInfo
        {
            public AlternateUrlAttribute.RedirectTypes RedirectType { get; set; }
            public Type PageType { get; set; }
            public string CanonicalUrl { get; set; }
        }
    }
}
