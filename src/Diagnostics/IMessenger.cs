/*
 * Sends messages, given as a format string plus arguments, at one of four ranked severity levels.
 */
namespace Privobex.Diagnostics
{
    public interface IMessenger
    {
        void Message(MessageLevels messageLevel, string messageOrFormat, object[] args);
    }

    public enum MessageLevels
    {
        Debug = 0,
        Information = 10,
        Warning = 20,
        Error = 30
    }
}
