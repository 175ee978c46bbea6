using System;
using System.Web;
using Privobex.Licensing;

namespace Privobex.Web.Handlers
{
    /// <summary>
    /// Represents an HTTP handler delegate.
    /// </summary>
    public sealed class DelegatingHttpHandler : IHttpHandler, ILicenseable
    {
        private ProcessRequestDelegate _processRequestDelegate;
        private bool _isReusable;
        /// <summary>
        /// Null unless the three-argument constructor supplied an explicit value; LicenseRequired
        /// then falls back to an attribute check.
        /// </summary>
        private bool? _licenseRequired;

        /// <summary>
        /// Gets the delegate that processes the request.
        /// </summary>
        public ProcessRequestDelegate Delegate
        {
            get { return _processRequestDelegate; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegatingHttpHandler"/> class.
        /// </summary>
        /// <param name="processRequestDelegate">Delegate to call when Process() is called.</param>
        /// <param name="isReusable">Whether the processRequestDelegate is reusable.</param>
        public DelegatingHttpHandler(ProcessRequestDelegate processRequestDelegate, bool isReusable)
        {
            // Required because both ProcessRequest and LicenseRequired dereference the delegate.
            if (processRequestDelegate == null)
                throw new ArgumentNullException("processRequestDelegate");

            _processRequestDelegate = processRequestDelegate;
            _isReusable = isReusable;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="DelegatingHttpHandler"/> class.
        /// </summary>
        /// <param name="processRequestDelegate">Delegate to call when Process() is called.</param>
        /// <param name="isReusable">Whether the processRequestDelegate is reusable.</param>
        /// <param name="licenseRequired">Whether licensing is required prior to calling the method.</param>
        public DelegatingHttpHandler(ProcessRequestDelegate processRequestDelegate, bool isReusable, bool licenseRequired)
        {
            if (processRequestDelegate == null)
                throw new ArgumentNullException("processRequestDelegate");

            _processRequestDelegate = processRequestDelegate;
            _isReusable = isReusable;
            _licenseRequired = licenseRequired;
        }

        /// <summary>
        /// Gets a value indicating whether the handler is reusable.
        /// </summary>
        bool IHttpHandler.IsReusable
        {
            // Fixed at construction; DynamicDelegateHandler always passes false.
            get { return _isReusable; }
        }

        /// <summary>
        /// Calls the <see cref="Delegate"/> delegate.
        /// </summary>
        /// <param name="context">HttpContext object that provides references to the intrinsic server objects.</param>
        void IHttpHandler.ProcessRequest(HttpContext context)
        {
            _processRequestDelegate(context);
        }
        /// <summary>
        /// Gets a value indicating whether the product must be licensed to be used.
        /// </summary>
        public bool LicenseRequired
        {
            get 
            { 
                // An explicit value wins; otherwise licensing is required unless the delegate's
                // target method carries LicenseNotRequiredAttribute, looked up on every read.
                return _licenseRequired ?? Util.GetCustomAttribute<LicenseNotRequiredAttribute>(_processRequestDelegate.Method) == null;
            }
        }
    }
}
