/*
 * Immutable edge sizes for left, top, right and bottom, with per-axis sums and value equality.
 * Implicit conversions accept one uniform float, a (horizontal, vertical) pair, or all four edges.
 */
using System;

namespace Widgets.Core
{
    public class Thickness : IEquatable<Thickness>
    {
        public static readonly Thickness Zero = new Thickness();

        public readonly float Left;
        public readonly float Top;
        public readonly float Right;
        public readonly float Bottom;

        public float Horizontal => Left + Right;

        public float Vertical => Top + Bottom;

        public Thickness()
        {
        }

        public Thickness(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public override string ToString()
        {
            return $"{GetType().Name}({Left}, {Top}, {Right}, {Bottom})";
        }

        public static implicit operator Thickness(float uniform)
        {
            return new Thickness(uniform, uniform, uniform, uniform);
        }

        /// <summary>
        /// A pair sets left and right from the first item and top and bottom from the second; e.g.
        /// (4, 2) gives Thickness(4, 2, 4, 2), whose Horizontal is 8 and Vertical is 4.
        /// </summary>
        public static implicit operator Thickness((float, float) t)
        {
            return new Thickness(t.Item1, t.Item2, t.Item1, t.Item2);
        }

        public static implicit operator Thickness((float, float, float, float) t)
        {
            return new Thickness(t.Item1, t.Item2, t.Item3, t.Item4);
        }

        public bool Equals(Thickness other)
        {
            // The floats are compared exactly, and GetHashCode combines the same four fields, so
            // equal instances hash alike.
            return other is not null && Left == other.Left && Right == other.Right && Top == other.Top && Bottom == other.Bottom;
        }

        public override bool Equals(object obj) => obj is Thickness other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
    }
}
