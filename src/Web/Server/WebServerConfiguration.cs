using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Privobex.Web.Server
{
    [Serializable]
    public sealed class WebServerConfiguration
    {
        /// <summary>
        /// Starts with an empty prefix list and default pages enabled; the paths and the selector
        /// stay null until they are set.
        /// </summary>
        public WebServerConfiguration()
        {
            this.Prefixes = new WebServerPrefixCollection();
            this.UseDefaultPages = true;
        }

        public string VirtualPath { get; set; }
        public string PhysicalPath { get; set; }
        public bool UseDefaultPages { get; set; }
        /// <summary>
        /// Only the constructor assigns the list, so callers change its contents rather than
        /// replace it.
        /// </summary>
        public WebServerPrefixCollection Prefixes { get; private set; }
        public System.Net.AuthenticationSchemeSelector AuthenticationSchemeSelectorDelegate { get; set; }

        internal WebServerConfiguration Clone()
        {
            var settings = new WebServerConfiguration
            {
                VirtualPath = this.VirtualPath,
                PhysicalPath = this.PhysicalPath,
                UseDefaultPages = this.UseDefaultPages
            };

            // The new list holds the same prefix objects; outside code cannot change them, because
            // their setters are private.
            foreach (var prefix in this.Prefixes)
                settings.Prefixes.Add(prefix);

            return settings;
        }

        [Serializable]
        public sealed class WebServerPrefix
        {
            private static readonly Regex parser = new Regex(@"^http://(?<host>[^:]+)(:(?<port>\d+))?/?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

            /// <summary>
            /// Defaults to localhost on port 80.
            /// </summary>
            public WebServerPrefix()
            {
                this.HostName = "localhost";
                this.Port = 80;
            }
            public WebServerPrefix(string hostName)
            {
                this.HostName = hostName;
                this.Port = 80;
            }
            public WebServerPrefix(string hostName, int port)
            {
                this.HostName = hostName;
                this.Port = port;
            }

            public string HostName { get; private set; }
            public int Port { get; private set; }

            /// <summary>
            /// Throws FormatException for any input the pattern rejects, such as https or a path
            /// after the host. A digit string too large for int makes int.Parse throw
            /// OverflowException.
            /// </summary>
            public static WebServerPrefix Parse(string s)
            {
                if (s == null)
                    throw new ArgumentNullException("s");

                var match = parser.Match(s);
                if (match == null || !match.Success || !match.Groups["host"].Success)
                    throw new FormatException();

                // With no port group, the one-argument constructor supplies port 80.
                if (!match.Groups["port"].Success)
                    return new WebServerPrefix(match.Groups["host"].Value);
                else
                    return new WebServerPrefix(match.Groups["host"].Value, int.Parse(match.Groups["port"].Value));
            }

            public override string ToString()
            {
                return string.Format("http://{0}:{1}/", this.HostName, this.Port);
            }
            /// <summary>
            /// The hash uses only the port, which agrees with Equals because equal prefixes share a
            /// port. Prefixes that differ only by host get the same hash.
            /// </summary>
            public override int GetHashCode()
            {
                return this.Port;
            }
            /// <summary>
            /// Host names are compared with case-sensitive ordinal equality, while Parse matches
            /// the scheme without regard to case.
            /// </summary>
            public override bool Equals(object obj)
            {
                var field = obj as WebServerPrefix;
                return field != null && this.HostName == field.HostName && this.Port == field.Port;
            }
        }
        [Serializable]
        public sealed class WebServerPrefixCollection : List<WebServerPrefix>
        {
            /// <summary>
            /// The constructor is internal, so outside code gets a collection only through
            /// Prefixes.
            /// </summary>
            internal WebServerPrefixCollection()
            {
            }

            /// <summary>
            /// Builds a prefix on port 80, appends it and returns it so the caller can keep using
            /// it.
            /// </summary>
            public WebServerPrefix Add(string hostName)
            {
                var field = new WebServerPrefix(hostName);
                base.Add(field);
                return field;
            }
            public WebServerPrefix Add(string hostName, int port)
            {
                var field = new WebServerPrefix(hostName, port);
                base.Add(field);
                return field;
            }
        }
    }
}
