/*
 * Delegate that produces an HTTP handler from handler lookup parameters.
 */
using System.Web;

namespace Privobex.Web.Handlers
{
    public delegate IHttpHandler GetHandlerDelegate(GetHandlerParams args);
}
