/*
 * Thrown when a required HTTP argument is absent or empty, or when a URL is built with a name the
 * page does not declare.
 */
using System;
using System.Runtime.Serialization;

namespace Privobex.Web.HttpArgs
{
    [Serializable]
    public class HttpArgumentMissingException : HttpArgumentException
    {
        protected HttpArgumentMissingException()
            : base()
        {
        }
        /// <summary>
        /// Example: name "id" gives the message The parameter "id" is missing.
        /// </summary>
        public HttpArgumentMissingException(string argumentName)
            : base(argumentName, "The parameter \"" + argumentName + "\" is missing.")
        {
        }
        protected HttpArgumentMissingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
