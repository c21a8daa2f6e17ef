/*
 * Loads one language's string tables and asset tables through Addressables. Each asset is found by
 * the intersection of three labels: the table kind, the language code and the current platform
 * name. For each kind, a location lookup runs first, and the asset load starts only if at least
 * one location matches. Loaded tables are handed to Localization, with base tables added before
 * platform override tables. Every handle joins one shared AsyncOperationCollection, which runs
 * onComplete once all joined handles are done, so each completion handler is attached before its
 * handle is joined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace Prinetix.WelsaTix
{
    public sealed class AddressableLocalizationTableLoader : LocalizationTableLoader
    {
        /// <summary>
        /// Both table kinds share one collection, so onComplete waits for the string lookups and
        /// the asset lookups together.
        /// </summary>
        protected override void Load(string languageCode, Action onComplete)
        {
            var loadOperation = new AsyncOperationCollection(onComplete);

            LoadLocalizationTables<StringTableAsset>(
                languageCode,
                loadOperation,
                Localization.AddStringTable,
                Localization.AddOverrideStringTable);

            LoadLocalizationTables<AssetTableAsset>(
                languageCode,
                loadOperation,
                Localization.AddAssetTable,
                Localization.AddOverrideAssetTable);
        }

        /// <summary>
        /// The labels are built once and captured by the callback, so the load uses the same labels
        /// the location check matched.
        /// </summary>
        private static void LoadLocalizationTables<T>(
            string languageCode,
            AsyncOperationCollection loadOperation,
            Action<T> addTableDelegate,
            Action<T> addOverrideTableDelegate)
            where T : IPlatformOverrideProvider
        {
            string[] labels = GetAssetLabels<T>(languageCode);

            CheckAddressableAssetLocation<T>(labels, loadOperation,
                () =>
                {
                    LoadTable(labels, loadOperation, addTableDelegate, addOverrideTableDelegate);
                });
        }

        private static void LoadTable<T>(IEnumerable<string> labels, AsyncOperationCollection loadOperation,
            Action<T> addTableDelegate, Action<T> addOverrideTableDelegate)
            where T : IPlatformOverrideProvider
        {
            // Intersection mode loads only assets carrying all three labels, for example
            // "StringTable", "fr" and the platform's name, so other languages' tables and other
            // platforms' tables stay out.
            var loadHandle = Addressables.LoadAssetsAsync<T>(labels, null, Addressables.MergeMode.Intersection);

            loadHandle.Completed += h =>
            {
                // A null result adds nothing, but the handle still counts as done, so the load can
                // still complete.
                if (h.Result is not null)
                {
                    AddTablesToLocalization(h.Result, addTableDelegate, addOverrideTableDelegate);
                }
            };
            // Joined after the handler above, so the tables are added before this handle counts as
            // done, and inside the location callback, before the location handle's own completion
            // has been counted, so the collection cannot yet see every handle as done.
            loadOperation.Join(loadHandle);
        }

        private static void CheckAddressableAssetLocation<T>(string[] labels,
            AsyncOperationCollection loadOperation, Action onLocationValid)
        {
            var locationHandle = Addressables.LoadResourceLocationsAsync(labels, Addressables.MergeMode.Intersection,
                typeof(T));

            locationHandle.Completed += h =>
            {
                // The match count is read before Release, because releasing the handle lets go of
                // its result list.
                bool resourceExists = locationHandle.Result.Count > 0;
                Addressables.Release(locationHandle);

                // When nothing matches, no load handle is joined, so this table kind adds no
                // tables while the collection can still finish.
                if (resourceExists)
                {
                    onLocationValid?.Invoke();
                }
                else
                {
                    string labelsString = string.Join(',', labels);
                    Debug.Log($"[Localization] Asset location not found for ({labelsString}).");
                }
            };
            // Joined after the handler above, so the table load it starts is joined before this
            // lookup counts as done.
            loadOperation.Join(locationHandle);
        }

        /// <summary>
        /// Base tables go in first because the override adds replace existing keys. Tables tagged
        /// for some other platform match neither filter and are skipped.
        /// </summary>
        private static void AddTablesToLocalization<T>(IList<T> tables, Action<T> addTableDelegate,
            Action<T> addOverrideTableDelegate)
            where T : IPlatformOverrideProvider
        {
            // language
            foreach (T table in tables.Where(t => t.PlatformOverride == PlatformAbstraction.PlatformName.None))
            {
                addTableDelegate(table);
            }

            // override
            foreach (T table in tables.Where(t => t.PlatformOverride == PlatformAbstraction.Platform))
            {
                addOverrideTableDelegate(table);
            }
        }

        /// <summary>
        /// Returns the labels in the order table kind, language code, platform name. A T that is
        /// neither table type leaves the first label unset.
        /// </summary>
        private static string[] GetAssetLabels<T>(string languageCode)
        {
            // The placeholder entries are all overwritten below; only the array's length of three
            // matters.
            string[] assetLabels = new[] { "<TableLabel>", "<LanguageCode>", "<Platform>" };

            string tableLabel = string.Empty;
            if (typeof(T) == typeof(StringTableAsset))
            {
                tableLabel = "StringTable";
            }
            else if (typeof(T) == typeof(AssetTableAsset))
            {
                tableLabel = "AssetTable";
            }

            assetLabels[0] = tableLabel;
            assetLabels[1] = languageCode;
            assetLabels[2] = PlatformAbstraction.Platform.ToString();

            return assetLabels;
        }
    }
}
