using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Privobex.Web.Controls;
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
    public sealed class HelloPage : Page
    {
        [QueryStringArgument(IsOptional = true)]
        public string Name { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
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

            this.Controls.Add(
                new LiteralControl("<!DOCTYPE html>\n<html><head><title>Privobex web example</title></head><body>\n"),
                new H2("Hello, " + name + "!"),
                table,
                link,
                new LiteralControl("\n</body></html>\n"));
        }
    }
}
