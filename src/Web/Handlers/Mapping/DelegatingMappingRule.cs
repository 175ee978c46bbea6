using System.Web;

namespace Privobex.Web.Handlers.Mapping
{
    /// <summary>
    /// Represents a rule that conditionally allows handler execution based on a delegate.
    /// </summary>
    public sealed class DelegatingMappingRule : IHandlerMappingRule
    {
        private CanGetHandlerDelegate _canGetHandlerDelegate;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegatingMappingRule"/> class.
        /// </summary>
        /// <param name="canGetHandlerDelegate">Delegate to use.</param>
        public DelegatingMappingRule(CanGetHandlerDelegate canGetHandlerDelegate)
        {
            // Required up front so CanGetHandler needs no null check.
            if (canGetHandlerDelegate == null)
                throw new System.ArgumentNullException("canGetHandlerDelegate");

            _canGetHandlerDelegate = canGetHandlerDelegate;
        }

        bool IHandlerMappingRule.CanGetHandler(GetHandlerParams args)
        {
            // The predicate decides per request; any exception it throws reaches the caller of the
            // mapping.
            return _canGetHandlerDelegate(args);
        }
    }
}
