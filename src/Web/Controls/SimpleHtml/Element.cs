using System.Web.UI.HtmlControls;

namespace Privobex.Web.Controls.SimpleHtml
{
    /// <summary>
    /// Generates an HTML element with the tag name given by the inheriting class.
    /// </summary>
    public abstract class Element : HtmlGenericControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Element"/> class.
        /// </summary>
        /// <param name="tagName">Name of the HTML tag.</param>
        protected Element(string tagName)
            : base(tagName)
        {
        }
    }
}
