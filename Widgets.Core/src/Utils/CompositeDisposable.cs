/*
 * Collects disposables and disposes them all together on Clear. Null arguments are ignored, and an
 * instance already held is not added twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Utils
{
    public class CompositeDisposable
    {
        private readonly List<IDisposable> _list = new List<IDisposable>();

        public void Add(IDisposable disposable)
        {
            if (disposable == null)
            {
                return;
            }

            lock (_list)
            {
                if (!_list.Contains(disposable))
                {
                    _list.Add(disposable);
                }
            }
        }

        public void Add(Action action)
        {
            if (action == null)
            {
                return;
            }

            Add(new DisposableAction(action));
        }

        public void Clear()
        {
            List<IDisposable> removedList;
            lock (_list)
            {
                // Disposal runs on a snapshot after the lock is released, so a Dispose that calls
                // Add puts its item into the fresh list, not the one being disposed.
                removedList = _list.ToList();
                _list.Clear();
            }

            foreach (var listItem in removedList)
            {
                listItem.Dispose();
            }
        }
    }
}
