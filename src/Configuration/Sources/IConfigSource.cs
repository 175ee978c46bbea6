/*
 * Contract for reading and writing string configuration values, each addressed by a scope and a
 * key.
 */
namespace Privobex.Configuration.Sources
{
    public interface IConfigSource
    {
        string ReadConfigValue(string scope, string key);
        void WriteConfigValue(string scope, string key, string value);
    }
}
