/*
 * Table from short country codes to display names. "USA" is used as both its key and its value,
 * and the other keys are two letters.
 */
namespace Misalio
{
    public static class CountryCodes
    {
        public static readonly IReadOnlyDictionary<string, string> All = new Dictionary<string, string> 
        {
            { "USA", "USA" },
            { "CA", "Canada" },
            { "AU", "Australia" },
            { "DE", "Germany" },
            { "UK", "United Kingdom" },
            { "MX", "Mexico" },
            { "FR", "France" },
        };
    }
}
