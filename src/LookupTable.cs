using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prinetix.WelsaTix
{
    /// <summary>
    /// Serialized key/value entries; the indexer gives the value for a key, and a key with no entry
    /// is an error, as with a dictionary.
    /// </summary>
    [Serializable]
    public class LookupTable<TKey, TValue>
    {
        [SerializeField] private TKey[] keys = Array.Empty<TKey>();
        [SerializeField] private TValue[] values = Array.Empty<TValue>();

        public int EntryCount => keys.Length;

        public TKey KeyAt(int index)
        {
            return keys[index];
        }

        public TValue ValueAt(int index)
        {
            return values[index];
        }

        public TValue this[TKey key]
        {
            get
            {
                int index = Array.IndexOf(keys, key);
                if (index < 0)
                {
                    throw new KeyNotFoundException($"No lookup entry for key '{key}'.");
                }

                return values[index];
            }
        }
    }
}
