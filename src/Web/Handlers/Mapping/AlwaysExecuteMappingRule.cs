using System.Web;

namespace Privobex.Web.Handlers.Mapping
{
    /// <summary>
    /// Represents a rule that always allows handler execution.
    /// </summary>
    public sealed class AlwaysExecuteMappingRule : IHandlerMappingRule
    {
        /// <summary>
        /// Private so Instance is the only object; the rule holds no state, so one instance serves
        /// every caller.
        /// </summary>
        private AlwaysExecuteMappingRule()
        {
        }

        /// <summary>
        /// Gets a singleton instance of <see cref="AlwaysExecuteMappingRule"/>.
        /// </summary>
        public static readonly AlwaysExecuteMappingRule Instance = new AlwaysExecuteMappingRule();

        bool IHandlerMappingRule.CanGetHandler(GetHandlerParams args)
        {
            return true;
        }
    }
}
