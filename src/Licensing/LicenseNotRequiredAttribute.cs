using System;

namespace Privobex.Licensing
{
    /// <summary>
    /// Marks a method that may be called without a license.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class LicenseNotRequiredAttribute : Attribute
    {
    }
}
