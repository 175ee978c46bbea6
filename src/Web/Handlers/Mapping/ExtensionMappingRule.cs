/*
 * Matches a request when Path.GetExtension of its Url equals any configured extension, ignoring
 * case. A null or empty list is rejected.
 */
using System;
using System.IO;
using System.Web;

namespace Privobex.Web.Handlers.Mapping
{
    internal sealed class ExtensionMappingRule : IHandlerMappingRule
    {
        private readonly string[] _extensions;

        public ExtensionMappingRule(params string[] extensions)
        {
            if (extensions == null)
                throw new ArgumentNullException("extensions");
            if (extensions.Length == 0)
                throw new ArgumentNullException("extensions");

            _extensions = extensions;
        }

        bool IHandlerMappingRule.CanGetHandler(GetHandlerParams args)
        {
            // Entries need the leading dot that GetExtension returns: '/a/Web.Config' gives
            // '.Config' and matches '.config', while '/a/readme' gives '' and matches nothing.
            foreach (var ex in _extensions)
                if (string.Equals(Path.GetExtension(args.Url), ex, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            return false;
        }
    }
}
