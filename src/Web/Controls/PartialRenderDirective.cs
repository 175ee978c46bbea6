/*
 * Pairs a target control with a data string. GetSelector gives "#" plus the ClientID, or null when
 * there is no target. The implicit conversion lets a bare Control stand where a directive is
 * expected, with Data left null.
 */
using System.Web.UI;

namespace Privobex.Web.Controls
{
    public sealed class PartialRenderDirective
    {
        public Control Target { get; set; }
        public string Data { get; set; }

        public string GetSelector()
        {
            if (this.Target == null)
                return null;

            return "#" + this.Target.ClientID;
        }

        public static implicit operator PartialRenderDirective(Control target)
        {
            return new Web.Controls.PartialRenderDirective { Target = target };
        }
    }
}
