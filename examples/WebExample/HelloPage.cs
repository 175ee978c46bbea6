/*
 * Builds the whole page in OnInit. It reads the optional Name from the query string, then adds a
 * greeting heading, a table of that argument, a link back to this page for Ann, a sign-up field
 * set and an icon, all wrapped in a literal HTML shell. The page is its own client resource host,
 * so scripts that controls include go into one ClientResourceManager, which renders them in the
 * head after the jQuery script tag.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Privobex.Icons;
using Privobex.Web.ClientResources;
using Privobex.Web.Controls;
using Privobex.Web.Controls.FormFields;
using Privobex.Web.Controls.SimpleHtml;
using Privobex.Web.HttpArgs;
using Privobex.Web.PageFree;

namespace WebExample
{
    /// <summary>
    /// A page built in code, served without an .aspx file: at /hello, at /hi (which redirects
    /// there permanently) and at /hello/ followed by digits.
    /// </summary>
    [CanonicalUrl("/hello")]
    [AlternateUrl("/hi", AlternateUrlAttribute.RedirectTypes.Permanent)]
    [RegexUrl("/hello/", @"\d+")]
    public sealed class HelloPage : Page, IClientResourceManagerHost
    {
        /// <summary>
        /// Collects the scripts passed to IncludeScript, checks each against
        /// TargetClientScriptVersion, and renders each once with its dependencies first.
        /// </summary>
        private readonly ClientResourceManager clientResources;

        public HelloPage()
        {
            this.clientResources = new ClientResourceManager(this);
        }

        [QueryStringArgument(IsOptional = true)]
        public string Name { get; set; }

        public ResourceVersion TargetClientScriptVersion
        {
            // Any resource not compatible with Version1 makes Include throw
            // InvalidOperationException.
            get { return ResourceVersion.Version1; }
        }

        public void IncludeScript(IClientResource script)
        {
            this.clientResources.Include(script);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Must run before Name is read, since this call is what fills Name from the query
            // string; with no name given, the page greets World.
            HttpArgumentProvider.InitializeArguments(this, this.Context);
            var name = this.Name ?? "World";

            var table = new StyledTable()
                .AddHeaderRow().AddHeaderCell("Argument").AddHeaderCell("Value")
                .AddRow().AddCell("name").AddCell(name);
            var link = new HyperLink
            {
                NavigateUrl = HttpArgumentProvider.BuildUrl<HelloPage>(new[] { new KeyValuePair<string, object>("Name", "Ann") }),
                Text = "Greet Ann"
            };

            var city = new TextBox { ID = "city" };
            city.SetDefaulterText("your city");
            var fields = new StyledFormFieldSet { Description = new FormFieldSetDescription { Heading = "Sign up", Text = "Tell us who you are." } };
            fields.FormFields.Add(Field("Name", new ValidatingTextBox { ID = "name", Required = true, DefaultText = "your name" }));
            fields.FormFields.Add(Field("Password", new PasswordTextBox { ID = "password" }));
            fields.FormFields.Add(Field("City", city));

            var form = new HtmlForm();
            form.Controls.Add(
                new H2("Hello, " + name + "!"),
                table,
                link,
                fields,
                new IconImage { Icon = new BlankIcon(), IconDimensions = new IconDimensions(16, 16), AlternateText = "icon" });

            this.Controls.Add(
                new LiteralControl("<!DOCTYPE html>\n<html><head><title>Privobex web example</title>\n<script type=\"text/javascript\" src=\"/node_modules/jquery/dist/jquery.min.js\"></script>\n"),
                new RenderDelegator(writer => this.clientResources.Render(writer)),
                new LiteralControl("\n</head><body>\n"),
                form,
                new LiteralControl("\n</body></html>\n"));
        }

        /// <summary>
        /// Wraps one control in a labelled styled field.
        /// </summary>
        private static StyledFormField Field(string label, Control control)
        {
            var field = new StyledFormField { LabelText = label };
            field.Controls.Add(control);
            return field;
        }
    }
}
