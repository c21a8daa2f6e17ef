/*
 * Tests how localization falls back when the language, a key, a platform override or a label has
 * no match. Each test relies on the SceneTest base to reset the loader's static state. That base
 * also captures console output in Log and counts LanguageChanged events in Changes.
 */
using Prinetix.WelsaTix.Example;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Prinetix.WelsaTix.Tests
{
    /// <summary>
    /// The rules and branches the features rest on.
    /// </summary>
    public class RuleTests : SceneTest
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UnmappedOrUnsupportedLanguageBecomesTheFallback(bool mappedButUnsupported)
        {
            LocalizationSettings settings = ExampleScene.CreateSettings(SystemLanguage.French);
            // True keeps French but leaves only "en" in the private supported list. False switches
            // the system language to Japanese instead.
            if (mappedButUnsupported)
                EngineHost.SetField(settings, "supportedLanguages", new[] { "en" });
            else
                Application.systemLanguage = SystemLanguage.Japanese;

            // Creating the loader picks the language, so the settings must be changed before this
            // call.
            ExampleScene.CreateLoader<AddressableLocalizationTableLoader>();

            Assert.Equal("en", LocalizationTableLoader.CurrentLanguage);
        }

        [Fact]
        public void BlankMissingOrMistypedKeysFallBack()
        {
            Localization.AddAssetTable(ExampleScene.CreateAssetTable("a", "flag", new TextAsset("flag")));

            // A key that is not found comes back as the key itself, even a blank one.
            Assert.Equal(" ", Localization.GetString(" "));
            Assert.Equal("nope", Localization.GetString("nope"));
            Assert.Null(Localization.GetAsset<TextAsset>(" "));
            Assert.Null(Localization.GetAsset<TextAsset>("nope"));
            // The key "flag" exists but holds a TextAsset, so asking for another type yields null.
            Assert.Null(Localization.GetAsset<AssetTableAsset>("flag"));
        }

        [Fact]
        public void OverrideForAnotherPlatformIsNotAdded()
        {
            StringTableAsset other = ExampleScene.CreateStringTable("other", "fr", "title", "Android");
            other.PlatformOverride = PlatformAbstraction.PlatformName.Android;
            ExampleScene.AddToCatalog(other, "fr");

            ExampleScene scene = ExampleScene.Create(true, SystemLanguage.French);
            // The condition never holds, so frames run for as long as the helper allows.
            ExampleScene.RunFramesUntil(() => false);

            Assert.Equal("Bienvenue sur " + PlatformAbstraction.Platform, scene.Title.text);
            // The Android-only table is never logged as added, so the title keeps its normal
            // French text.
            Assert.DoesNotContain("table other", Log.ToString());
        }

        [Fact]
        public void LabelsWithNoAssetsAreLoggedAndLoadNothing()
        {
            // No string or asset tables are catalogued for "de".
            LocalizationTableLoader.OverrideLanguage = "de";

            ExampleScene.Create(true, SystemLanguage.French);
            ExampleScene.RunFramesUntil(() => false);

            Assert.Contains($"Asset location not found for (StringTable,de,{PlatformAbstraction.Platform})", Log.ToString());
            Assert.Contains($"Asset location not found for (AssetTable,de,{PlatformAbstraction.Platform})", Log.ToString());
            Assert.DoesNotContain("Adding", Log.ToString());
            // The language still changes exactly once, although no table was loaded.
            Assert.Equal(1, Changes);
        }
    }
}
