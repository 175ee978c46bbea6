using System.Web.UI;
using System.Web.UI.WebControls;

namespace Privobex.Web.Controls
{
    /// <summary>
    /// Represents a table that conforms to 'hudson' styling conventions.
    /// </summary>
    public sealed class StyledTable : StyledTableBase<StyledTable>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StyledTable"/> class.
        /// </summary>
        public StyledTable()
        {
        }
    }
}
