/*
 * Base for property attributes that read a value from an HttpContext (Decode) and write one into a
 * PageFreeUrlBuilder (Encode); IsOptional lets an absent value pass.
 */
using System;
using System.Web;

namespace Privobex.Web.HttpArgs
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple= false, Inherited = false)]
    public abstract class HttpArgumentAttribute : Attribute
    {
        /// <summary>
        /// A null result leaves the property untouched in HttpArgumentProvider.InitializeArguments.
        /// </summary>
        protected internal abstract object Decode(string argumentName, Type targetType, HttpContext context);
        protected internal abstract void Encode(string argumentName, object value, PageFreeUrlBuilder targetUrl);

        protected HttpArgumentAttribute()
        {
        }

        public bool IsOptional { get; set; }
    }
}
