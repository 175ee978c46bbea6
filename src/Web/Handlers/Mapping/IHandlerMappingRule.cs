/*
 * Mapping rule contract that reports whether it can supply a handler for the given parameters.
 */
using System.Web;

namespace Privobex.Web.Handlers.Mapping
{
    public interface IHandlerMappingRule
    {
        bool CanGetHandler(GetHandlerParams args);
    }
}
