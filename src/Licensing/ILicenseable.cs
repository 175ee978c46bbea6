/*
 * Lets a type report whether a license is required to use it.
 */
namespace Privobex.Licensing
{
    public interface ILicenseable
    {
        bool LicenseRequired { get; }
    }
}
