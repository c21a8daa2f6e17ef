/*
 * Holds the active language's strings and assets in two global key lookups filled from tables. A
 * base add keeps the first value for a key, while an override add replaces it. Each add raises
 * Changed once, after the whole table is in. A missing string lookup returns the key itself, and a
 * missing asset lookup returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prinetix.WelsaTix
{
    public static class Localization
    {
        /// <summary>
        /// Raised once per added table, not on clear, so listeners refresh after every table in a
        /// load.
        /// </summary>
        public static event Action Changed;

        /// <summary>
        /// The numbers are only starting capacities; both lookups grow as needed.
        /// </summary>
        private static readonly Dictionary<string, string> stringLookup = new(128);
        private static readonly Dictionary<string, UnityEngine.Object> assetLookup = new(16);

        public static void ClearTables()
        {
            ClearStringTables();
            ClearAssetTables();
        }

        public static void ClearStringTables()
        {
            stringLookup.Clear();
        }

        public static void ClearAssetTables()
        {
            assetLookup.Clear();
        }

        public static void AddStringTable(StringTableAsset tableAsset)
        {
            Debug.Log($"[Localization] Adding string table {tableAsset.name}.");

            int entryCount = tableAsset.EntryCount;
            for (int i = 0; i < entryCount; i++)
            {
                string key = tableAsset.KeyAt(i);

                // The first table to bring a key keeps it. A repeated "LanguageCode" key is
                // skipped silently, while any other repeat logs a warning.
                if (stringLookup.ContainsKey(key))
                {
                    if (key != "LanguageCode")
                        Debug.LogWarning("[Localization] Duplicate localization key: " + key);
                }
                else
                {
                    stringLookup.Add(key, tableAsset.ValueAt(i));
                }
            }

            Changed?.Invoke();
        }

        public static void AddOverrideStringTable(StringTableAsset tableAsset)
        {
            Debug.Log($"[Localization] Adding override string table {tableAsset.name}.");

            int entryCount = tableAsset.EntryCount;
            for (int i = 0; i < entryCount; i++)
            {
                string key = tableAsset.KeyAt(i);

                // The indexer adds or replaces. Since a base add never replaces a key, an override
                // value stays in place even when a base table arrives after it.
                stringLookup[key] = tableAsset.ValueAt(i);
            }

            Changed?.Invoke();
        }

        /// <summary>
        /// Generic so that AssetTableAsset, a LookupTableAsset&lt;string, Object&gt;, passes
        /// directly; values are stored as UnityEngine.Object.
        /// </summary>
        public static void AddAssetTable<T>(LookupTableAsset<string, T> tableAsset) where T : UnityEngine.Object
        {
            Debug.Log($"[Localization] Adding asset table {tableAsset.name}.");

            int entryCount = tableAsset.EntryCount;
            for (int i = 0; i < entryCount; i++)
            {
                string key = tableAsset.KeyAt(i);
                if (assetLookup.ContainsKey(key))
                {
                    if (key != "LanguageCode")
                        Debug.LogWarning("[Localization] Duplicate localization key: " + key);
                }
                else
                {
                    assetLookup.Add(key, tableAsset.ValueAt(i));
                }
            }

            Changed?.Invoke();
        }

        public static void AddOverrideAssetTable<T>(LookupTableAsset<string, T> tableAsset) where T : UnityEngine.Object
        {
            Debug.Log($"[Localization] Adding override asset table {tableAsset.name}.");

            int entryCount = tableAsset.EntryCount;
            for (int i = 0; i < entryCount; i++)
            {
                string key = tableAsset.KeyAt(i);

                assetLookup[key] = tableAsset.ValueAt(i);
            }

            Changed?.Invoke();
        }

        public static string GetString(string key, object formatArg)
        {
            // For example, if "greet" maps to "Hello {0}", the argument "World" gives "Hello
            // World"; a missing key is used as the format string itself.
            return string.Format(GetString(key), formatArg);
        }

        /// <summary>
        /// A blank key, one with no entry, or a value that is not a T gives null, since an asset has
        /// no key to show.
        /// </summary>
        public static T GetAsset<T>(string key) where T : UnityEngine.Object
        {
            return ValidateKey(key) && assetLookup.TryGetValue(key, out UnityEngine.Object asset)
                ? asset as T
                : null;
        }

        public static string GetString(string key)
        {
            // A blank or missing key returns the key unchanged, so untranslated text shows its key
            // instead of nothing.
            return !ValidateKey(key) || !stringLookup.TryGetValue(key, out string localizedString)
                ? key
                : localizedString;
        }

        /// <summary>
        /// Null, empty and whitespace-only keys are rejected before any lookup.
        /// </summary>
        private static bool ValidateKey(string key)
        {
            return !string.IsNullOrWhiteSpace(key);
        }
    }
}
