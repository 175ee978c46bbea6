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
            var fresh = TestHttp.Context("/icon.png");
            var byETag = TestHttp.Context("/icon.png", "", "If-None-Match", "\"v1\"");
            var byDate = TestHttp.Context("/icon.png", "", "If-Modified-Since", "Thu, 02 Jan 2020 03:04:05 GMT");
            var older = TestHttp.Context("/icon.png", "", "If-Modified-Since", "Thu, 02 Jan 2020 03:04:04 GMT");

            Assert.False(AssemblyGeneratedCacheableContent.EnableCaching(fresh, modified, "\"v1\""));
            Assert.Equal(200, fresh.Response.StatusCode);
            Assert.True(AssemblyGeneratedCacheableContent.EnableCaching(byETag, modified, "\"v1\""));
            Assert.Equal(304, byETag.Response.StatusCode);
            Assert.True(AssemblyGeneratedCacheableContent.EnableCaching(byDate, modified, "\"v1\""));
            Assert.False(AssemblyGeneratedCacheableContent.EnableCaching(older, modified, "\"v1\""));
        }
    }
}
