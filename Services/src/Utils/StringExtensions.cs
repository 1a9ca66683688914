/*
 * String helpers for validating ISBNs and email addresses, testing for emptiness, joining strings
 * and hex-encoding bytes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Utils
{
    public static class StringExtensions
    {
        /// <summary>
        /// ISBN-10 (nine digits and a check digit or X, weighted sum divisible by 11) or ISBN-13
        /// (thirteen digits, alternating 1 and 3 weights, sum divisible by 10); no dashes.
        /// </summary>
        public static bool IsISBN(this string? self)
        {
            if (self == null)
                return false;
            if (self.Length == 10)
            {
                var sum = 0;
                for (var i = 0; i < 10; i++)
                {
                    var c = self[i];
                    int digit;
                    if (c >= '0' && c <= '9')
                        digit = c - '0';
                    else if (i == 9 && (c == 'X' || c == 'x'))
                        digit = 10;
                    else
                        return false;
                    // Weights run from 10 down to 1. For example, 0306406152 gives
                    // 0*10+3*9+0*8+6*7+4*6+0*5+6*4+1*3+5*2+2*1 = 132 = 12*11, so it is valid.
                    sum += digit * (10 - i);
                }
                return sum % 11 == 0;
            }
            if (self.Length == 13)
            {
                var sum = 0;
                for (var i = 0; i < 13; i++)
                {
                    var c = self[i];
                    if (c < '0' || c > '9')
                        return false;
                    // Even positions weigh 1 and odd ones weigh 3. For example, 9780306406157 sums
                    // to 9+21+8+0+3+0+6+12+0+18+1+15+7 = 100, which is divisible by 10, so it is
                    // valid.
                    sum += (c - '0') * (i % 2 == 0 ? 1 : 3);
                }
                return sum % 10 == 0;
            }
            return false;
        }

        public static bool IsEmpty(this string? self) => string.IsNullOrEmpty(self);

        public static bool IsNotEmpty(this string? self) => !string.IsNullOrEmpty(self);

        public static bool IsEmail(this string? self)
            => self != null && Regex.IsMatch(self, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static string JoinStrings(this IEnumerable<string> self, string separator) => string.Join(separator, self);

        /// <summary>
        /// Lower-case hex of the first length bytes.
        /// </summary>
        public static string ToHexString(byte[] bytes, int length)
        {
            var sb = new StringBuilder(length * 2);
            // Take stops at the end of the array, so a length past it yields only the bytes
            // present; each byte becomes two characters.
            foreach (var b in bytes.Take(length))
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
