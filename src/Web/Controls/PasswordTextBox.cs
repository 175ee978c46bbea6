/*
 * A password-mode ValidatingTextBox rendered with a "Mask" checkbox and a hidden field. A client
 * script swaps the input between password and text type and writes "Y" or "N" into the hidden
 * field. On the next postback the server reads that value back to set the checkbox and the initial
 * mode.
 */
namespace Privobex.Web.Controls
{
	using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

	public sealed class PasswordTextBox : ValidatingTextBox
	{
		/// <summary>
		/// "Y" means masked and "N" means shown as text. The client script keeps this value in step
		/// with the checkbox.
		/// </summary>
		private HiddenField hdnMasked;

		public PasswordTextBox() : base()
		{
		}

        /// <summary>
        /// The getter always reports Password. The setter accepts only Password, as a no-op, and
        /// throws for any other mode.
        /// </summary>
        public override TextBoxMode TextMode
        {
            get
            {
                return TextBoxMode.Password;
            }
            set 
            {
                if(value != TextBoxMode.Password) throw new InvalidOperationException("Can only be set to password");
            }
        }

		protected override void CreateChildControls()
		{
			this.hdnMasked = new HiddenField();
			// The default of "Y" makes the first render masked. On a postback the HiddenField
			// loads the value posted from the client instead.
			this.hdnMasked.Value = "Y";
			this.Controls.Add(this.hdnMasked);
		}

		protected override void Render(HtmlTextWriter writer)
		{
            writer.WriteLine("<span class=\"password-textbox-container\">");
            writer.Indent++;

			// The base render writes the input, then its children (the hidden field among them),
			// then any defaulter script.
			base.Render (writer);

            writer.WriteLine("<span class=\"checkbox-container\">");
            writer.Indent++;
            writer.WriteLine();

            //Render the chk default
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
			writer.AddAttribute(HtmlTextWriterAttribute.Id, "chk_" + this.ClientID);
			// The checkbox starts checked only while the stored state is masked.
			if(this.hdnMasked.Value == "Y")
            	writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
            writer.WriteLine();

            //Render the lbl "Mask"
            writer.AddAttribute(HtmlTextWriterAttribute.For, "chk_" + this.ClientID);
			writer.RenderBeginTag(HtmlTextWriterTag.Label);
			writer.Write("Mask");
            writer.RenderEndTag();

            writer.Indent--;
            writer.WriteLine("</span>");
            writer.WriteLine();

            //Render a javascript function to toggle the masking
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text/javascript");
			writer.RenderBeginTag(HtmlTextWriterTag.Script);

            writer.WriteLine("$(function(){");
            writer.Indent++;
            
            writer.WriteLine("var fnSetPass = function(type){");
            writer.Indent++;
            writer.WriteLine("var $txt = $('#{0}');", ClientID);
            // The replacement input keeps the same id, so later toggles find it again with the
            // same selector.
            writer.WriteLine("var $new = $('<input type=\"'+type+'\" id=\"{0}\" />')", ClientID);

            writer.WriteLine("var nm, nms = ['accesskey','class','dir','ltr','lang','style','tabindex','title','accept','align','alt','checked','disabled','maxlength','name','readonly','size','src','value'];");
            // Only attributes that have a value on the old input are copied. The current value is
            // copied next, before the old element is replaced.
            writer.WriteLine("while (nm = nms.pop()) if ($txt.attr(nm)) $new.attr(nm, $txt.attr(nm));");
            writer.WriteLine("$new.val($txt.val());");

            writer.WriteLine("$txt.replaceWith( $new );");
            
            // Records the new state in the hidden field, so the server sees it on the next
            // postback.
            writer.WriteLine("$('#{0}').val(type=='password'?'Y':'N');", hdnMasked.ClientID);


            writer.Indent--;
            writer.WriteLine("};");

            writer.WriteLine("$('#chk_{0}')", ClientID);
            writer.Indent++;
            writer.WriteLine(".click(function(){ fnSetPass(this.checked?'password':'text');});");
            writer.Indent--;

            // When the last posted state was unmasked, the input is switched to text as soon as
            // the document is ready.
            if (this.hdnMasked.Value == "N")
                writer.WriteLine("fnSetPass('text');");

            writer.Indent--;
            writer.WriteLine("});");

            writer.RenderEndTag();

            writer.Indent--;
            writer.WriteLine("</span>");
		}
	}
}
