/*
 * Tests controls and web helpers by rendering them to strings, either directly through Render or
 * through HostPage when a control needs a page around it. It checks caching answers and served
 * icons through TestRequest. TestIcon is declared in the test assembly, so by Icon's naming its
 * image is looked up there as Privobex.Tests.TestIcon.16x16.png. The assertions check rendered
 * markup closely, including HTML encoding, the order of children and the script text.
 */
using System;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Privobex.Icons;
using Privobex.Web;
using Privobex.Web.Controls;
using Privobex.Web.Controls.FormFields;
using Privobex.Web.Controls.SimpleHtml;
using Privobex.Web.Server;
using Xunit;

namespace Privobex.Tests
{
    public sealed class TestIcon : Icon
    {
    }

    public class ControlTests
    {
        /// <summary>
        /// Writes the control and its children into a string.
        /// </summary>
        internal static string Render(Control control)
        {
            var text = new StringWriter();
            control.RenderControl(new HtmlTextWriter(text));
            return text.ToString();
        }

        [Fact]
        public void ElementRendersItsTagAndAttributes()
        {
            // The text is HTML-encoded, so a < b becomes a &lt; b.
            Assert.Equal("<p id=\"intro\">a &lt; b</p>", Render(new P("a < b") { ID = "intro" }));
            Assert.Contains("src=\"x.png\"", Render(new Img { Src = "x.png" }));
        }

        [Fact]
        public void ValidatingTextBoxMakesTheValidatorsItsPropertiesAskFor()
        {
            var box = new ValidatingTextBox { ID = "box", Required = true, Type = ValidationDataType.Integer, ValidationExpression = @"\d+" };

            // The validators appear once the box goes through a page, in the order required, type
            // check, then regular expression.
            new HostPage(box).Run();
            var validators = box.Controls.Cast<BaseValidator>().ToArray();

            Assert.IsType<RequiredFieldValidator>(validators[0]);
            var compare = Assert.IsType<CompareValidator>(validators[1]);
            Assert.Equal(ValidationCompareOperator.DataTypeCheck, compare.Operator);
            Assert.Equal(@"\d+", Assert.IsType<RegularExpressionValidator>(validators[2]).ValidationExpression);
            Assert.All(validators, v => Assert.Equal("box", v.ControlToValidate));
            Assert.All(validators, v => Assert.Equal("*", v.Text));
            Assert.All(validators, v => Assert.Equal(ValidatorDisplay.Dynamic, v.Display));
            // Once the validators exist, changing Required throws.
            Assert.Throws<System.InvalidOperationException>(() => box.Required = false);
        }

        [Fact]
        public void EnableCachingAnswersNotModifiedForAMatchingRequest()
        {
            // The modified time is 600 ms past the second. EnableCaching truncates it to whole
            // seconds, so an If-Modified-Since naming that same second counts as not modified,
            // while one naming the second before does not.
            var modified = new System.DateTime(2020, 1, 2, 3, 4, 5, 600, System.DateTimeKind.Utc);
            var fresh = new TestRequest("/icon.png");
            var byETag = new TestRequest("/icon.png", "", "If-None-Match", "\"v1\"");
            var byDate = new TestRequest("/icon.png", "", "If-Modified-Since", "Thu, 02 Jan 2020 03:04:05 GMT");
            var older = new TestRequest("/icon.png", "", "If-Modified-Since", "Thu, 02 Jan 2020 03:04:04 GMT");

            Assert.False(AssemblyGeneratedCacheableContent.EnableCaching(fresh.Context, modified, "\"v1\""));
            fresh.Finish();
            // Without a matching header, the response stays 200 and only gains the caching
            // headers.
            Assert.Equal(200, fresh.Status);
            Assert.Equal("public", fresh.ResponseHeaders["Cache-Control"]);
            Assert.Equal("\"v1\"", fresh.ResponseHeaders["ETag"]);
            Assert.Equal("Thu, 02 Jan 2020 03:04:05 GMT", fresh.ResponseHeaders["Last-Modified"]);
            // An equal ETag alone is enough for 304.
            Assert.True(AssemblyGeneratedCacheableContent.EnableCaching(byETag.Context, modified, "\"v1\""));
            byETag.Finish();
            Assert.Equal(304, byETag.Status);
            Assert.True(AssemblyGeneratedCacheableContent.EnableCaching(byDate.Context, modified, "\"v1\""));
            Assert.False(AssemblyGeneratedCacheableContent.EnableCaching(older.Context, modified, "\"v1\""));
        }

        [Fact]
        public void StyledTableRendersItsRowsAndCells()
        {
            var table = new StyledTable()
                .AddHeaderRow().AddHeaderCell("Name").AddHeaderCell(new LiteralControl("<i>Value</i>"))
                .AddRow().AddCell("a").AddCell("1");

            var html = Render(table);

            Assert.StartsWith("<table class=\"styled-table\">", html);
            Assert.Matches(@"<tr>\s*<th>Name</th><th><i>Value</i></th>\s*</tr><tr>\s*<td>a</td><td>1</td>\s*</tr>", html);
            // Adding a cell before any row throws, with the message No Rows.
            Assert.Equal("No Rows.", Assert.Throws<InvalidOperationException>(() => new StyledTable().AddCell("a")).Message);
        }

        [Fact]
        public void FormFieldSetsRenderTheirDescriptionAndFields()
        {
            var field = new StyledFormField { ID = "field", LabelText = "Name & title" };
            field.Controls.Add(new LiteralControl("<input />"));
            var styled = new StyledFormFieldSet { ID = "set", Description = new FormFieldSetDescription { Heading = "About <you>", Text = "Tell & show" } };
            styled.FormFields.Add(field);
            var twoColumn = new StyledTwoColumnFormFieldSet { ID = "two", Description = new FormFieldSetDescription { Heading = "Second", Html = "<b>bold</b>" } };
            var group = new FormFieldGroup();
            group.FormFieldSets.Add(styled);
            group.FormFieldSets.Add(twoColumn);

            var html = Render(group);

            Assert.StartsWith("<div class=\"form-field-group\"><fieldset id=\"set\" class=\"formFieldGroup\">", html);
            // Heading and Text are encoded, while Html is written as it stands.
            Assert.Contains("<legend>About &lt;you&gt;</legend>", html);
            Assert.Contains("<div class=\"heading\">Tell &amp; show</div>", html);
            Assert.Contains("<label>Name &amp; title</label>", html);
            Assert.Contains("<div class=\"contents\">" + Environment.NewLine + "<input /></div>", html);
            Assert.Contains("<table id=\"two\" class=\"twocol-form-field-set\"", html);
            Assert.Contains("<div class=\"heading\">Second</div>", html);
            Assert.Contains("<b>bold</b>", html);
            Assert.EndsWith("</table>" + Environment.NewLine + "</div>", html);
            // Replacing a set by index replaces what the group renders.
            group.FormFieldSets[0] = new StyledFormFieldSet { ID = "swapped" };
            html = Render(group);
            Assert.Contains("<fieldset id=\"swapped\"", html);
            Assert.DoesNotContain("id=\"set\"", html);
        }

        [Fact]
        public void ScriptBlocksAndDelegatorsWrapWhatTheyRender()
        {
            // JavascriptBlock puts the script on lines of its own, while the delegators write it
            // inline with a single-quoted type attribute.
            Assert.Equal("<script type=\"text/javascript\">" + Environment.NewLine + "go();" + Environment.NewLine + "</script>" + Environment.NewLine, Render(new JavascriptBlock("go();")));
            Assert.Contains("<style type=\"text/css\">", Render(new StyleBlock("p{}")));
            Assert.Equal("<script type='text/javascript'>go();</script>", Render(new RenderClientScriptDelegator(w => w.Write("go();"))));
            // The jQuery delegator wraps the code in a document-ready handler.
            Assert.Equal("<script type='text/javascript'>$(function(){go();});</script>", Render(new RenderJQueryDocReadyDelegator(w => w.Write("go();"))));
            // An invisible delegator writes nothing.
            Assert.Equal("", Render(new RenderJQueryDocReadyDelegator(w => w.Write("go();")) { Visible = false }));
        }

        [Fact]
        public void ImageTextHyperLinkPlacesItsImageBesideTheText()
        {
            var withText = Render(new ImageTextHyperLink { ImageUrl = "i.png", Text = "Go & see", ImageLocation = ImageTextHyperLink.ImageLocations.LeftWithText });
            // With no ImageLocation given, only the image is rendered; with no image, only the
            // encoded text is.
            var imageOnly = Render(new ImageTextHyperLink { ImageUrl = "i.png", Text = "Go" });

            Assert.Contains("><div><img src=\"i.png\" alt=\"\" style=\"vertical-align:middle;\" /><span style=\"vertical-align: middle; margin-left: 5px;\">Go &amp; see</span></div></a>", withText);
            Assert.Contains("><img src=\"i.png\" alt=\"\" style=\"vertical-align:middle;\" /></a>", imageOnly);
            Assert.Contains(">Go &amp; see</a>", Render(new ImageTextHyperLink { Text = "Go & see" }));
            // Inside a page at ~/page, the app-relative URLs become relative to it: ~/go gives go
            // and ~/img/i.png gives img/i.png.
            var appRelative = new HostPage(new ImageTextHyperLink { ImageUrl = "~/img/i.png", NavigateUrl = "~/go" }) { AppRelativeVirtualPath = "~/page" }.Run();
            Assert.Contains("href=\"go\"><img src=\"img/i.png\"", appRelative);
        }

        [Fact]
        public void HtmlEncodedLiteralEncodesAndBreaksLines()
        {
            // Both \r\n and \n become a single <br/> each, after encoding.
            Assert.Equal("a &lt;b&gt;<br/>c<br/>d", Render(new HtmlEncodedLiteral("a <b>\r\nc\nd")));
        }

        [Fact]
        public void ValidatingTextBoxFiltersKeysForNumbers()
        {
            // The expected script is encoded because it sits inside an attribute. Integer allows
            // key codes up to 31 and the digits 48 to 57; Double also allows 46, the period; a
            // plain box gets no key filter.
            Assert.Contains("return c &lt;= 31 || (c >= 48 &amp;&amp; c &lt;= 57);", Render(new ValidatingTextBox { ID = "n", Type = ValidationDataType.Integer }));
            Assert.Contains("return c &lt;= 31 || c == 46 || (c >= 48 &amp;&amp; c &lt;= 57);", Render(new ValidatingTextBox { ID = "d", Type = ValidationDataType.Double }));
            Assert.DoesNotContain("onkeypress", Render(new ValidatingTextBox { ID = "s" }));
        }

        [Fact]
        public void PasswordTextBoxRendersItsMaskBoxAndScriptButNotThePassword()
        {
            var box = new PasswordTextBox { ID = "pw", Text = "s3cret" };

            var html = new HostPage(box).Run();

            Assert.Contains("type=\"password\"", html);
            // The mask checkbox takes its id from the box's id with chk_ in front, and starts
            // checked.
            Assert.Contains("<input type=\"checkbox\" id=\"chk_pw\" checked=\"checked\" />", html);
            Assert.Contains("<label for=\"chk_pw\">Mask</label>", html);
            Assert.Contains("$('#chk_pw')", html);
            Assert.Contains("$new.val($txt.val());", html);
            // The password text is never written into the page.
            Assert.DoesNotContain("s3cret", html);
            Assert.Throws<InvalidOperationException>(() => box.TextMode = TextBoxMode.SingleLine);
        }

        [Fact]
        public void DefaulterIncludesThePluginOnceAndWritesTheCallAfterTheBox()
        {
            var city = new TextBox { ID = "city" };
            city.SetDefaulterText("your city");

            var html = new HostPage(city, new ValidatingTextBox { ID = "name", DefaultText = "your 'name'" }).Run();

            // Splitting on the plugin's name leaves one more piece than there are occurrences, so
            // exactly one extra piece means the plugin was included once for both boxes.
            Assert.Single(html.Split(new[] { "$.fn.inedojq_defaulter" }, StringSplitOptions.None).Skip(1));
            // The call is written after the box's own markup.
            Assert.True(html.IndexOf("$('#city').inedojq_defaulter('your city');") > html.IndexOf("id=\"city\""));
            Assert.Contains("$('#name').inedojq_defaulter('your \\u0027name\\u0027');", html);
        }

        [Fact]
        public void IconImageUrlServesTheEmbeddedImageWithCaching()
        {
            var image = new IconImage { Icon = new TestIcon(), IconDimensions = new IconDimensions(16, 16) };
            var url = image.ImageUrl;
            // The expected bytes come from the example's placeholder file, which the test icon's
            // embedded image must match.
            var expected = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../examples/WebExample/BlankIcon.16x16.png"));

            // The URL ends with the icon's assembly name and then its resource name.
            Assert.Equal("/0x44/Privobex/Privobex.Web.Controls.IconImage/ProcessImageRequest/Privobex.Tests/Privobex.Tests.TestIcon.16x16.png", url);
            Assert.Contains("src=\"" + url + "\"", Render(image));
            var first = new TestRequest(url);
            var iconAssembly = typeof(TestIcon).Assembly.Location;
            var built = File.GetLastWriteTimeUtc(iconAssembly);
            // A fixed write time on the icon's assembly makes Last-Modified predictable; the
            // finally block restores the file's real time.
            File.SetLastWriteTimeUtc(iconAssembly, new DateTime(2021, 2, 3, 4, 5, 6, DateTimeKind.Utc));
            try
            {
                first.Run(WebTests.GetHandler(url));
            }
            finally
            {
                File.SetLastWriteTimeUtc(iconAssembly, built);
            }
            Assert.Equal(expected, first.Bytes);
            Assert.Equal("image/png", first.ResponseHeaders["Content-Type"]);
            Assert.Equal("Wed, 03 Feb 2021 04:05:06 GMT", first.ResponseHeaders["Last-Modified"]);
            // Sending back the ETag from the first answer yields 304 with an empty body.
            var repeat = new TestRequest(url, "", "If-None-Match", first.ResponseHeaders["ETag"]);
            repeat.Run(WebTests.GetHandler(url));
            Assert.Equal(304, repeat.Status);
            Assert.Empty(repeat.Bytes);
        }

        [Fact]
        public void JavaScriptStringEncodeEscapesQuotesTagsAndControls()
        {
            Assert.Equal("a\\\"b\\u0027c\\u003cd\\u003e\\\\e\\r\\n\\t\\u0001f", HttpUtility4.JavaScriptStringEncode("a\"b'c<d>\\e\r\n\t\u0001f"));
            Assert.Equal("\"plain\"", HttpUtility4.JavaScriptStringEncode("plain", true));
            // Null yields an empty string.
            Assert.Equal("", HttpUtility4.JavaScriptStringEncode(null));
        }

        [Fact]
        public void WebServerPrefixParsesAndFormats()
        {
            var prefix = WebServerConfiguration.WebServerPrefix.Parse("http://Example:8080/");

            Assert.Equal("Example", prefix.HostName);
            Assert.Equal(8080, prefix.Port);
            Assert.Equal("http://Example:8080/", prefix.ToString());
            // With no port given, 80 is assumed and written out.
            Assert.Equal("http://host:80/", WebServerConfiguration.WebServerPrefix.Parse("http://host").ToString());
            // An https prefix throws FormatException.
            Assert.Throws<FormatException>(() => WebServerConfiguration.WebServerPrefix.Parse("https://host/"));
        }

        [Fact]
        public void FindYieldsDirectChildrenBeforeNestedOnes()
        {
            var inner = new Label { ID = "inner" };
            var outer = new Label { ID = "outer" };
            var panel = new Panel();
            panel.Controls.Add(new Panel { Controls = { inner } }, outer);

            // Find returns outer, a direct child, before inner, which sits inside a nested panel.
            Assert.Equal(new[] { outer, inner }, panel.Controls.Find<Label>());
            // Adding a collection's owner to itself throws.
            Assert.Throws<InvalidOperationException>(() => panel.Controls.Add(new Control[] { panel }));
        }
    }
}
