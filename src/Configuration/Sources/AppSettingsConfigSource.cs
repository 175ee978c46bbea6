using System.Collections.Generic;
using System.Configuration;

namespace Privobex.Configuration.Sources
{
	/// <summary>
	/// Provides support for reading and writing configuration setting data using the .NET appSettings configuration section.
	/// </summary>
	internal class AppSettingsConfigSource : IConfigSource
	{
		/// <summary>
		/// Values written by this program, by "scope.key". RefreshSection does not reload the
		/// section on every runtime (on Mono it does nothing), so reads look here first.
		/// </summary>
		private static readonly Dictionary<string, string> writtenValues = new Dictionary<string, string>();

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
			var name = string.Format( "{0}.{1}", scope, key );
			lock( writtenValues )
			{
				string value;
				if( writtenValues.TryGetValue( name, out value ) )
					return value;
			}

			return ConfigurationManager.AppSettings[name];
		}

        /// <summary>
        /// Writes the configuration value to the appSettings configuration section.
        /// </summary>
        /// <param name="scope">Scope to write the values to.</param>
        /// <param name="key">Name of value to write.</param>
        /// <param name="value">Value to write.</param>
		public void WriteConfigValue( string scope, string key, string value )
        {
			// AppSettings is a read-only collection at run time, so the value is saved under
			// "scope.key" in the running program's configuration file, and the section refreshed.
			var name = string.Format( "{0}.{1}", scope, key );
			var config = ConfigurationManager.OpenExeConfiguration( ConfigurationUserLevel.None );
			var settings = config.AppSettings.Settings;
			if( settings[name] == null )
				settings.Add( name, value );
			else
				settings[name].Value = value;

			config.Save( ConfigurationSaveMode.Modified );
			ConfigurationManager.RefreshSection( "appSettings" );
			lock( writtenValues )
				writtenValues[name] = value;
        }
	}
}
