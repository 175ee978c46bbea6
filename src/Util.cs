using System.Reflection;

namespace Privobex
{
    /// <summary>
    /// Provides helper methods used throughout the library.
    /// </summary>
    internal static class Util
    {
        /// <summary>
        /// Returns the attribute of type <typeparamref name="T"/>, or of a type derived from it,
        /// declared on the specified member.
        /// </summary>
        /// <typeparam name="T">Type of attribute to return.</typeparam>
        /// <param name="member">Type, property or method to inspect.</param>
        /// <returns>The attribute, or null if the member does not declare one.</returns>
        public static T GetCustomAttribute<T>(MemberInfo member) where T : System.Attribute
        {
            var attributes = member.GetCustomAttributes(typeof(T), false);
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }
    }
}
