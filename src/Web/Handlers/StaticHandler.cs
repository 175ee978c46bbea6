using System;
using System.Globalization;
using System.IO;
using System.Web;

namespace Privobex.Web.Handlers
{
	public sealed class StaticHandler : Handler
	{
        private SearchDelegate _searchDelegate;

		/// <summary>
		/// Constructs a static file handler based on the request's path.
		/// </summary>
		public StaticHandler()
			: this(args => args.PathTranslated)
		{
		}
		/// <summary>
		/// Constructs a static file handler, where the file to map is generated
		/// by the specified search delegate.
		/// </summary>
		/// <param name="searchDelegate">Search delegate used to determine the file to map.</param>
		public StaticHandler(SearchDelegate searchDelegate)
		{
			if (searchDelegate == null)
				throw new ArgumentNullException("searchDelegate");

			_searchDelegate = searchDelegate;
		}

		public override IHttpHandler GetHttpHandler(GetHandlerParams args)
		{
            return new DelegatingHttpHandler(
                context =>
                {
                    // The path is resolved per request, so a search delegate can pick a different
                    // file each time.
                    string physicalPath = _searchDelegate(args);
                    if (!File.Exists(physicalPath))
                    {
                        //Overwrite the 404. If we don't, IIS returns a 404 with the appropriate
                        //file content. That may seem helpful, but in a clustered environment
                        //if one of the instances is not up to date (or messes up), we'd rather
                        //send back a 404 extended with a content-length=0.

                        throw new HttpException(404, "File does not exist");
                    }
                    
                    //Everything's in place to transmit the file.
                    HttpResponse response = context.Response;

                    // If-Modified-Since would be a cheaper check, but since IE
                    // is dumb it sends the browser cache load time, instead of
                    // what's returned by the server (which is rounded down to the
                    // nearest second). Anyways- we use this header instead because
                    // Microsoft decided to make it harder to get.
                        
                    // Example: if file was modified 3:45:23.99, IE reports a value
                    // of 3:45:23, and sends it back, seeing that the file is out of
                    // date... Trying to set this to 3:45:24 fails, as the server
                    // objects to anything but seconds in IIS. 

                    // Converting the times is fairly simple, and we use the FILETIME
                    // structure to do it because we're terrible at DateTime with time
                    // zone support.

                    // Express the time in terms of the nearest past second.
                    FileInfo fileInfo = new FileInfo(physicalPath);
                    DateTime lastWriteTime = fileInfo.LastWriteTime;
                    // Drops the sub-second part so Last-Modified and the ETag agree with
                    // whole-second header values. For example, 3:45:23.99 becomes 3:45:23.
                    DateTime dateModified = new DateTime(
                        lastWriteTime.Year,
                        lastWriteTime.Month,
                        lastWriteTime.Day,
                        lastWriteTime.Hour,
                        lastWriteTime.Minute,
                        lastWriteTime.Second,
                        0);

                    DateTime now = DateTime.Now;
                    // A write time in the future is clamped to the current whole second, so
                    // clients are never told the file changes later than now.
                    if (dateModified > now)
                        dateModified = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerSecond);

                    // Convert both times to FILETIME values...
                    long fileTime = dateModified.ToFileTime();
                    long currentTime = now.ToFileTime();

                    // Convert the file time to a hex string.
                    string lowFileTime = fileTime.ToString("X8", CultureInfo.InvariantCulture);

                    // Construct the etag based on how recently the file was modified.
                    // If it was modified less than three seconds ago, use the weak match.

                    string etag;
                    // 30,000,000 FILETIME units of 100 ns each make 3 seconds. A file written that
                    // recently may still be changing, so it gets a weak validator.
                    if (currentTime - fileTime <= 30000000L)
                        etag = "W/\"" + lowFileTime + "\"";
                    else
                        etag = "\"" + lowFileTime + "\"";

                    // Output headers

                    response.ContentType = MimeMapping.GetMimeMapping(physicalPath);

                    // Place the current file into the dependency cache
                    response.AddFileDependency(physicalPath);

                    // The response may be cached publicly for one day. The file dependency above
                    // ties the server-side cache entry to the file on disk.
                    response.Cache.SetExpires(DateTime.Now.AddDays(1));
                    response.Cache.SetLastModified(dateModified);
                    response.Cache.SetETag(etag);
                    response.Cache.SetCacheability(HttpCacheability.Public);

                    // Write file
                    context.Response.TransmitFile(physicalPath);
                },
                false,
                false
            );
		}
	}
}
