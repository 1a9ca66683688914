/*
 * Pairs an alignment kind with an integer weight. A bare kind converts implicitly with weight 1, a
 * (kind, weight) tuple converts directly, and multiplying by an int scales the weight.
 */
namespace Widgets.Core
{
    public struct Alignment
    {
        public static readonly Alignment Default = AlignmentType.Default;
        public static readonly Alignment Start = AlignmentType.Start;
        public static readonly Alignment Center = AlignmentType.Center;
        public static readonly Alignment End = AlignmentType.End;
        /// <summary>
        /// Stretch and Maximize hold the same value: the Maximize kind with weight 1.
        /// </summary>
        public static readonly Alignment Stretch = AlignmentType.Maximize;
        public static readonly Alignment Maximize = AlignmentType.Maximize;
        public static readonly Alignment Fixed = AlignmentType.Fixed;

        public readonly AlignmentType Type;
        public readonly int Weight;

        public Alignment(AlignmentType type, int weight)
        {
            Type = type;
            Weight = weight;
        }

        public static implicit operator Alignment((AlignmentType, int) tuple)
        {
            return new Alignment(tuple.Item1, tuple.Item2);
        }

        public static implicit operator Alignment(AlignmentType type)
        {
            return new Alignment(type, 1);
        }

        /// <summary>
        /// Only the weight is scaled and the kind is kept; e.g. Maximize * 3 gives kind Maximize
        /// with weight 3.
        /// </summary>
        public static Alignment operator *(Alignment req, int scale)
        {
            return new Alignment(req.Type, req.Weight * scale);
        }
    }
}
