/*
 * Integer constants identifying licensed products, numbered from zero upward.
 */
namespace Privobex.Licensing
{
    public static class ProductCodes
    {
        public const int BuildMaster = 0;
        public const int ProGet = 1;
    }
}
