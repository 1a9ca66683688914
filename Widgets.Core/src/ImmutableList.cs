/*
 * Provides a read-only list wrapper over a private implementation object, with implicit
 * conversions that build lists from arrays, single items and tuples. The constructors copy their
 * source, so later changes to the source are not seen. Add swaps in a new, longer copy instead of
 * changing the old one: an enumeration already in progress keeps its items, but each call costs a
 * full copy. Builder collects items in a mutable list and hands that list over without copying on
 * Build.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Widgets.Core
{
    public class ImmutableList<T> : IReadOnlyList<T>
    {
        public static readonly ImmutableList<T> Empty = new ImmutableList<T>(Array.Empty<T>());

        /// <summary>
        /// This field is not readonly because Add replaces it with a new implementation.
        /// </summary>
        private IImpl _impl;

        private ImmutableList(ListImpl impl)
        {
            _impl = impl;
        }

        /// <summary>
        /// ToList copies the sequence, so a lazy source is enumerated exactly once, here.
        /// </summary>
        public ImmutableList(IEnumerable<T> source) : this(new ListImpl(source.ToList()))
        {
        }

        /// <summary>
        /// The params array is copied as well, so later changes to the caller's array do not reach
        /// the list.
        /// </summary>
        public ImmutableList(params T[] source) : this(new ListImpl(source.ToList()))
        {
        }

        public override string ToString()
        {
            return $"ImmutableList<{typeof(T).Name}>(Count:{Count})";
        }

        public T this[int index] => _impl[index];

        /// <summary>
        /// For collection initialisers: appends to the list being built.
        /// </summary>
        public void Add(T item) => _impl = new ListImpl(this.Append(item).ToList());

        /// <summary>
        /// Appends every item of the sequence in order through one new copy; e.g. adding [4, 5] to
        /// [1, 2, 3] gives [1, 2, 3, 4, 5].
        /// </summary>
        public void Add(IEnumerable<T> items) => _impl = new ListImpl(this.Concat(items).ToList());

        public int Count => _impl.Count;

        public IEnumerator<T> GetEnumerator()
        {
            return _impl.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _impl.GetEnumerator();
        }

        public static implicit operator ImmutableList<T>(T[] array)
        {
            return new ImmutableList<T>(array);
        }

        /// <summary>
        /// Wraps a single item as a one-element list.
        /// </summary>
        public static implicit operator ImmutableList<T>(T single)
        {
            return new ImmutableList<T>(single);
        }

        public static implicit operator ImmutableList<T>((T, T) t)
        {
            return new ImmutableList<T>(t.Item1, t.Item2);
        }

        public static implicit operator ImmutableList<T>((T, T, T) t)
        {
            return new ImmutableList<T>(t.Item1, t.Item2, t.Item3);
        }

        public static implicit operator ImmutableList<T>((T, T, T, T) t)
        {
            return new ImmutableList<T>(t.Item1, t.Item2, t.Item3, t.Item4);
        }

        public static implicit operator ImmutableList<T>((T, T, T, T, T) t)
        {
            return new ImmutableList<T>(t.Item1, t.Item2, t.Item3, t.Item4, t.Item5);
        }

        public static implicit operator ImmutableList<T>((T, T, T, T, T, T) t)
        {
            return new ImmutableList<T>(t.Item1, t.Item2, t.Item3, t.Item4, t.Item5, t.Item6);
        }

        /// <summary>
        /// Tuples that end in a list put their leading items first; e.g. (0, [1, 2]) becomes [0, 1,
        /// 2].
        /// </summary>
        public static implicit operator ImmutableList<T>((T, ImmutableList<T>) t)
        {
            return new ImmutableList<T>(new[] { t.Item1 }.Concat(t.Item2));
        }

        public static implicit operator ImmutableList<T>((T, T, ImmutableList<T>) t)
        {
            return new ImmutableList<T>(new[] { t.Item1, t.Item2 }.Concat(t.Item3));
        }

        public static implicit operator ImmutableList<T>((T, T, T, ImmutableList<T>) t)
        {
            return new ImmutableList<T>(new[] { t.Item1, t.Item2, t.Item3 }.Concat(t.Item4));
        }

        public static implicit operator ImmutableList<T>((T, T, T, T, ImmutableList<T>) t)
        {
            return new ImmutableList<T>(new[] { t.Item1, t.Item2, t.Item3, t.Item4 }.Concat(t.Item5));
        }

        private class ListImpl : IImpl
        {
            private readonly IReadOnlyList<T> _source;

            /// <summary>
            /// Count is read once at construction, and the enumerator walks the indexes up to that
            /// cached count.
            /// </summary>
            public int Count { get; }

            public T this[int index] => _source[index];

            public ListImpl(IReadOnlyList<T> source)
            {
                _source = source;
                Count = _source.Count;
            }

            public IEnumerator<T> GetEnumerator()
            {
                for (int i = 0; i < Count; i++)
                {
                    yield return _source[i];
                }
            }
        }

        /// <summary>
        /// IEnumerable is implemented so that collection-initialiser syntax can call Add on the
        /// builder.
        /// </summary>
        public class Builder : IEnumerable<T>
        {
            private List<T> _items;

            public int Count => _items?.Count ?? 0;

            public void Add(T item)
            {
                if (_items == null)
                {
                    _items = new List<T>();
                }

                _items.Add(item);
            }

            /// <summary>
            /// When nothing was added, Build returns a new empty list rather than the shared Empty
            /// instance.
            /// </summary>
            public ImmutableList<T> Build()
            {
                if (_items == null)
                {
                    return new ImmutableList<T>();
                }

                // Clearing the field after handing the list over means later Adds start a fresh
                // list instead of changing the one the built ImmutableList now owns.
                var items = _items;
                _items = null;

                return new ImmutableList<T>(new ListImpl(items));
            }

            public IEnumerator<T> GetEnumerator()
            {
                throw new NotImplementedException();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                throw new NotImplementedException();
            }
        }

        private interface IImpl
        {
            int Count { get; }

            T this[int index] { get; }

            IEnumerator<T> GetEnumerator();
        }
    }

    public static class ImmutableListExt
    {
        public static ImmutableList<T> ToImmutableList<T>(this IEnumerable<T> source)
        {
            // An existing ImmutableList is returned as is, without a copy.
            if (source is ImmutableList<T> il)
            {
                return il;
            }

            return new ImmutableList<T>(source);
        }
    }
}
