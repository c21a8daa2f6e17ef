/*
 * Project-wide settings asset holding the fallback language, the supported languages and the
 * language provider. The instance is found lazily among loaded objects. The first subscriber
 * causes a one-time registration with the provider. Each code the provider reports is turned into
 * a supported code or the fallback, then passed to every subscriber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prinetix.WelsaTix
{
    public class LocalizationSettings : ScriptableObject
    {
        private static LocalizationSettings instance;

        public static LocalizationSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    // Takes the first loaded instance. With none loaded, indexing the empty array
                    // throws.
                    instance = Resources.FindObjectsOfTypeAll<LocalizationSettings>()[0];
                }

                return instance;
            }
        }

        [SerializeField] private string fallbackLanguage;
        [SerializeField] private string[] supportedLanguages;
        [SerializeField] private LanguageProvider languageProvider;

        private event Action<string> LanguageChanged;

        [NonSerialized] private bool initialized;

        /// <summary>
        /// The subscriber is added before registration because a provider such as
        /// SystemLanguageProvider calls back during registration. The flag is not serialized, so
        /// registration happens once per loaded instance.
        /// </summary>
        public void InitializeAndSubscribe(Action<string> languageChangedCallback)
        {
            LanguageChanged += languageChangedCallback;

            if (!initialized)
            {
                initialized = true;
                languageProvider.RegisterGetLanguageCallback(GetLanguageCallback);
            }
        }

        private void GetLanguageCallback(string languageCode)
        {
            LanguageChanged?.Invoke(GetSupportedLanguageOrFallback(languageCode));
        }

        /// <summary>
        /// For example, with the Reset defaults, "pt" or a null code from an unmapped system
        /// language becomes "en".
        /// </summary>
        private string GetSupportedLanguageOrFallback(string languageCode)
        {
            if (supportedLanguages.Contains(languageCode))
                return languageCode;
            return fallbackLanguage;
        }

        public IEnumerable<string> SupportedLanguages => supportedLanguages;
        public string FallbackLanguage => fallbackLanguage;

        /// <summary>
        /// Editor defaults applied when the asset is created or reset.
        /// </summary>
        private void Reset()
        {
            fallbackLanguage = "en";
            supportedLanguages = new[]
            {
                "en",
                "fr",
                "it",
                "de",
                "es"
            };
        }

        /// <summary>
        /// Compiled in only when DEBUG is defined, and writes only outside the editor.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void Log(string message)
        {
            if (!Application.isEditor)
                Debug.Log(message);
        }
    }
}
