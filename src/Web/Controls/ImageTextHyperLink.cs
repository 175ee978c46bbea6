/*
 * A hyperlink that renders an optional image before or instead of its text, and can make a click
 * navigate the parent window. The click script is set at PreRender through the onclick attribute.
 * RenderContents chooses the markup from ImageUrl and ImageLocation.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Privobex.Web.Controls
{
    public class ImageTextHyperLink : HyperLink
    {
        public enum ImageLocations
        {
            NoText = 0,
            LeftWithText = 1
        }

        public virtual string AlternateText { get; set; }
        public virtual ImageLocations ImageLocation { get; set; }

        /// <summary>
        /// Stored directly in Attributes["onclick"], so it renders as the anchor's onclick
        /// attribute.
        /// </summary>
        public virtual string OnClientClick
        {
            get 
            { 
                return this.Attributes["onclick"]; 
            }
            set
            {
                this.Attributes["onclick"] = value;
            }
        }
        public virtual bool RedirectParentPage { get; set; }

        public ImageTextHyperLink()
        {
            // At PreRender, RedirectParentPage overwrites any OnClientClick set earlier. The
            // script sends the parent window to this link's own href.
            this.PreRender += delegate(object s, EventArgs e)
            {
                if (this.RedirectParentPage)
                {
                    this.OnClientClick = "if (parent) parent.location = this.href;";
                }
            };
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // With an image, the ImageUrl is resolved relative to this control and encoded, and
            // AlternateText is encoded. Without an image, only the encoded text is written.
            if (!string.IsNullOrEmpty(this.ImageUrl))
            {
                if (this.ImageLocation == ImageLocations.LeftWithText)
                    writer.Write("<div>");

                writer.Write("<img src=\"{0}\" alt=\"{1}\" style=\"vertical-align:middle;\" />", System.Web.HttpUtility.HtmlEncode(this.ResolveClientUrl(this.ImageUrl)), System.Web.HttpUtility.HtmlEncode(this.AlternateText));

                // NoText returns straight after the img tag. No div was opened on this path, so
                // there is nothing to close.
                if (ImageLocation == ImageLocations.NoText)
                    return;

                writer.Write("<span style=\"vertical-align: middle; margin-left: 5px;\">" + System.Web.HttpUtility.HtmlEncode(this.Text) + "</span>");
                writer.Write("</div>");
            }
            else if (!string.IsNullOrEmpty(this.Text))
                writer.WriteEncodedText(this.Text);
        }
    }
}
