/*
 * Marker attribute with no members, allowed once per method, not inherited.
 */
using System;

namespace Privobex.Web.Handlers
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class WriteExceptionsAsTextAttribute : Attribute
    {
    }
}
