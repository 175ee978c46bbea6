using System.Linq;
using System.Web;
using System.Web.UI;
using Privobex.Web.Controls;
using Privobex.Web.Handlers;
using Privobex.Web.HttpArgs;
using Privobex.Web.PageFree;
using Xunit;

namespace Privobex.Tests
{
    public class WebTests
    {
        [CanonicalUrl("/args")]
        public sealed class ArgsPage : Page
        {
            [QueryStringArgument]
            public int Id { get; set; }
            [QueryStringArgument(IsOptional = true)]
            public int? Size { get; set; }
            [QueryStringArgument(IsOptional = true)]
            public int[] Ids { get; set; }
            [YNQueryStringArgument(IsOptional = true)]
            public bool Flag { get; set; }
            public string NotAnArgument { get; set; }
        }

        private static void Plain(HttpContext context)
        {
        }

        [Fact]
        public void GetArgumentsListsPropertiesWithAnArgumentAttribute()
        {
            var names = HttpArgumentProvider.GetArguments(typeof(ArgsPage)).Select(a => a.Key).OrderBy(n => n);

            Assert.Equal(new[] { "Flag", "Id", "Ids", "Size" }, names);
        }

        [Fact]
        public void LicenseRequiredUnlessTheMethodSaysOtherwise()
        {
            Assert.False(new DelegatingHttpHandler(IconImage.ProcessImageRequest, false).LicenseRequired);
            Assert.True(new DelegatingHttpHandler(Plain, false).LicenseRequired);
            Assert.False(new DelegatingHttpHandler(Plain, false, false).LicenseRequired);
        }
    }
}
