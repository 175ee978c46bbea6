/*
 * ArgumentException raised for a bad HTTP argument, with a serialization constructor for
 * deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Privobex.Web.HttpArgs
{
    [Serializable]
    public class HttpArgumentException : ArgumentException
    {
        protected HttpArgumentException()
            : base()
        {
        }
        /// <summary>
        /// Takes the name first and the message second, the reverse of the base (message,
        /// paramName) order.
        /// </summary>
        public HttpArgumentException(string argumentName, string message)
            : base(message, argumentName)
        {
        }
        protected HttpArgumentException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
