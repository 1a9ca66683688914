using System;

namespace Misalio.Core.Models
{
    /// <summary>
    /// The conditions a book is bought in; the server prices each one.
    /// </summary>
    public enum ConditionTypes
    {
        Acceptable,
        Good,
        New
    }

    public static class ConditionTypesExt
    {
        /// <summary>
        /// The label shown to the user; TryParse reads it back.
        /// </summary>
        public static string ToHumanString(this ConditionTypes self) => self.ToString();

        public static bool TryParse(string text, out ConditionTypes condition)
            => Enum.TryParse(text, true, out condition) && Enum.IsDefined(condition);
    }
}
