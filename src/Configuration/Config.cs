using Privobex.Configuration.Sources;

namespace Privobex.Configuration
{
    /// <summary>
    /// Represents a hierarchy of configuration values, indentified by a specific scope, stored
    /// at various fallback levels.
    /// </summary>
    public abstract class Config
    {
        /// <summary>
        /// Gets the identifier for the collection of configuration values represented by this instance.
        /// </summary>
        public string Scope { get; private set; }

        /// <summary>
        /// Initializes a new instance of this class identified by the specified scope.
        /// </summary>
        /// <param name="scope">Value that identifies the collection of configuration values represented by this instance.</param>
        public Config( string scope )
        {
            // The scope is stored as given; null or empty is not rejected and becomes the key
            // prefix in the source.
            this.Scope = scope;
        }

        /// <summary>
        /// Returns the IConfigSource that should be used to read and write configuration values.
        /// </summary>
        /// <remarks>
        /// This is marked "protected virtual" to facilitate obtaining the value by some means other than
        /// by instantiating a configuration source directly; such as constructor dependency injection.
        /// </remarks>
        /// <returns>Value for .NET appSettings</returns>
        protected virtual IConfigSource GetConfigSource()
        {
            // A new source is created on every read and write, so an override that returns a
            // shared instance changes nothing here.
            return new AppSettingsConfigSource();
        }

        /// <summary>
        /// Reads the configuration value associated with the specified key from the source.
        /// </summary>
        /// <param name="key">Name of configuration value to read.</param>
        protected string ReadValue( string key )
        {
            // The source is resolved again on each call, so an override of GetConfigSource takes
            // effect for every read.
            return this.GetConfigSource().ReadConfigValue( this.Scope, key );
        }

        /// <summary>
        /// Writes the configuration value associated with the specified key.
        /// </summary>
        /// <param name="key">Name of configuration value to write.</param>
        /// <param name="value">Value to write to store.</param>
        protected void WriteValue( string key, string value )
        {
            // Writes go to the same scope as reads, so a value written under one scope is never
            // seen by a config with another scope.
            this.GetConfigSource().WriteConfigValue( this.Scope, key, value );
        }
    }
}
