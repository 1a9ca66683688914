/*
 * Lookup table from two-letter Canadian province and territory codes to upper-case display names.
 */
namespace Misalio
{
    public static class CanadaStateCodes
    {
        /// <summary>
        /// Lookup is by code key. The dictionary indexer throws KeyNotFoundException for an unknown
        /// code, while TryGetValue returns false.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> All = new Dictionary<string, string>()
        {
            { "AB", "ALBERTA" },
            { "BC", "BRITISH COLUMBIA" },
            { "MB", "MANITOBA" },
            { "NB", "NEW BRUNSWICK" },
            { "NL", "NEWFOUNDLAND and LABRADOR " },
            { "NT", "NORTHWEST TERRITORIES" },
            { "NS", "NOVA SCOTIA" },
            { "NU", "NUNAVUT" },
            { "ON", "ONTARIO" },
            { "PE", "PRINCE EDWARD ISLAND" },
            { "QC", "QUEBEC" },
            { "SK", "SASKATCHEWAN" },
            { "YT", "YUKON"}
        };
    }
}
