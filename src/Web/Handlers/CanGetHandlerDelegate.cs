/*
 * Delegate that decides, from handler lookup parameters, whether a handler can be supplied.
 */
using System.Web;

namespace Privobex.Web.Handlers
{
    public delegate bool CanGetHandlerDelegate(GetHandlerParams args);
}
