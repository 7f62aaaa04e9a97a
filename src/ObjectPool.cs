/*
 * Keeps a static name-to-object map for each type argument, so ObjectPool of one type never sees
 * entries stored under another.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public class ObjectPool<T> where T : Object
    {
        private static Dictionary<string, T> _pools = new Dictionary<string, T>();

        public static void Add(string name, T t)
        {
            // Assigning through the indexer overwrites an existing entry with the same name
            // instead of throwing.
            _pools[name] = t;
        }

        public static T Get(string name)
        {
            T t;
            // An unknown name yields default(T), which is null here.
            _pools.TryGetValue(name, out t);
            return t;
        }

        public static void Remove(string name)
        {
            if(_pools.ContainsKey(name))
            {
                _pools.Remove(name);
            }
        }

        public static void Clear()
        {
            _pools.Clear();
        }
    }
}
