/*
 * Drives the localization scripts from a console entry point. Main checks the mode and the device
 * language and has ExampleScene build the settings, tables, components and a loader. It runs
 * frames until loading finishes and prints the shown texts, then switches between French and
 * English and prints again. ExampleScene makes each scene object inactive, fills its serialized
 * fields with EngineHost.SetField or a Reset message, and only then activates it, so Awake and
 * OnEnable see filled fields. The settings come first and the loader last, and running frames is
 * what completes Addressables operations.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityStandIn;

namespace Prinetix.WelsaTix.Example
{
    /// <summary>
    /// Plays the engine's part on the stand-in: creates the assets and the scene, runs frames and
    /// prints what the components show, before and after a language switch.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Both checks are exact and case-sensitive: "addressable French" passes, while
            // "Addressable french" fails both checks and prints the usage.
            if (args.Length != 2 || args[0] is not ("sync" or "addressable")
                || !Enum.GetNames<SystemLanguage>().Contains(args[1]))
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- sync|addressable LANGUAGE");
                Console.Error.WriteLine("LANGUAGE: the device's language, one of " +
                    string.Join(", ", Enum.GetNames<SystemLanguage>()));
                // A non-zero exit code tells the shell the arguments were rejected; nothing has
                // been created at this point.
                return 1;
            }

            // Parse cannot fail here, because the name was checked above. The first argument only
            // chooses between the two loaders.
            ExampleScene scene = ExampleScene.Create(args[0] == "addressable", Enum.Parse<SystemLanguage>(args[1]));
            // The sync loader may already be finished, and then no frame runs. The Addressables
            // loader needs at least one frame, because its operations never complete inside the
            // call that starts them.
            ExampleScene.RunFramesUntil(() => LocalizationTableLoader.InitializationFinished);
            scene.Print();

            int changes = 0;
            // Subscribed only after the first print, so the counter sees the switch below and
            // nothing raised during start-up.
            LocalizationTableLoader.LanguageChanged += () => changes++;
            LocalizationTableLoader.CurrentLanguage = LocalizationTableLoader.CurrentLanguage == "fr" ? "en" : "fr";
            ExampleScene.RunFramesUntil(() => changes > 0);
            scene.Print();
            // Any current code other than fr, such as en, switches to fr, and fr switches back to
            // en.
            return 0;
        }
    }

    /// <summary>
    /// The assets and scene objects, made as the editor and the engine make them.
    /// </summary>
    public sealed class ExampleScene
    {
        /// <summary>
        /// The label of the title's LocalizedText, taken from its child, so Print reads it
        /// directly.
        /// </summary>
        public TMP_Text Title { get; private set; }
        /// <summary>
        /// Kept as the component rather than its label, so callers can call Localize or
        /// LocalizeArgs on it or toggle enabled.
        /// </summary>
        public LocalizedText Greeting { get; private set; }
        /// <summary>
        /// The TMP_Text set by the game's LocalizedTextAsset from the flag asset's text.
        /// </summary>
        public TMP_Text Flag { get; private set; }

        /// <summary>
        /// Builds the settings, the English and French tables, the text and asset components and
        /// then the loader, which wakes last.
        /// </summary>
        public static ExampleScene Create(bool addressable, SystemLanguage systemLanguage)
        {
            // Settings go first, so they already exist when the components and the loader wake.
            CreateSettings(systemLanguage);
            // Greeting starts with a null key; its key and argument are set after creation by
            // Localize.
            var scene = new ExampleScene
            {
                Title = CreateText("Title", "title").GetComponentInChildren<TMP_Text>(true),
                Greeting = CreateText("Greeting", null),
                Flag = CreateAssetView("Flag", "flag")
            };
            // Ada fills the {0} of the greeting format, giving Hello, Ada! in English and Bonjour,
            // Ada ! in French.
            scene.Greeting.Localize("greeting", "Ada");

            // Index 0 is English and index 1 is French in both arrays. The catalog loop and the
            // sync lookups rely on this pairing.
            StringTableAsset[] strings =
            {
                CreateStringTable("Strings-en", "en", "title", "Welcome", "greeting", "Hello, {0}!"),
                CreateStringTable("Strings-fr", "fr", "title", "Bienvenue", "greeting", "Bonjour, {0} !")
            };
            // Each asset table holds only the flag key. The names flag-en and flag-fr let tests
            // tell which asset was loaded.
            AssetTableAsset[] assets =
            {
                CreateAssetTable("Assets-en", "flag", new TextAsset("[blank English flag]") { name = "flag-en" }),
                CreateAssetTable("Assets-fr", "flag", new TextAsset("[blank French flag]") { name = "flag-fr" })
            };

            if (addressable)
            {
                // A platform-specific French title, for example Bienvenue sur Standalone when no
                // Android, iOS or WebGL define is set. The tests expect it to replace the base
                // French title.
                StringTableAsset frenchOverride = CreateStringTable("Strings-fr-override", "fr",
                    "title", "Bienvenue sur " + PlatformAbstraction.Platform);
                frenchOverride.PlatformOverride = PlatformAbstraction.Platform;
                AddToCatalog(frenchOverride, "fr");
                for (int i = 0; i < strings.Length; i++)
                {
                    // Each table gets labels for its kind, its language and the current platform,
                    // so a label query for one language and platform finds it.
                    AddToCatalog(strings[i], i == 0 ? "en" : "fr");
                    AddToCatalog(assets[i], i == 0 ? "en" : "fr");
                }

                // The loader is made after the catalog is filled, because it wakes and starts on
                // activation.
                CreateLoader<AddressableLocalizationTableLoader>();
            }
            else
            {
                // The fill runs while the loader's object is still inactive, so its lookups are
                // set before Awake.
                CreateLoader<SyncLocalizationTableLoader>(loader =>
                {
                    string[] languageCodes = { "en", "fr" };
                    // One code array keys both lookups, so en maps to strings[0] and assets[0],
                    // and fr to index 1.
                    EngineHost.SetField(loader, "stringTableLookup.keys", languageCodes);
                    EngineHost.SetField(loader, "stringTableLookup.values", strings);
                    EngineHost.SetField(loader, "assetTableLookup.keys", languageCodes);
                    EngineHost.SetField(loader, "assetTableLookup.values", assets);
                });
            }

            return scene;
        }

        public void Print()
        {
            Console.WriteLine($"Language: {LocalizationTableLoader.CurrentLanguage}");
            Console.WriteLine($"  Title: {Title.text}");
            // includeInactive is true, so the label is found even when it or its parent is
            // inactive.
            Console.WriteLine($"  Greeting: {Greeting.GetComponentInChildren<TMP_Text>(true).text}");
            Console.WriteLine($"  Flag: {Flag.text}");
        }

        public static void RunFramesUntil(Func<bool> condition)
        {
            // The condition is tested before each frame, and at most ten frames run. A condition
            // that is already true runs none, and one that is never true returns after ten frames
            // without error.
            for (int frame = 0; frame < 10 && !condition(); frame++)
                EngineHost.RunFrame();
        }

        /// <summary>
        /// The editor's defaults for SystemLanguages and LocalizationSettings, with a
        /// SystemLanguageProvider between them, on a device with the given language.
        /// </summary>
        public static LocalizationSettings CreateSettings(SystemLanguage systemLanguage)
        {
            // Set before anything is created, so the provider reads this device language whenever
            // it is asked.
            Application.systemLanguage = systemLanguage;
            var systemLanguages = ScriptableObject.CreateInstance<SystemLanguages>();
            // Reset fills in the editor defaults. The tests expect five mappings, the supported
            // languages en, fr, it, de, es, and en as the fallback.
            EngineHost.SendMessage(systemLanguages, "Reset");
            var provider = ScriptableObject.CreateInstance<SystemLanguageProvider>();
            // SetField also reaches private fields; here it wires the provider to this language
            // list.
            EngineHost.SetField(provider, "systemLanguages", systemLanguages);
            var settings = ScriptableObject.CreateInstance<LocalizationSettings>();
            EngineHost.SendMessage(settings, "Reset");
            EngineHost.SetField(settings, "languageProvider", provider);
            return settings;
        }

        /// <summary>
        /// A string table holding LanguageCode and the given keys and values, in turn.
        /// </summary>
        public static StringTableAsset CreateStringTable(string name, string languageCode,
            params string[] keysAndValues)
        {
            var table = ScriptableObject.CreateInstance<StringTableAsset>();
            table.name = name;
            // Both Prepends put the language entry in front: for "en", "title", "Welcome" the
            // entries become LanguageCode, en, title, Welcome. keysAndValues must alternate key
            // and value.
            string[] entries = keysAndValues.Prepend(languageCode).Prepend("LanguageCode").ToArray();
            // Even indices become keys and odd ones become values, so that example gives the keys
            // LanguageCode and title and the values en and Welcome. The dotted path reaches into
            // the private entries LookupTable.
            EngineHost.SetField(table, "entries.keys", entries.Where((_, i) => i % 2 == 0).ToArray());
            EngineHost.SetField(table, "entries.values", entries.Where((_, i) => i % 2 == 1).ToArray());
            return table;
        }

        public static AssetTableAsset CreateAssetTable(string name, string key, UnityEngine.Object asset)
        {
            var table = ScriptableObject.CreateInstance<AssetTableAsset>();
            table.name = name;
            // Unlike string tables, asset tables get no LanguageCode entry. Their language comes
            // from the catalog label or the sync lookup key.
            EngineHost.SetField(table, "entries.keys", new[] { key });
            EngineHost.SetField(table, "entries.values", new[] { asset });
            return table;
        }

        /// <summary>
        /// Adds a table to the Addressables catalog with the labels the loader asks for.
        /// </summary>
        public static void AddToCatalog(UnityEngine.Object table, string languageCode)
        {
            // Anything that is not a string table is labelled AssetTable.
            string tableLabel = table is StringTableAsset ? "StringTable" : "AssetTable";
            // Find matches an entry only when it carries every requested label, so the kind,
            // language and platform labels must all be present.
            EngineHost.AddToCatalog(table, tableLabel, languageCode, PlatformAbstraction.Platform.ToString());
        }

        /// <summary>
        /// A loader on an inactive GameObject, filled and then activated, so that it wakes.
        /// </summary>
        public static T CreateLoader<T>(Action<T> fill = null) where T : LocalizationTableLoader, new()
        {
            var gameObject = new GameObject("Localization");
            // Inactive first, so AddComponent sends no Awake while activeInHierarchy is false.
            gameObject.SetActive(false);
            T loader = gameObject.AddComponent<T>();
            fill?.Invoke(loader);
            // Activation sends Awake and then OnEnable to the loader, after fill has set its
            // fields.
            gameObject.SetActive(true);
            return loader;
        }

        /// <summary>
        /// A LocalizedText whose TMP_Text target sits on a child, found by Reset.
        /// </summary>
        public static LocalizedText CreateText(string name, string key)
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            // The label child is added and parented while the root is inactive, so it already
            // exists when Reset looks for the target.
            var label = new GameObject(name + " Label");
            label.AddComponent<TMP_Text>();
            label.transform.SetParent(gameObject.transform);
            var text = gameObject.AddComponent<LocalizedText>();
            // Reset runs after the child exists, so the LocalizedText can find the TMP_Text below
            // it.
            EngineHost.SendMessage(text, "Reset");
            // Key may be an auto-property; SetField falls back to its backing field.
            EngineHost.SetField(text, "Key", key);
            // Awake and OnEnable run only now, with the target and key in place.
            gameObject.SetActive(true);
            return text;
        }

        /// <summary>
        /// The game's LocalizedTextAsset with its TMP_Text target on the same object.
        /// </summary>
        public static TMP_Text CreateAssetView(string name, string key)
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            // The target is added before the view, so Reset can find it on the same object.
            TMP_Text target = gameObject.AddComponent<TMP_Text>();
            var view = gameObject.AddComponent<LocalizedTextAsset>();
            EngineHost.SendMessage(view, "Reset");
            // This is the game class's own private lowercase key field, which backs its Key
            // override.
            EngineHost.SetField(view, "key", key);
            gameObject.SetActive(true);
            // Returns the text component, because Print and the tests read only what is shown.
            return target;
        }
    }
}
