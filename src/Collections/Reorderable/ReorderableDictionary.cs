using System;
using System.Collections.Generic;

namespace LANNOLIX.Collections.Reorderable
{
    /// <summary>
    /// An ordered list of key/value pairs whose keys stay unique.
    /// </summary>
    [Serializable]
    public abstract class ReorderableDictionary<TKey, TValue, TKvp> : ReorderableList<TKvp> where TKvp : ReorderableDictionary<TKey, TValue, TKvp>.BKvp, new()
    {
        [Serializable]
        public class BKvp
        {
            public TKey Key;
            public TValue Value;
        }

        /// <summary>
        /// Gives a key that no pair holds yet, in place of one that is taken.
        /// </summary>
        public abstract TKey GetUniqueKey(TKey duplicateKey);

        /// <summary>
        /// The first of "key 1", "key 2", ... that no pair holds.
        /// </summary>
        protected string GetUniqueKeyString(string duplicateKey)
        {
            for (var i = 1; ; i++)
            {
                var key = duplicateKey + " " + i;
                if (!Exists(e => Equals(e.Key, key))) return key;
            }
        }

        /// <summary>
        /// Adds the pair at the end and returns the key it was stored under.
        /// </summary>
        public TKey Add(TKey key, TValue value)
        {
            if (TryGetValue(key, out _)) key = GetUniqueKey(key);
            Add(new TKvp { Key = key, Value = value });
            return key;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            var kvp = Find(e => EqualityComparer<TKey>.Default.Equals(e.Key, key));
            value = kvp == null ? default : kvp.Value;
            return kvp != null;
        }
    }
}
