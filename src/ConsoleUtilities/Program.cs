/*
 * Declares a parameterless console action delegate that returns an integer.
 */
namespace Privobex.ConsoleUtilities
{
    public delegate int ConsoleActionDelegate();
}
