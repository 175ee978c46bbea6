/*
 * Delegate that processes an HTTP request given its HttpContext.
 */
using System.Web;

namespace Privobex.Web.Handlers
{
    public delegate void ProcessRequestDelegate(HttpContext context);
}
