using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Privobex.Web;
using Privobex.Web.Controls;
using Privobex.Web.Controls.SimpleHtml;
using Xunit;

namespace Privobex.Tests
{
    public class ControlTests
    {
        internal static string Render(Control control)
        {
            var text = new StringWriter();
            control.RenderControl(new HtmlTextWriter(text));
            return text.ToString();
        }

        [Fact]
        public void ElementRendersItsTagAndAttributes()
        {
            Assert.Equal("<p id=\"intro\">a &lt; b</p>", Render(new P("a < b") { ID = "intro" }));
            Assert.Contains("src=\"x.png\"", Render(new Img { Src = "x.png" }));
        }

        [Fact]
        public void ValidatingTextBoxMakesTheValidatorsItsPropertiesAskFor()
        {
            var box = new ValidatingTextBox { ID = "box", Required = true, Type = ValidationDataType.Integer, ValidationExpression = @"\d+" };

            new HostPage(box).Run();
            var validators = box.Controls.Cast<BaseValidator>().ToArray();

            Assert.IsType<RequiredFieldValidator>(validators[0]);
            var compare = Assert.IsType<CompareValidator>(validators[1]);
            Assert.Equal(ValidationCompareOperator.DataTypeCheck, compare.Operator);
            Assert.Equal(@"\d+", Assert.IsType<RegularExpressionValidator>(validators[2]).ValidationExpression);
            Assert.All(validators, v => Assert.Equal("box", v.ControlToValidate));
            Assert.All(validators, v => Assert.Equal("*", v.Text));
            Assert.All(validators, v => Assert.Equal(ValidatorDisplay.Dynamic, v.Display));
            Assert.Throws<System.InvalidOperationException>(() => box.Required = false);
        }

        [Fact]
        public void EnableCachingAnswersNotModifiedForAMatchingRequest()
        {
            var modified = new System.DateTime(2020, 1, 2, 3, 4, 5, 600, System.DateTimeKind.Utc);
            var fresh = new TestRequest("/icon.png");
            var byETag = new TestRequest("/icon.png", "", "If-None-Match", "\"v1\"");
            var byDate = new TestRequest("/icon.png", "", "If-Modified-Since", "Thu, 02 Jan 2020 03:04:05 GMT");
            var older = new TestRequest("/icon.png", "", "If-Modified-Since", "Thu, 02 Jan 2020 03:04:04 GMT");

            Assert.False(AssemblyGeneratedCacheableContent.EnableCaching(fresh.Context, modified, "\"v1\""));
            fresh.Finish();
            Assert.Equal(200, fresh.Status);
            Assert.Equal("public", fresh.ResponseHeaders["Cache-Control"]);
            Assert.Equal("\"v1\"", fresh.ResponseHeaders["ETag"]);
            Assert.Equal("Thu, 02 Jan 2020 03:04:05 GMT", fresh.ResponseHeaders["Last-Modified"]);
            Assert.True(AssemblyGeneratedCacheableContent.EnableCaching(byETag.Context, modified, "\"v1\""));
            byETag.Finish();
            Assert.Equal(304, byETag.Status);
            Assert.True(AssemblyGeneratedCacheableContent.EnableCaching(byDate.Context, modified, "\"v1\""));
            Assert.False(AssemblyGeneratedCacheableContent.EnableCaching(older.Context, modified, "\"v1\""));
        }
    }
}
