/*
 * Keeps an ordered list of callbacks, each with an optional owner, and invokes them all on Fire.
 * Every Add returns a disposable that removes that exact registration. RemoveByOwner and Remove
 * drop entries by owner, or by an action-and-owner pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Utils;

namespace Widgets.Core
{
    /// <summary>
    /// IEnumerable is implemented so that collection-initialiser syntax can call Add.
    /// </summary>
    public class BindableCallback : IEnumerable
    {
        private readonly List<ActionInfo> _actions = new List<ActionInfo>();

        public IEnumerator GetEnumerator()
        {
            throw new NotImplementedException();
        }

        public IDisposable Add(Action action)
        {
            return Add(action, null);
        }

        public IDisposable Subscribe(Action action)
        {
            return Add(action, null);
        }

        public IDisposable Add(Action action, object owner)
        {
            var a = new ActionInfo(action, owner);
            _actions.Add(a);
            return new DisposableAction(() => { _actions.Remove(a); });
        }

        public void RemoveByOwner(object owner)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));

            // Owners are compared by reference.
            _actions.RemoveAll(it => it.Owner == owner);
        }

        public void Remove(Action action, object owner)
        {
            // Only the first matching entry is removed, so a duplicate registration stays in the
            // list.
            var entry = _actions.Find(it => it.Action == action && it.Owner == owner);
            if (entry != null)
            {
                _actions.Remove(entry);
            }
        }

        public void Fire()
        {
            // Iterating over a snapshot lets a callback subscribe or unsubscribe during Fire
            // without breaking the loop. Callbacks added during Fire first run on the next call.
            foreach (var action in _actions.ToList())
            {
                action.Action();
            }
        }

        private class ActionInfo
        {
            public readonly Action Action;
            public readonly object Owner;

            public ActionInfo(Action action, object owner)
            {
                Action = action;
                Owner = owner;
            }
        }
    }
}
