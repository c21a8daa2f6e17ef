/*
 * Loads tables synchronously from serialized per-language lookups, adding one string table and one
 * asset table per language. It never adds override tables.
 */
using System;
using UnityEngine;

namespace Prinetix.WelsaTix
{
    public class SyncLocalizationTableLoader : LocalizationTableLoader
    {
        [SerializeField] private StringTableLookup stringTableLookup;
        [SerializeField] private AssetTableLookup assetTableLookup;

        protected override void Load(string languageCode, Action onComplete)
        {
            // Each lookup is indexed by the language code.
            Localization.AddStringTable(stringTableLookup[languageCode]);
            Localization.AddAssetTable(assetTableLookup[languageCode]);

            // Runs inside Load, so LanguageChanged is raised before the CurrentLanguage setter
            // returns.
            onComplete?.Invoke();
        }

        [Serializable]
        private class StringTableLookup : LookupTable<string, StringTableAsset>
        {
        }

        [Serializable]
        private class AssetTableLookup : LookupTable<string, AssetTableAsset>
        {
        }
    }
}
