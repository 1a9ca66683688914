/*
 * Wraps validated ISBN strings in value types that compare by their text. ISBN accepts whatever
 * StringExtensions.IsISBN approves and stores it upper-cased. ISBN13 also requires exactly 13
 * characters and converts implicitly to ISBN, so an answered ISBN-13 can be passed where a plain
 * ISBN is expected. Because the constructors are private, every instance comes from the parse
 * methods or that conversion, so its Value is always upper-cased.
 */
using System;

namespace Utils
{
    public class ISBN
    {
        public readonly string Value;

        private ISBN(string isbn)
        {
            Value = isbn;
        }

        /// <summary>
        /// Throws ArgumentException for rejected input; TryParse below is the form that does not
        /// throw.
        /// </summary>
        public static ISBN Parse(string s)
        {
            if (StringExtensions.IsISBN(s))
            {
                return new ISBN(s.ToUpperInvariant());
            }
            else
            {
                throw new ArgumentException($"string '{s}' is not a ISBN");
            }
        }

        public static bool TryParse(string s, out ISBN? result)
        {
            if (StringExtensions.IsISBN(s))
            {
                result = new ISBN(s.ToUpperInvariant());
                return true;
            }
            else
            {
                result = null;
                return false;
            }
        }

        public override string ToString()
        {
            return "ISBN" + "(" + Value + ")";
        }

        public override bool Equals(object? obj)
        {
            // The type must match exactly and the text must be equal by ordinal comparison, so an
            // ISBN never equals an ISBN13 even with the same digits.
            if (obj is ISBN o && this.GetType() == obj.GetType() && this.Value.Equals(o.Value))
                return true;
            else
                return false;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// object.Equals handles null on either side before calling Equals.
        /// </summary>
        public static bool operator ==(ISBN a, ISBN b)
        {
            return object.Equals(a, b);
        }
        public static bool operator !=(ISBN a, ISBN b)
        {
            return !object.Equals(a, b);
        }

        public static implicit operator ISBN(ISBN13 isbn13)
        {
            return new ISBN(isbn13.Value);
        }
    }

    public class ISBN13
    {
        public readonly string Value;

        private ISBN13(ISBN isbn)
        {
            // This length check comes after ISBN validation, so a 13-character value has also
            // passed IsISBN.
            if (isbn.Value.Length != 13)
                throw new ArgumentException($"string '{isbn}' is not a ISBN13");
            else
                Value = isbn.Value;
        }

        public static ISBN13 Parse(string s)
        {
            return new ISBN13(ISBN.Parse(s));
        }

        /// <summary>
        /// Returns false, rather than throwing, for input that fails either the ISBN validation or
        /// the length check.
        /// </summary>
        public static bool TryParse(string s, out ISBN13? result)
        {
            if (ISBN.TryParse(s, out ISBN? isbn) && isbn!.Value.Length == 13)
            {
                result = new ISBN13(isbn);
                return true;
            }
            else
            {
                result = null;
                return false;
            }
        }

        public override string ToString()
        {
            return this.GetType().Name + "(" + Value + ")";
        }

        public override bool Equals(object? obj)
        {
            if (obj is ISBN13 o && this.GetType() == obj.GetType() && this.Value.Equals(o.Value))
                return true;
            else
                return false;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public static bool operator ==(ISBN13 a, ISBN13 b)
        {
            return object.Equals(a, b);
        }
        public static bool operator !=(ISBN13 a, ISBN13 b)
        {
            return !object.Equals(a, b);
        }
    }
}
