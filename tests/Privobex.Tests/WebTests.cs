/*
 * Exercises the web layer with TestRequest contexts and no server: DynamicHttpHandling's factory,
 * HandlerList and ConditionalHandler, PageFreeHandler's URL attributes, RedirectHandler,
 * StaticHandler, HttpArgumentProvider and DelegatingHttpHandler's license flag. GetHandler, Params
 * and Process build the context, the handler parameters and the finished request that the tests
 * check. Tests that change DynamicHttpHandling's static event or setting restore it in a finally
 * block so the other tests are not affected.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
    /// <summary>
    /// DynamicHttpHandling's handlers and settings are static, so its tests stay in this class.
    /// </summary>
    public class WebTests
    {
        /// <summary>
        /// BuildUrl takes "/args" from this attribute as the path of the URLs it builds.
        /// </summary>
        [CanonicalUrl("/args")]
        public sealed class ArgsPage : Page
        {
            /// <summary>
            /// Required: if "id" is missing from the query, InitializeArguments and BuildUrl throw
            /// HttpArgumentMissingException. Query names are the lower-cased property names.
            /// </summary>
            [QueryStringArgument]
            public int Id { get; set; }
            [QueryStringArgument(IsOptional = true)]
            public int? Size { get; set; }
            [QueryStringArgument(IsOptional = true)]
            public int[] Ids { get; set; }
            /// <summary>
            /// Read from "y" or "n"; another value such as "x" throws ArgumentException.
            /// </summary>
            [YNQueryStringArgument(IsOptional = true)]
            public bool Flag { get; set; }
            /// <summary>
            /// Has no argument attribute, so GetArguments leaves it out.
            /// </summary>
            public string NotAnArgument { get; set; }
        }

        /// <summary>
        /// "/pf/page" and "/pf/same" serve this page, "/pf/old" redirects permanently to
        /// "/pf/page", and "/pf/items/" followed by digits, as in "/pf/items/12", also serves it.
        /// </summary>
        [CanonicalUrl("/pf/page")]
        [AlternateUrl("/pf/same")]
        [AlternateUrl("/pf/old", AlternateUrlAttribute.RedirectTypes.Permanent)]
        [RegexUrl("/pf/items/", @"\d+")]
        public sealed class PageFreePage : Page
        {
        }

        /// <summary>
        /// Does nothing; gives tests a static method distinct from Hello.
        /// </summary>
        private static void Plain(HttpContext context)
        {
        }

        /// <summary>
        /// Writing the path lets a test see both that this method ran and which URL it ran for.
        /// </summary>
        private static void Hello(HttpContext context)
        {
            context.Response.Write("hello from " + context.Request.Path);
        }

        /// <summary>
        /// A new factory instance still sees the handlers and settings, because they are static.
        /// </summary>
        internal static IHttpHandler GetHandler(string url)
        {
            return ((IHttpHandlerFactory)new DynamicHttpHandling()).GetHandler(new TestRequest(url).Context, "GET", url, null);
        }

        /// <summary>
        /// Runs the handler on a request for "/" and returns the request so tests can read the
        /// status and headers it recorded.
        /// </summary>
        private static TestRequest Process(IHttpHandler handler)
        {
            var request = new TestRequest("/");
            request.Run(handler);
            return request;
        }

        private static GetHandlerParams Params(string url)
        {
            return new GetHandlerParams(new TestRequest(url).Context, "GET", url, null);
        }

        [Fact]
        public void DynamicHttpHandlingFindsAddedHandlersAndLetsBeforeGetHandlerChoose()
        {
            IHttpHandler ruled = new DelegatingHttpHandler(Plain, true), delegated = new DelegatingHttpHandler(Plain, true), chosen = new DelegatingHttpHandler(Plain, true);
            DynamicHttpHandling.AddHandler(args => args.Url == "/dyn/ruled", Handler.Wrap(ruled));
            DynamicHttpHandling.AddHandler(args => args.Url == "/dyn/delegated" ? delegated : null);
            EventHandler<GetHandlerEventArgs> before = (s, e) =>
            {
                // Setting e.Handler overrides the rule added for this URL.
                if (e.Params.Url == "/dyn/ruled")
                    e.Handler = Handler.Wrap(chosen);
            };
            DynamicHttpHandling.BeforeGetHandler += before;
            try
            {
                Assert.Same(chosen, GetHandler("/dyn/ruled"));
                Assert.Same(delegated, GetHandler("/dyn/delegated"));
                // No added handler claims this URL, so null comes back.
                Assert.Null(GetHandler("/dyn/none"));
            }
            finally
            {
                DynamicHttpHandling.BeforeGetHandler -= before;
            }
            // With the event removed, the rule added for "/dyn/ruled" answers again.
            Assert.Same(ruled, GetHandler("/dyn/ruled"));
        }

        [Fact]
        public void DefaultAspNetHandlersServeWhatNothingElseClaims()
        {
            // Static, so the finally block turns it back off for the other tests.
            DynamicHttpHandling.UseDefaultAspNetHandlers = true;
            try
            {
                // web.config is refused, .axd paths are not found, and other files are served as
                // static files.
                Assert.Equal("HttpForbiddenHandler", GetHandler("/web.config").GetType().Name);
                Assert.Equal("HttpNotFoundHandler", GetHandler("/x.axd").GetType().Name);
                Assert.Equal("StaticFileHandler", GetHandler("/readme.txt").GetType().Name);
            }
            finally
            {
                DynamicHttpHandling.UseDefaultAspNetHandlers = false;
            }
        }

        [Fact]
        public void HandlerListAsksEachHandlerInTurn()
        {
            IHttpHandler first = new DelegatingHttpHandler(Plain, true), second = new DelegatingHttpHandler(Plain, true);
            // Answers only for "/first"; for other URLs the list asks the next handler.
            var skipped = new ConditionalHandler(args => args.Url == "/first", Handler.Wrap(first));
            var list = new HandlerList(skipped, Handler.Wrap(second));

            Assert.Same(first, list.GetHttpHandler(Params("/first")));
            Assert.Same(second, list.GetHttpHandler(Params("/other")));
            // Adding a handler already in the list, removing one not in it, or wrapping the type
            // string all throw ArgumentException.
            Assert.Throws<ArgumentException>(() => list.AddHandler(skipped));
            list.RemoveHandler(skipped);
            Assert.Same(second, list.GetHttpHandler(Params("/first")));
            Assert.Throws<ArgumentException>(() => list.RemoveHandler(skipped));
            Assert.Throws<ArgumentException>(() => Handler.Wrap(typeof(string)));
        }

        [Fact]
        public void StaticDelegateUrlRunsTheDelegateAndNoOtherMethod()
        {
            var url = DynamicHttpHandling.GetProcessRequestDelegateUrl(Hello);

            // The URL names the method, so it contains "/Hello" after this fixed prefix.
            Assert.StartsWith("/0x44/", url);
            Assert.Equal("hello from " + url, new TestRequest(url).Run(GetHandler(url)));
            // Naming Plain, a static method of this class whose URL was never given out, yields
            // 404 instead of running it.
            var notGivenOut = url.Replace("/Hello", "/Plain");
            Assert.Equal(404, Assert.Throws<HttpException>(() => GetHandler(notGivenOut)).GetHttpCode());
            // Only static methods get URLs; an instance method is rejected.
            Assert.Throws<ArgumentException>(() => DynamicHttpHandling.GetProcessRequestDelegateUrl(this.Instance));
        }

        private void Instance(HttpContext context)
        {
        }

        [Fact]
        public void PageFreeHandlerServesCanonicalAlternateAndRegexUrls()
        {
            var handler = new PageFreeHandler(typeof(WebTests).Assembly);

            Assert.IsType<PageFreePage>(handler.GetHttpHandler(Params("/pf/page")));
            Assert.IsType<PageFreePage>(handler.GetHttpHandler(Params("/pf/same")));
            Assert.IsType<PageFreePage>(handler.GetHttpHandler(Params("/pf/items/12")));
            // The regex accepts only digits after "/pf/items/", so "x" matches nothing.
            Assert.Null(handler.GetHttpHandler(Params("/pf/items/x")));
            Assert.Null(handler.GetHttpHandler(Params("/pf/nothing")));
            // Process runs the redirect so its status and Location header can be checked.
            var redirect = Process(handler.GetHttpHandler(Params("/pf/old")));
            Assert.Equal(301, redirect.Status);
            Assert.Equal("/pf/page", redirect.ResponseHeaders["Location"]);
        }

        [Fact]
        public void RedirectHandlerAnswers301WhenPermanentElse302()
        {
            // With one argument the redirect is permanent, 301; passing false gives 302.
            var permanent = Process(new RedirectHandler("/to").GetHttpHandler(Params("/from")));
            var temporary = Process(new RedirectHandler("/to", false).GetHttpHandler(Params("/from")));

            Assert.Equal(301, permanent.Status);
            Assert.Equal("/to", permanent.ResponseHeaders["Location"]);
            Assert.Equal(302, temporary.Status);
            Assert.Equal("/to", temporary.ResponseHeaders["Location"]);
        }

        [Fact]
        public void StaticHandlerServesTheFileWithItsValidatorsOr404()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "static text");
            // A fixed write time lets the expected validators be computed.
            var modified = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            File.SetLastWriteTimeUtc(file, modified);
            try
            {
                var served = Process(new StaticHandler(args => file).GetHttpHandler(Params("/file.txt")));

                Assert.Equal("static text", served.Finish());
                // Last-Modified is the write time in RFC 1123 form; the ETag is that time as a UTC
                // file time in hex with at least eight digits, in quotes.
                Assert.Equal(modified.ToString("R"), served.ResponseHeaders["Last-Modified"]);
                Assert.Equal("\"" + modified.ToFileTimeUtc().ToString("X8") + "\"", served.ResponseHeaders["ETag"]);
                Assert.Equal("public", served.ResponseHeaders["Cache-Control"]);
            }
            finally
            {
                File.Delete(file);
            }
            // Once the file is gone, the same setup throws HttpException with 404.
            var missing = Assert.Throws<HttpException>(() => Process(new StaticHandler(args => file).GetHttpHandler(Params("/file.txt"))));
            Assert.Equal(404, missing.GetHttpCode());
        }

        [Fact]
        public void GetArgumentsListsPropertiesWithAnArgumentAttribute()
        {
            // Keys are property names; sorting makes the order GetArguments returns irrelevant.
            var names = HttpArgumentProvider.GetArguments(typeof(ArgsPage)).Select(a => a.Key).OrderBy(n => n);

            Assert.Equal(new[] { "Flag", "Id", "Ids", "Size" }, names);
        }

        [Fact]
        public void InitializeArgumentsSetsTypedPropertiesFromTheQueryString()
        {
            var page = new ArgsPage();
            // "1,2,3" is split on commas into an int array, and "y" sets Flag.
            HttpArgumentProvider.InitializeArguments(page, new TestRequest("/args", "id=5&size=7&ids=1,2,3&flag=y").Context);

            Assert.Equal(5, page.Id);
            Assert.Equal(7, page.Size);
            Assert.Equal(new[] { 1, 2, 3 }, page.Ids);
            Assert.True(page.Flag);
            // Size is given but Id is not; ParamName reports the query name "id".
            var missing = Assert.Throws<HttpArgumentMissingException>(() => HttpArgumentProvider.InitializeArguments(new ArgsPage(), new TestRequest("/args", "size=7").Context));
            Assert.Equal("id", missing.ParamName);
            Assert.Throws<ArgumentException>(() => HttpArgumentProvider.InitializeArguments(new ArgsPage(), new TestRequest("/args", "id=1&flag=x").Context));
        }

        [Fact]
        public void BuildUrlEncodesTheArgumentsOfThePage()
        {
            var url = HttpArgumentProvider.BuildUrl<ArgsPage>(new[]
            {
                new KeyValuePair<string, object>("Id", 5),
                new KeyValuePair<string, object>("Ids", new[] { 1, 2 }),
                new KeyValuePair<string, object>("Flag", false)
            });

            // Names are lower-cased, the comma in "1,2" is encoded as %2c, false becomes "n", and
            // Size is left out because no value was given.
            Assert.Equal("/args?id=5&ids=1%2c2&flag=n", url);
            // With no values the required Id is missing.
            Assert.Throws<HttpArgumentMissingException>(() => HttpArgumentProvider.BuildUrl<ArgsPage>());
        }

        [Fact]
        public void LicenseRequiredUnlessTheMethodSaysOtherwise()
        {
            // ProcessImageRequest needs no license, Plain needs one by default, and a third
            // argument of false turns the requirement off.
            Assert.False(new DelegatingHttpHandler(IconImage.ProcessImageRequest, false).LicenseRequired);
            Assert.True(new DelegatingHttpHandler(Plain, false).LicenseRequired);
            Assert.False(new DelegatingHttpHandler(Plain, false, false).LicenseRequired);
        }
    }
}
