using System;
using System.IO;
using Prinetix.WelsaTix;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prinetix.WelsaTix.Tests
{
    /// <summary>
    /// Base of the tests: starts each with no language, no objects and an empty log, records each
    /// LanguageChanged with the asset the tables held then, and destroys every object afterwards.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        private readonly TextWriter console = Console.Out;
        protected readonly StringWriter Log = new();
        protected int Changes;
        protected TextAsset FlagAtChange;

        protected SceneTest()
        {
            // The loader's current language is private static state that no object owns.
            typeof(LocalizationTableLoader).GetField("currentLanguage",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            typeof(LocalizationTableLoader).GetProperty("InitializationFinished").SetValue(null, false);
            LocalizationTableLoader.OverrideLanguage = null;
            LocalizationTableLoader.LanguageChanged += OnLanguageChanged;
            Console.SetOut(Log);
        }

        private void OnLanguageChanged()
        {
            Changes++;
            FlagAtChange = Localization.GetAsset<TextAsset>("flag");
        }

        public void Dispose()
        {
            LocalizationTableLoader.LanguageChanged -= OnLanguageChanged;
            foreach (UnityEngine.Object obj in Resources.FindObjectsOfTypeAll<UnityEngine.Object>())
                UnityEngine.Object.DestroyImmediate(obj);
            Localization.ClearTables();
            Console.SetOut(console);
        }
    }
}
