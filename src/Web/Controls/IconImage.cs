namespace Privobex.Web.Controls
{
    using System;
    using System.Reflection;
    using System.Web;
    using System.Web.UI;
    using Privobex.Icons;
    using Privobex.Web.Handlers;

    /// <summary>
    /// Renders a standard, system icon that is defined by a strongly-typed structure.
    /// </summary>
    public class IconImage : System.Web.UI.WebControls.Image
    {
        /// <summary>
        /// Gets or sets the <see cref="Icon"/> to use as the source of this image.
        /// </summary>
        public Icon Icon { get; set; }
        /// <summary>
        /// Gets or sets the <see cref="IconDimensions"/> used to determine the size of this icon.
        /// </summary>
        public IconDimensions IconDimensions { get; set; }

        /// <summary>
        /// Gets the URL that is required for returning the specified icon.  This method is used, in
        /// conjuction with ProcessImageRequest, to serve the image icon.
        /// </summary>
        /// <param name="icon">The icon for this URL.</param>
        /// <param name="dimensions">The dimension extension for this URL.</param>
        /// <returns>The URL that can be linked to the specified icon.</returns>
        public static string GetIconImageUrl(Icon icon, IconDimensions dimensions)
        {
            // Both arguments are required, so ImageUrl throws until Icon and IconDimensions are
            // set.
            if (icon == null)
                throw new ArgumentNullException("icon");
            if (dimensions == null)
                throw new ArgumentNullException("dimensions");

            // The handler URL loses any trailing slash, then gains "/{assembly}/{resource}" with
            // spaces as %20: resource "a b.png" in assembly Foo ends in "/Foo/a%20b.png".
            return DynamicHttpHandling.GetProcessRequestDelegateUrl(ProcessImageRequest).TrimEnd(new char[] { '/' })
                + "/"
                + icon.GetType().Assembly.GetName().Name
                + "/"
                + icon.GetResourceName(dimensions).Replace(" ", "%20");
        }

        [Licensing.LicenseNotRequired]
        public static void ProcessImageRequest(HttpContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            // Everything after "/ProcessImageRequest/" is the icon path, so the handler URL must
            // contain that segment.
            path = path.Substring(path.IndexOf("/ProcessImageRequest/") + "/ProcessImageRequest/".Length).Trim('/');
            // Splits into at most two parts, so the resource may contain slashes: "Foo/x/y.png"
            // gives "Foo" and "x/y.png".
            string[] parsed = path.Split(new char[] {'/'}, 2);

            if (parsed.Length != 2)
                throw new InvalidOperationException("Invalid Resource URL");

            var asem = Assembly.Load(HttpUtility.UrlDecode(parsed[0]));
            // Only the Icon assembly, or one defining an Icon subtype, is served.
            if (!DefinesIcons(asem))
                throw new InvalidOperationException("Invalid Resource URL");

            var resource = HttpUtility.UrlDecode(parsed[1]);

            var cacheKey = String.Format(ETagFormat, asem.GetName().Version, resource);
            
            // Set before the cache check, so the type is present either way.
            context.Response.ContentType = MimeMapping.GetMimeMapping(resource);

            // When this returns true the request ends without a body.
            if (AssemblyGeneratedCacheableContent.EnableCaching(context, System.IO.File.GetLastWriteTime(asem.Location), cacheKey))
                return;

            using (var stream = Icon.GetIconStream(asem, resource))
            {
                // A missing resource yields an empty body.
                if (stream == null)
                    return;

                // Copies in 4096-byte chunks until Read returns 0.
                byte[] buffer = new byte[4096];
                int read = stream.Read(buffer, 0, buffer.Length);

                while(read > 0)
                {
                    context.Response.OutputStream.Write(buffer, 0, read);
                    read = stream.Read(buffer, 0, buffer.Length);
                }
            }
        }

        private static bool DefinesIcons(Assembly assembly)
        {
            if (assembly == typeof(Icon).Assembly)
                return true;

            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Uses the types that did load. Types that failed to load are null and are skipped
                // below.
                types = ex.Types;
            }

            foreach (var t in types)
            {
                if (t != null && typeof(Icon).IsAssignableFrom(t))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// ImageUrl is overriden to always return the return value of GetIconImageUrl.
        /// </summary>
        public override string ImageUrl
        {
            // Always derived from Icon and IconDimensions; setting it throws.
            get { return IconImage.GetIconImageUrl(this.Icon, this.IconDimensions); }
            set { throw new InvalidOperationException("ImageUrl cannot be set directly."); }
        }

        private static readonly string ETagFormat = "\"{0}{1}\"";
    }
}
