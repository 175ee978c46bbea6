namespace Privobex.Web.Controls.SimpleHtml
{
    /// <summary>
    /// Generates an HTML 'h2' element.
    /// </summary>
    public class H2 : Element
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="H2"/> class.
        /// </summary>
        /// <param name="innerText">The InnerText of the new element.</param>
        public H2(string innerText)
            : base("h2")
        {
            // The tag name is fixed by the base constructor; only the text varies per instance.
            this.InnerText = innerText;
        }
    }
}
