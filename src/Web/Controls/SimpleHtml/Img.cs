namespace Privobex.Web.Controls.SimpleHtml
{
    /// <summary>
    /// Generates an HTML 'img' element.
    /// </summary>
    public class Img : Element
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Img"/> class.
        /// </summary>
        public Img()
            : base("img")
        {
            // Img.Alt MUST be present on html 'img' tags; setting it here to the empty string
            // such that the consumer must explicitly set it in the attribute collection.
            this.Alt = string.Empty;
        }

        /// <summary>
        /// Gets or sets the 'src' attribute.
        /// </summary>
        public string Src
        {
            // Both properties read and write the Attributes collection directly, so a value set
            // here and one set through Attributes under the same key are the same value.
            get { return this.Attributes["src"]; }
            set { this.Attributes["src"] = value; }
        }

        /// <summary>
        /// Gets or sets the 'alt' attribute.
        /// </summary>
        public string Alt
        {
            get { return this.Attributes["alt"]; }
            set { this.Attributes["alt"] = value; }
        }
    }
}
