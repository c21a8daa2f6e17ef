using UnityEngine;

namespace Prinetix.WelsaTix
{
    /// <summary>
    /// Table asset holding serialized key/value entries, read by index.
    /// </summary>
    public abstract class LookupTableAsset<TKey, TValue> : ScriptableObject
    {
        [SerializeField] private LookupTable<TKey, TValue> entries = new();

        public int EntryCount => entries.EntryCount;

        public TKey KeyAt(int index)
        {
            return entries.KeyAt(index);
        }

        public TValue ValueAt(int index)
        {
            return entries.ValueAt(index);
        }
    }
}
