/*
 * US state, territory and military-mail codes with upper-case names, kept in one ordered list. A
 * second list holds just the names in the same order, so an index found with GetIndexOf also
 * selects the matching entry in AllNames. GetIndexOf, GetCode and GetName each accept either a
 * code or a full name, compared exactly and case-sensitively. GetIndexOf returns -1 on no match,
 * and GetCode and GetName return null. For example, "TEXAS" and "TX" both give the code "TX",
 * while "Texas" gives null.
 */
namespace Misalio
{
    public static class StateCodes
    {
        public static readonly IReadOnlyList<KeyValuePair<string, string>> All = new[]
        {
            ("AL", "ALABAMA"),
            ("AK", "ALASKA"),
            ("AS", "AMERICAN SAMOA"),
            ("AZ", "ARIZONA"),
            ("AR", "ARKANSAS"),
            ("CA", "CALIFORNIA"),
            ("CO", "COLORADO"),
            ("CT", "CONNECTICUT"),
            ("DE", "DELAWARE"),
            ("DC", "DISTRICT OF COLUMBIA"),
            ("FM", "FEDERATED STATES OF MICRONESIA"),
            ("FL", "FLORIDA"),
            ("GA", "GEORGIA"),
            ("GU", "GUAM GU"),
            ("HI", "HAWAII"),
            ("ID", "IDAHO"),
            ("IL", "ILLINOIS"),
            ("IN", "INDIANA"),
            ("IA", "IOWA"),
            ("KS", "KANSAS"),
            ("KY", "KENTUCKY"),
            ("LA", "LOUISIANA"),
            ("ME", "MAINE"),
            ("MH", "MARSHALL ISLANDS"),
            ("MD", "MARYLAND"),
            ("MA", "MASSACHUSETTS"),
            ("MI", "MICHIGAN"),
            ("MN", "MINNESOTA"),
            ("MS", "MISSISSIPPI"),
            ("MO", "MISSOURI"),
            ("MT", "MONTANA"),
            ("NE", "NEBRASKA"),
            ("NV", "NEVADA"),
            ("NH", "NEW HAMPSHIRE"),
            ("NJ", "NEW JERSEY"),
            ("NM", "NEW MEXICO"),
            ("NY", "NEW YORK"),
            ("NC", "NORTH CAROLINA"),
            ("ND", "NORTH DAKOTA"),
            ("MP", "NORTHERN MARIANA ISLANDS"),
            ("OH", "OHIO"),
            ("OK", "OKLAHOMA"),
            ("OR", "OREGON"),
            ("PW", "PALAU"),
            ("PA", "PENNSYLVANIA"),
            ("PR", "PUERTO RICO"),
            ("RI", "RHODE ISLAND"),
            ("SC", "SOUTH CAROLINA"),
            ("SD", "SOUTH DAKOTA"),
            ("TN", "TENNESSEE"),
            ("TX", "TEXAS"),
            ("UT", "UTAH"),
            ("VT", "VERMONT"),
            ("VI", "VIRGIN ISLANDS"),
            ("VA", "VIRGINIA"),
            ("WA", "WASHINGTON"),
            ("WV", "WEST VIRGINIA"),
            ("WI", "WISCONSIN"),
            ("WY", "WYOMING" ),
            ("AE", "ARMED FORCES AFRICA, CANADA, EUROPE, MIDDLE EAST"),
            ("AA", "ARMED FORCES AMERICA (EXCEPT CANADA)"),
            ("AP", "ARMED FORCES PACIFIC")
        }.Select(it => new KeyValuePair<string, string>(it.Item1, it.Item2)).ToList();

        /// <summary>
        /// Parallel to All. The name at index i belongs to All[i].
        /// </summary>
        public static readonly IReadOnlyList<string> AllNames = All.Select(it => it.Value).ToList();

        /// <summary>
        /// Returns the first position whose code or name equals the input. "CA" and "CALIFORNIA"
        /// both give 5, and "California" gives -1.
        /// </summary>
        public static int GetIndexOf(string name)
        {
            for (var i = 0; i < All.Count; i++) 
            {
                if (All[i].Key == name || All[i].Value == name) 
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Normalizes a code or a name to the code: "NEW YORK" → "NY". Deconstruction splits each
        /// KeyValuePair into code and name.
        /// </summary>
        internal static string? GetCode(string state)
        {
            foreach (var (code, name) in All)
            {
                if (code == state || name == state)
                    return code;
            }

            return null;
        }

        /// <summary>
        /// The reverse of GetCode: "NY" → "NEW YORK", and a name is returned unchanged when it
        /// matches.
        /// </summary>
        internal static string? GetName(string state)
        {
            foreach (var (code, name) in All)
            {
                if (code == state || name == state)
                    return name;
            }

            return null;
        }
    }
}
