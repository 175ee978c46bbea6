/*
 * Carries a request-processing delegate and the handler lookup parameters as read-only event data;
 * both are set once in the constructor, which stores them without null checks.
 */
using System;
using System.Web;

namespace Privobex.Web.Handlers
{
    public sealed class ValidateHandlerRequestEventArgs : EventArgs
    {
        private ProcessRequestDelegate _Delegate;
        private GetHandlerParams _Params;

        public ValidateHandlerRequestEventArgs(ProcessRequestDelegate @delegate, GetHandlerParams @params)
        {
            _Delegate = @delegate;
            _Params = @params;
        }

        public ProcessRequestDelegate Delegate
        {
            get { return _Delegate; }
        }
        public GetHandlerParams Params
        {
            get { return _Params; }
        }
    }
}
