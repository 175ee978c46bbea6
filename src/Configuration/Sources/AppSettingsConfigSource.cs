using System.Configuration;

namespace Privobex.Configuration.Sources
{
	/// <summary>
	/// Provides support for reading and writing configuration setting data using the .NET appSettings configuration section.
	/// </summary>
	internal class AppSettingsConfigSource : IConfigSource
	{
        /// <summary>
        /// Reads the configuration value with the specified name from the appSettings configuration section.
        /// </summary>
        /// <param name="scope">Scope to read the values from.</param>
        /// <param name="key">Value to read from the appSettings configuration section.</param>
        /// <returns>Retrieved configuration value, or null if the value does not exist.</returns>
        public string ReadConfigValue( string scope, string key )
        {
			// The stored key is "scope.key"; for scope "Mail" and key "Host" the setting read is
			// "Mail.Host".
			return ConfigurationManager.AppSettings[string.Format( "{0}.{1}", scope, key )];
		}

        /// <summary>
        /// Writes the configuration value to the appSettings configuration section.
        /// </summary>
        /// <param name="scope">Scope to write the values to.</param>
        /// <param name="key">Name of value to write.</param>
        /// <param name="value">Value to write.</param>
		public void WriteConfigValue( string scope, string key, string value )
        {
			// AppSettings is a read-only collection at run time, so this assignment throws rather
			// than saving to the settings file.
			ConfigurationManager.AppSettings[string.Format( "{0}.{1}", scope, key )] = value;
        }
	}
}
