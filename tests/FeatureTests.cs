/*
 * Checks each localization feature through ExampleScene's builders. These cover the start-up
 * language from the device or an override, language switches, the sync and Addressables loaders,
 * and duplicate and override lookups. They also cover LocalizedText and LocalizedAsset updates and
 * the editor defaults. Tests read the change count, the flag at the change and the captured log
 * from SceneTest. Most run in sync mode, where loading has ended by the time Create returns.
 */
using System.Linq;
using Prinetix.WelsaTix.Example;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Prinetix.WelsaTix.Tests
{
    /// <summary>
    /// One test for each feature, on the example's scene.
    /// </summary>
    public class FeatureTests : SceneTest
    {
        [Fact]
        public void StartUpLanguageComesFromTheDevice()
        {
            // A French device maps to fr through the editor defaults, and the sync loader is done
            // before Create returns.
            ExampleScene scene = ExampleScene.Create(false, SystemLanguage.French);

            Assert.Equal("fr", LocalizationTableLoader.CurrentLanguage);
            // The start-up load counts as exactly one change.
            Assert.Equal(1, Changes);
            Assert.True(LocalizationTableLoader.InitializationFinished);
            Assert.Equal("Bienvenue", scene.Title.text);
        }

        [Fact]
        public void OverrideLanguageIsUsedWithoutTheProvider()
        {
            LocalizationTableLoader.OverrideLanguage = "fr";
            // Instance finds these settings, made first; with no provider, asking it would throw.
            EngineHost.SetField(ExampleScene.CreateSettings(SystemLanguage.English), "languageProvider", null);

            // The device says English, yet fr is expected.
            ExampleScene scene = ExampleScene.Create(false, SystemLanguage.English);

            Assert.Equal("fr", LocalizationTableLoader.CurrentLanguage);
            Assert.Equal("Bienvenue", scene.Title.text);
        }

        [Fact]
        public void SwitchingLanguageReloadsTablesAndTheSameLanguageDoesNothing()
        {
            ExampleScene scene = ExampleScene.Create(false, SystemLanguage.English);

            // In sync mode the switch takes effect inside the setter, so the title and the count
            // change with no frame run.
            LocalizationTableLoader.CurrentLanguage = "fr";
            Assert.Equal("Bienvenue", scene.Title.text);
            Assert.Equal(2, Changes);

            // Clearing the log leaves only output from the repeated assignment to check.
            Log.GetStringBuilder().Clear();
            LocalizationTableLoader.CurrentLanguage = "fr";
            // Setting the language already in use raises no change and writes nothing to the log.
            Assert.Equal(2, Changes);
            Assert.Empty(Log.ToString());
        }

        [Fact]
        public void SyncLoaderAddsItsTablesAtOnce()
        {
            ExampleScene.Create(false, SystemLanguage.French);

            Assert.True(LocalizationTableLoader.InitializationFinished);
            // The argument fills {0} in the French format, giving Bonjour, Ada !.
            Assert.Equal("Bonjour, Ada !", Localization.GetString("greeting", "Ada"));
            Assert.Equal("flag-fr", Localization.GetAsset<TextAsset>("flag").name);
        }

        [Fact]
        public void AddressablesLoaderCompletesOnceAfterBaseAndOverrideTables()
        {
            ExampleScene scene = ExampleScene.Create(true, SystemLanguage.French);
            // Addressables work finishes only on a later frame, so Create returns before
            // initialization ends.
            Assert.False(LocalizationTableLoader.InitializationFinished);

            // A condition that is never true makes RunFramesUntil run all ten frames.
            ExampleScene.RunFramesUntil(() => false);

            // Base and override tables load in separate operations, yet only one change is
            // expected, and the French flag must already be loaded at that change.
            Assert.Equal(1, Changes);
            Assert.Equal("flag-fr", FlagAtChange?.name);
            // The platform override wins over the base French title.
            Assert.Equal("Bienvenue sur " + PlatformAbstraction.Platform, scene.Title.text);
            Assert.Equal("Bonjour, Ada !", scene.Greeting.GetComponentInChildren<TMPro.TMP_Text>(true).text);
        }

        [Fact]
        public void StringLookupKeepsTheFirstBaseEntryAndTakesOverrides()
        {
            Localization.AddStringTable(ExampleScene.CreateStringTable("a", "en", "title", "First", "quit", "Quit"));
            // Table b repeats title for en, so it is reported and First is kept.
            Localization.AddStringTable(ExampleScene.CreateStringTable("b", "en", "title", "Second"));
            Localization.AddOverrideStringTable(ExampleScene.CreateStringTable("c", "en", "quit", "Exit"));

            Assert.Equal("First", Localization.GetString("title"));
            Assert.Equal("Exit", Localization.GetString("quit"));
            Assert.Contains("Warning: [Localization] Duplicate localization key: title", Log.ToString());
            // Every string table carries LanguageCode, so that repeat must not be reported.
            Assert.DoesNotContain("key: LanguageCode", Log.ToString());
        }

        [Fact]
        public void AssetLookupKeepsTheFirstBaseEntryAndTakesOverrides()
        {
            var first = new TextAsset("1");
            var overriding = new TextAsset("3");
            Localization.AddAssetTable(ExampleScene.CreateAssetTable("a", "flag", first));
            Localization.AddAssetTable(ExampleScene.CreateAssetTable("b", "flag", new TextAsset("2")));
            // first is shared under two keys, and the override replaces it only for logo.
            Localization.AddAssetTable(ExampleScene.CreateAssetTable("c", "logo", first));
            Localization.AddOverrideAssetTable(ExampleScene.CreateAssetTable("d", "logo", overriding));

            Assert.Same(first, Localization.GetAsset<TextAsset>("flag"));
            Assert.Same(overriding, Localization.GetAsset<TextAsset>("logo"));
            // Table b repeats flag, so flag keeps the first asset and a warning is logged.
            Assert.Contains("Duplicate localization key: flag", Log.ToString());
        }

        [Fact]
        public void LocalizedTextFormatsItsArgsAndCatchesUpWhenEnabled()
        {
            ExampleScene scene = ExampleScene.Create(false, SystemLanguage.English);
            var label = scene.Greeting.GetComponentInChildren<TMPro.TMP_Text>(true);
            // While disabled, the label must not follow the language switch or the new argument.
            scene.Greeting.enabled = false;

            LocalizationTableLoader.CurrentLanguage = "fr";
            scene.Greeting.LocalizeArgs("Bob");
            Assert.Equal("Hello, Ada!", label.text);

            scene.Greeting.enabled = true;
            // Re-enabling applies both at once: French with Bob.
            Assert.Equal("Bonjour, Bob !", label.text);

            LocalizationTableLoader.CurrentLanguage = "en";
            Assert.Equal("Hello, Bob!", label.text);

            // With no arguments the format string is shown unformatted.
            scene.Greeting.Localize("greeting");
            Assert.Equal("Hello, {0}!", label.text);
        }

        [Fact]
        public void LocalizedAssetShowsTheAssetOfTheCurrentLanguage()
        {
            ExampleScene scene = ExampleScene.Create(false, SystemLanguage.French);
            // The flag's text follows the language of its asset table.
            Assert.Equal("[blank French flag]", scene.Flag.text);

            LocalizationTableLoader.CurrentLanguage = "en";
            Assert.Equal("[blank English flag]", scene.Flag.text);
        }

        [Fact]
        public void EditorDefaultsMapAndSupportFiveLanguages()
        {
            LocalizationSettings settings = ExampleScene.CreateSettings(SystemLanguage.English);
            // CreateSettings makes exactly one SystemLanguages asset.
            SystemLanguages languages = Resources.FindObjectsOfTypeAll<SystemLanguages>().Single();

            Assert.Same(settings, LocalizationSettings.Instance);
            Assert.Equal("en", settings.FallbackLanguage);
            Assert.Equal(new[] { "en", "fr", "it", "de", "es" }, settings.SupportedLanguages);
            Assert.Equal(5, languages.TupleCount);
            // Mappings keep the order en, fr, it, de, es, so index 3 is German.
            Assert.Equal((SystemLanguage.German, "de"), languages.TupleAt(3));
            Assert.Equal("it", languages.LanguageCode(SystemLanguage.Italian));
        }
    }
}
