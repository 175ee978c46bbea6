/*
 * Delegate that maps handler lookup parameters to a string result.
 */
using System.Web;

namespace Privobex.Web.Handlers
{
    public delegate string SearchDelegate(GetHandlerParams args);
}
