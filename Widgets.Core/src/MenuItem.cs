/*
 * Models a menu as a tree in which each item has an optional title, an optional action and an
 * immutable list of children. Implicit conversions build a leaf from a (title, action) tuple, and
 * an untitled parent from a list of tuples or of items.
 */
using System;

namespace Widgets.Core
{
    public class MenuItem
    {
        public string Title { get; }
        public Action Action { get; }
        public readonly ImmutableList<MenuItem> Items;

        /// <summary>
        /// Title and Action stay null here, so this constructor makes an untitled container.
        /// </summary>
        public MenuItem(params MenuItem[] items)
        {
            Items = items.ToImmutableList();
        }

        public MenuItem(string title, Action action, params MenuItem[] items)
        {
            Title = title;
            Action = action;
            Items = items.ToImmutableList();
        }

        public static implicit operator MenuItem((string, Action) tuple)
        {
            return new MenuItem(tuple.Item1, tuple.Item2);
        }

        public static implicit operator MenuItem(System.Collections.Generic.List<(string, Action)> tuples)
        {
            var items = new System.Collections.Generic.List<MenuItem>();

            foreach (var tuple in tuples)
            {
                items.Add(new MenuItem(tuple.Item1, tuple.Item2));
            }

            return new MenuItem(items.ToArray());
        }

        public static implicit operator MenuItem(System.Collections.Generic.List<MenuItem> items)
        {
            return new MenuItem(items.ToArray());
        }
    }
}
