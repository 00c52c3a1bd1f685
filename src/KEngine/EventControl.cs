using System;
using System.Collections.Generic;

namespace KEngine
{
    /// <summary>
    /// Named events. Listeners are kept per owner, so an owner can drop all of its listeners at
    /// once.
    /// </summary>
    public static class EventControl
    {
        private class Listener
        {
            public object Owner;
            public string Name;
            public Delegate Handler;
            public Action<object[]> Call;
            public bool Removed;
        }

        private static readonly List<Listener> _listeners = new List<Listener>();

        public static void AddListener(object owner, string name, Action action)
        {
            Add(owner, name, action, args => action());
        }

        public static void AddListener<T>(object owner, string name, Action<T> action)
        {
            Add(owner, name, action, args => action((T)args[0]));
        }

        public static void AddListener<T1, T2>(object owner, string name, Action<T1, T2> action)
        {
            Add(owner, name, action, args => action((T1)args[0], (T2)args[1]));
        }

        /// <summary>
        /// Calls the listeners of name that exist when the dispatch starts. One removed meanwhile
        /// is not called, nor one whose owner is a destroyed Unity object.
        /// </summary>
        public static void Dispatch(object sender, string name, params object[] args)
        {
            foreach (Listener l in _listeners.ToArray())
            {
                if (!l.Removed && l.Name == name && !(l.Owner is UnityEngine.Object o && o == null))
                {
                    l.Call(args);
                }
            }
        }

        public static void RemoveListener(object owner)
        {
            Remove(l => l.Owner == owner);
        }

        public static void RemoveListener<T>(object owner, string name, Action<T> action)
        {
            Remove(l => l.Owner == owner && l.Name == name && Equals(l.Handler, action));
        }

        private static void Add(object owner, string name, Delegate handler, Action<object[]> call)
        {
            _listeners.Add(new Listener { Owner = owner, Name = name, Handler = handler, Call = call });
        }

        private static void Remove(Predicate<Listener> match)
        {
            foreach (Listener l in _listeners)
            {
                if (match(l)) l.Removed = true;
            }
            _listeners.RemoveAll(match);
        }
    }
}
