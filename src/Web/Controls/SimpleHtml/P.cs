namespace Privobex.Web.Controls.SimpleHtml
{
    /// <summary>
    /// Generates an HTML 'p' element.
    /// </summary>
    public class P : Element
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="P"/> class.
        /// </summary>
        public P()
            : base("p")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="P"/> class.
        /// </summary>
        /// <param name="innerText">The inner text.</param>
        public P(string innerText)
            : base("p")
        {
            this.InnerText = innerText;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="P"/> class.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The args.</param>
        public P(string format, params object[] args)
            : base("p")
        {
            // string.Format throws on a null format or on a placeholder index beyond args; P("{0}
            // of {1}", 3, 5) yields the text "3 of 5".
            this.InnerText = string.Format(format, args);
        }
    }
}
